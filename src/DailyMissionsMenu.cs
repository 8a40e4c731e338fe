/*
 * Runs a popup that shows up to three PvP quest slots. Show builds the menu from its prefab and
 * hands SetData to Init. SetData subscribes to centering-index updates and to level changes, then
 * fills the PvP view. For each slot, quests are fetched by slot number. A slot holding more than
 * one quest opens a premium offer popup, and the slot item shows the first quest. Choosing a quest
 * or a refresh from a slot item refills the view. OnDestroy removes the level-change handler from
 * the static event.
 */
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class DailyMissionsMenu : UIMenu
{
	public const int MAX_QUEST_NUM = 3;

	public UILabel titleLabel;

	public GameObject dailyQuestsContainer;

	public UIScrollView uiScrollView;

	public UIGrid dailyUIGrid;

	public UIPanel leftArrow;

	public UIPanel rightArrow;

	public GameObject dailyMissionPrefab;

	public GameObject pvpQuestsContainer;

	public GameObject pvpQuestPrefab;

	public MultiplayerBattleItem slot0;

	public MultiplayerBattleItem slot1;

	public MultiplayerBattleItem slot2;

	/// <summary>
	/// The centered index starts at -1 and stays there until the first index update arrives.
	/// </summary>
	private int selectedIndex = -1;

	private int usedCount;

	public static DailyMissionsMenu Show(System.Action onBtnClickBattle)
	{
		GameObject menu = UIMenu.Create<UIRoot, DailyMissionsMenu>("GUI/popups/dailyQuests/DailyMissionsMenu", Vector4.zero);
		DailyMissionsMenu instance = menu.GetComponent<DailyMissionsMenu>();
		instance.Init(instance.SetData);
		return instance;
	}

	public void OnDestroy()
	{
		// The event is static, so a destroyed menu would still be called unless its handler is
		// removed here.
		Query.onLevelChanged -= LevelChanged;
	}

	private void LevelChanged()
	{
		// The daily container shows only when a user is loaded and their level is above 4; for
		// example, level 5 shows it and level 4 hides it.
		dailyQuestsContainer.SetActive(Query.instance.CurrentUser != null && Query.instance.CurrentUser.level > 4);
	}

	private void SetData()
	{
		this.dailyUIGrid.GetComponent<UICenterOnChildExt>().onIndexUpdate += OnIndexUpdateInItemTable;
		Query.onLevelChanged += LevelChanged;
		LevelChanged();
		ShowPvPQuests();
	}

	/// <summary>
	/// Counts slots 0–2 whose quest list is non-empty, is not exactly three long, and has an
	/// incomplete first quest. For example, lists of length 1, 3 and 0 give at most 1.
	/// </summary>
	public static int GetMultiplayerQuestCount()
	{
		int result = 0;
		List<UserQuest> list = Query.instance.QuestsBySlot(0);
		if (list != null && list.Count != 0 && list.Count != 3 && !list[0].IsCompleted())
		{
			result++;
		}
		list = Query.instance.QuestsBySlot(1);
		if (list != null && list.Count != 0 && list.Count != 3 && !list[0].IsCompleted())
		{
			result++;
		}
		list = Query.instance.QuestsBySlot(2);
		if (list != null && list.Count != 0 && list.Count != 3 && !list[0].IsCompleted())
		{
			result++;
		}
		return result;
	}

	private void FillViewWithPvPQuests()
	{
		List<UserQuest> slot0Quests = Query.instance.QuestsBySlot(0);
		List<UserQuest> slot1Quests = Query.instance.QuestsBySlot(1);
		List<UserQuest> slot2Quests = Query.instance.QuestsBySlot(2);
		// Each slot with more than one quest opens its own offer popup, so up to three can appear
		// in one fill.
		if (slot0Quests != null && slot0Quests.Count > 1)
		{
			PremiumQuestsOfferPopup.Show(slot0Quests, OnPremiumQuestAccept);
		}
		if (slot1Quests != null && slot1Quests.Count > 1)
		{
			PremiumQuestsOfferPopup.Show(slot1Quests, OnPremiumQuestAccept);
		}
		if (slot2Quests != null && slot2Quests.Count > 1)
		{
			PremiumQuestsOfferPopup.Show(slot2Quests, OnPremiumQuestAccept);
		}
		// A missing or empty slot list passes a null quest to the slot item.
		slot0.SetData((slot0Quests == null || slot0Quests.Count <= 0) ? null : slot0Quests[0], null, RefreshListCallback);
		slot1.SetData((slot1Quests == null || slot1Quests.Count <= 0) ? null : slot1Quests[0], null, RefreshListCallback);
		slot2.SetData((slot2Quests == null || slot2Quests.Count <= 0) ? null : slot2Quests[0], null, RefreshListCallback);
	}

	private void OnIndexUpdateInItemTable(int index, int count)
	{
		this.selectedIndex = index;
		// The left arrow shows past the first index and the right arrow before the last; with
		// count 3 and index 2, only the left arrow shows.
		this.leftArrow.gameObject.SetActive(index > 0);
		this.rightArrow.gameObject.SetActive(index < count - 1);
	}

	public void ShowPvPQuests()
	{
		this.dailyQuestsContainer.SetActive(false);
		this.pvpQuestsContainer.SetActive(true);
		FillViewWithPvPQuests();
		this.titleLabel.text = Localization.Get("pvpQuests.title");
	}

	private void OnPremiumQuestAccept(UserQuest quest)
	{
		// Sends the picked premium quest to Query, and the result handler refills the slots.
		Query.instance.ChooseQuest(quest, OnChooseNewQuestResult);
	}

	private void RefreshListCallback(string result = null)
	{
		FillViewWithPvPQuests();
	}

	private void OnChooseNewQuestResult(string result = null)
	{
		// A non-null result is used as a localization key for a warning; the slots are refilled
		// either way.
		if (result != null)
		{
			WarningMenu.Show(Localization.Get(result), string.Empty, "Ok");
		}
		FillViewWithPvPQuests();
	}
}
