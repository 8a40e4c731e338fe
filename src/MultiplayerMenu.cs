/*
 * Runs a popup for choosing among three multiplayer modes. Each mode button first checks for
 * negative money and offers a dialog that leads to the campaign map. Domination and Base vs Base
 * also need at least three hangar entries. When the checks pass, a button clears the fast random
 * select flag, stores the battle type in Heap, and starts unit selection. SetData sets the three
 * mode icons and hides the three info panels. It also picks the mode label's text and color by
 * comparing the user's daily PvP count against a setting.
 */
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class MultiplayerMenu : UIMenu
{
	public MultiPlayerMenuItem menuItem1;

	public MultiPlayerMenuItem menuItem2;

	public MultiPlayerMenuItem menuItem3;

	public UILabel multiplayerModeLabel;

	public UIWidget hintContainer;

	public UILabel hintLabel1;
	public UILabel hintLabel2;
	public UILabel hintLabel3;
	public UILabel hintLabel4;

	public UITable hintTable;

	public Color mode1Color;

	public Color mode2Color;

	/// <summary>
	/// ShowInfo indexes entries 0–2, so the list must hold at least three panels; the 3 passed here
	/// is only the list's starting capacity.
	/// </summary>
	public List<GameObject> infoData = new List<GameObject>(3);

	public static MultiplayerMenu Show()
	{
		MultiplayerMenu menu = UIMenu.Create<UIRoot, MultiplayerMenu>("GUI/popups/multiplayer/MultiplayerMenu", Vector4.zero).GetComponent<MultiplayerMenu>();
		menu.Init(menu.SetData);
		return menu;
	}

	public void OnBtnClickDeathmatch()
	{
		// Only money below zero blocks the mode; a balance of exactly zero continues.
		if (Query.instance.CurrentUser.GetMoney() < 0f)
		{
			DialogScreen.Show(Localization.Get("multiPlayerMenu.notEnoughMoney"), Localization.Get("ACTION"), delegate
			{
				MainScreen.instance.ShowCampaignMap();
			});
		}
		else
		{
			// The Heap fields are set before unit selection starts.
			Heap.fastRandomMatchSelect = false;
			Heap.currentMultiPlayerBattleType = MultiPlayerBattleType.DeathMatch;
			MainScreen.instance.StartSelectionUnits();
		}
	}

	public void OnBtnClickDomination()
	{
		if (Query.instance.CurrentUser.GetMoney() < 0f)
		{
			DialogScreen.Show(Localization.Get("multiPlayerMenu.notEnoughMoney"), Localization.Get("ACTION"), delegate
			{
				MainScreen.instance.ShowCampaignMap();
			});
		}
		else if (Query.instance.GetHangar().Length < 3)
		{
			// Shown when the hangar holds fewer than three entries, with 3 filled into the
			// localized message.
			FastPopup.Show(string.Format(Localization.Get("REQUIRED_COUNT"), 3), string.Empty);
		}
		else
		{
			Heap.fastRandomMatchSelect = false;
			Heap.currentMultiPlayerBattleType = MultiPlayerBattleType.ControlPoints;
			MainScreen.instance.StartSelectionUnits();
		}
	}

	public void OnBtnClickBaseVsBase()
	{
		if (Query.instance.CurrentUser.GetMoney() < 0f)
		{
			DialogScreen.Show(Localization.Get("multiPlayerMenu.notEnoughMoney"), Localization.Get("ACTION"), delegate
			{
				MainScreen.instance.ShowCampaignMap();
			});
		}
		else if (Query.instance.GetHangar().Length < 3)
		{
			FastPopup.Show(string.Format(Localization.Get("REQUIRED_COUNT"), 3), string.Empty);
		}
		else
		{
			Heap.fastRandomMatchSelect = false;
			Heap.currentMultiPlayerBattleType = MultiPlayerBattleType.BaseVSBase;
			MainScreen.instance.StartSelectionUnits();
		}
	}

	public void OnBtnClickShowInfo()
	{
		ShowInfo(0);
		ShowInfo(1);
		ShowInfo(2);
	}

	private void ShowInfo(int id, bool hide = false)
	{
		GameObject panel = this.infoData[id];
		// With hide set, the panel is forced inactive; without it, the panel toggles its current
		// active state.
		panel.SetActive(!hide && !panel.activeSelf);
	}

	private void SetData()
	{
		this.menuItem1.SetData("pvp_deathmatch_01");
		this.menuItem2.SetData("pvp_domination_01");
		this.menuItem3.SetData("pvp_base_01");
		ShowInfo(0, hide: true);
		ShowInfo(1, hide: true);
		ShowInfo(2, hide: true);

		// For example, with a daily count of 5 and synPVP 2, the adventure text shows 3 remaining
		// out of 5. At synPVP 5 or more, the objective text shows instead.
		this.multiplayerModeLabel.text = Query.instance.CurrentUser.synPVP < (int)Settings.Get<JSONObject>(Def.PVPDailyCount).n
			? string.Format(Localization.Get("multiPlayerMenu.mode_adventure"), (int)Settings.Get<JSONObject>(Def.PVPDailyCount).n - Query.instance.CurrentUser.synPVP, Settings.Get<JSONObject>(Def.PVPDailyCount).n)
			: Localization.Get("multiPlayerMenu.mode_objective");
		
		// The color uses the same comparison, giving mode1Color while daily PvP remains and
		// mode2Color after.
		this.multiplayerModeLabel.color = Query.instance.CurrentUser.synPVP < (int)Settings.Get<JSONObject>(Def.PVPDailyCount).n
			? mode1Color
			: mode2Color;
	}

	public void OnTextClick()
	{
		// Toggles the hint container on each click.
		this.hintContainer.gameObject.SetActive(!this.hintContainer.gameObject.activeSelf);
	}
}
