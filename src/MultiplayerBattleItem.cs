/*
 * A card for one PvP quest slot. SetData chooses a mode from the quest's state and toggles the
 * body and header containers to match, then fills names, progress and rewards. Button handlers
 * send slot- or quest-based requests through Query.instance, and their result handlers show a
 * warning on error, log analytics on success, and call refreshCallback. Update rewrites the
 * waiting countdown every frame.
 */
using System;
using Tanks;
using UnityEngine;

public class MultiplayerBattleItem : MonoBehaviour
{
	public UILabel labelNameNormal;

	public UILabel labelNameNewObjective;

	public UILabel labelGoal;

	public UILabel labelProgress;

	public UIGrid rewardContainer;

	public Color normalColor;

	public Color premiumColor;

	public UISprite border;

	public UIWidget animation;

	public UIWidget normalContainer;

	public UIWidget waitingContainer;

	public UIWidget newObjectiveContainer;

	public UIWidget normalTopContainer;

	public UIWidget waitingTopContainer;

	public UIWidget newObjectiveTopContainer;

	public UILabel waitingTimeLabel;

	public UILabel waitingSkipCostLabel;

	public UILabel chooseCostLabel;

	public GameObject claimRewardBlock;

	public UILabel objectivesTitleLabel;

	public UIButton cancelQuestButton;

	public UISprite completedFrame;

	public UIButton acceptRewardTopButton;

	public UIWidget selectQuestButton;

	/// <summary>
	/// The slot index sent with the slot-based requests: choosing, random generation and instant
	/// completion.
	/// </summary>
	public int slot;

	private Action<UserQuest> onSelectQuest;

	private Action<string> refreshCallback;

	private UserQuest quest;

	private GameObject rewardRenderer;

	private void Awake()
	{
		// The reward prefab and both prices are read once here, not on each SetData call.
		rewardRenderer = Resources.Load("GUI/daily/RewardBattleItem") as GameObject;
		waitingSkipCostLabel.text = Query.instance.QuestNowPrice.ToString();
		chooseCostLabel.text = Query.instance.QuestChoosePrice.ToString();
	}

	public void SetData(UserQuest userQuest, Action<UserQuest> onSelectQuest = null, Action<string> refreshCallback = null)
	{
		quest = userQuest;
		this.onSelectQuest = onSelectQuest;
		this.refreshCallback = refreshCallback;
		Mode mode = Mode.Normal;
		// The mode is chosen as follows. A null quest is NewObjective. A completed quest with
		// timeComplete > 0 and countdown 0 is also NewObjective. timeComplete == -1 is
		// PremiumSelect. A completed quest with timeComplete > 0 and the countdown still running
		// is Waiting. Anything else is Normal, which includes a completed quest with timeComplete
		// 0, the state that shows the claim button.
		mode = ((quest == null) ? Mode.NewObjective : ((quest.IsCompleted() && quest.timeComplete > 0.0 && quest.NewQuestCountdown() == 0.0) ? Mode.NewObjective : ((quest.timeComplete == -1.0) ? Mode.PremiumSelect : ((!quest.IsCompleted() || !(quest.timeComplete > 0.0)) ? Mode.Normal : Mode.Waiting))));
		// PremiumSelect uses the normal body with the new-objective header and adds the select
		// button.
		normalContainer.gameObject.SetActive(mode == Mode.Normal || mode == Mode.PremiumSelect);
		waitingContainer.gameObject.SetActive(mode == Mode.Waiting);
		newObjectiveContainer.gameObject.SetActive(mode == Mode.NewObjective);
		normalTopContainer.gameObject.SetActive(mode == Mode.Normal);
		waitingTopContainer.gameObject.SetActive(mode == Mode.Waiting);
		newObjectiveTopContainer.gameObject.SetActive(mode == Mode.NewObjective || mode == Mode.PremiumSelect);
		selectQuestButton.gameObject.SetActive(mode == Mode.PremiumSelect);
		animation.gameObject.SetActive(false);
		if (quest != null)
		{
			labelNameNormal.text = Localization.Get("pvpQuests." + quest.questId);
			if (quest.quest != null)
			{
				labelGoal.text = quest.quest.description;
			}
			border.color = ((!quest.forGold) ? normalColor : premiumColor);
			// The animated widget shows only for gold quests, and the border switches to the
			// premium color for them.
			animation.gameObject.SetActive(quest.forGold);
			labelProgress.text = quest.GetProgressString();
			if (quest.quest != null)
			{
				FillRewards(quest.quest);
			}
			// In PremiumSelect the header shows the quest's own name instead of the generic
			// new-objective title.
			labelNameNewObjective.text = ((mode != Mode.PremiumSelect) ? Localization.Get("pvpQuests.newObjectiveTitle") : Localization.Get("pvpQuests." + quest.questId));
			claimRewardBlock.SetActive(quest.IsCompleted());
			// The accept button and the completed frame appear only for a completed quest whose
			// timeComplete is exactly 0.
			acceptRewardTopButton.gameObject.SetActive(quest.IsCompleted() && quest.timeComplete == 0.0);
			completedFrame.gameObject.SetActive(quest.IsCompleted() && quest.timeComplete == 0.0);
			cancelQuestButton.gameObject.SetActive(!quest.IsCompleted());
			labelGoal.gameObject.SetActive(!quest.IsCompleted());
			objectivesTitleLabel.text = ((!quest.IsCompleted()) ? Localization.Get("pvpQuests.objectives") : Localization.Get("pvpQuests.missionCompleted"));
		}
		else
		{
			labelNameNewObjective.text = Localization.Get("pvpQuests.newObjectiveTitle");
			completedFrame.gameObject.SetActive(false);
		}
	}

	private void FillRewards(Quest quest)
	{
		UIUtility.ClearUIGridOrTable(rewardContainer.transform);
		// A reward with a count of 0 or less is skipped.
		if (quest.reward1Num > 0)
		{
			AddPowerUpReward(quest.reward1Type, quest.reward1Item, quest.reward1Num);
		}
		if (quest.reward2Num > 0)
		{
			AddPowerUpReward(quest.reward2Type, quest.reward2Item, quest.reward2Num);
		}
		rewardContainer.Reposition();
	}

	private void AddPowerUpReward(BonusType type, int itemId, int count)
	{
		GameObject gameObject = NGUITools.AddChild(rewardContainer.gameObject, rewardRenderer);
		gameObject.GetComponent<RewardBattleItem>().SetData(type, itemId, count);
	}

	public void onClick()
	{
		if (onSelectQuest != null)
		{
			onSelectQuest(quest);
		}
	}

	/// <summary>
	/// For example, 3,725,000 ms prints 1:02:05.
	/// </summary>
	private string FormatTime(double milliseconds)
	{
		TimeSpan timeSpan = TimeSpan.FromMilliseconds(milliseconds);
		return string.Format("{0}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
	}

	private void Update()
	{
		if (quest != null)
		{
			// The countdown is rewritten every frame while a quest is set, even when the waiting
			// container is hidden.
			waitingTimeLabel.text = FormatTime(quest.NewQuestCountdown());
		}
	}

	public void ShowObjectiveSelection()
	{
		// The reply goes straight to refreshCallback without any result handling here.
		Query.instance.Get3Quests4Gold(slot, refreshCallback);
	}

	public void GenerateRandomObjective()
	{
		Query.instance.GetRandomQuest(slot, OnRandomQuestResult);
	}

	public void CancelQuest()
	{
		// The confirm screen takes two callbacks. Both drop the quest but report to different
		// handlers: the plain one logs analytics and always refreshes, and the gold one refreshes
		// only on success.
		QuestCancelConfirmScreen.Show(CancelQuestCallBack, CancelQuestForGoldCallback);
	}

	private void CancelQuestCallBack()
	{
		Query.instance.DropQuest(quest, OnCancelQuestResult);
	}

	private void CancelQuestForGoldCallback()
	{
		Query.instance.DropQuest(quest, OnCancelQuestByGold);
	}

	public void FinishQuest()
	{
		Query.instance.EndQuest(quest, OnFinishQuestResult);
	}

	public void CancelWaiting()
	{
		Query.instance.EndQuest4GoldNow(slot, OnSpeedUpQuestResult);
	}

	private void OnRandomQuestResult(string result = null)
	{
		if (result != null)
		{
			WarningMenu.Show(Localization.Get(result), string.Empty, "Ok");
		}
		else
		{
			// After a successful random pick, analytics reads the first quest now held in this
			// slot.
			AnaliticsManager.GetPvPQuest(Query.instance.CurrentUser.level, Query.instance.QuestsBySlot(slot)[0].questId, Query.instance.QuestsBySlot(slot)[0].count);
		}
		if (refreshCallback != null)
		{
			refreshCallback(result);
		}
	}

	private void OnFinishQuestResult(string result = null)
	{
		if (result != null)
		{
			WarningMenu.Show(Localization.Get(result), string.Empty, "Ok");
		}
		else
		{
			AnaliticsManager.CompletePvPQuest(Query.instance.CurrentUser.level, quest.questId, quest.count);
		}
		if (refreshCallback != null)
		{
			refreshCallback(result);
		}
	}

	private void OnCancelQuestResult(string result = null)
	{
		if (result != null)
		{
			WarningMenu.Show(Localization.Get(result), string.Empty, "Ok");
		}
		else
		{
			AnaliticsManager.CancelPvPQuest(Query.instance.CurrentUser.level, quest.questId, quest.count);
		}
		if (refreshCallback != null)
		{
			refreshCallback(result);
		}
	}

	/// <summary>
	/// Unlike the random, finish and cancel handlers, this one and OnCancelQuestByGold call
	/// refreshCallback only on success.
	/// </summary>
	private void OnSpeedUpQuestResult(string result = null)
	{
		if (result != null)
		{
			WarningMenu.Show(Localization.Get(result), string.Empty, "Ok");
		}
		else if (refreshCallback != null)
		{
			refreshCallback(result);
		}
	}

	private void OnCancelQuestByGold(string result = null)
	{
		if (result != null)
		{
			WarningMenu.Show(Localization.Get(result), string.Empty, "Ok");
		}
		else if (refreshCallback != null)
		{
			refreshCallback(result);
		}
	}
}
