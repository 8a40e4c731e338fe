using System.Collections.Generic;
using System.Linq;
using Tanks;
using UnityEngine;

/// <summary>
/// The game's main screen, under every popup; the popups reach it through instance.
/// </summary>
public class MainScreen : UIMenu
{
	public static MainScreen instance;

	/// <summary>
	/// The zone the campaign map shows.
	/// </summary>
	public int campaignZone;

	public GameObject campaignMap;

	public static MainScreen Show()
	{
		MainScreen menu = Create<UIRoot, MainScreen>("GUI/MainScreen", Vector4.zero).GetComponent<MainScreen>();
		menu.Init();
		return menu;
	}

	private void Awake()
	{
		instance = this;
		campaignMap.SetActive(false);
	}

	/// <summary>
	/// The gold shop.
	/// </summary>
	public void ShowGold()
	{
		PurchaseMenu.Show(true);
	}

	/// <summary>
	/// The money shop, for resources.
	/// </summary>
	public void ShowResource()
	{
		PurchaseMenu.Show(false);
	}

	public void ShowMain()
	{
		campaignMap.SetActive(false);
		foreach (UIMenu menu in FindObjectsOfType<UIMenu>())
		{
			if (menu != this && !(menu is TopMenu))
			{
				menu.Close();
			}
		}
	}

	/// <summary>
	/// Opens the rating menu with the ladder from the server. The defenders chosen there are saved and
	/// the menu opens again, as it does when the choice is cancelled.
	/// </summary>
	public void ShowRatingMenu()
	{
		ActionScreen.Show(Localization.Get("WAIT"));
		FightService.Instance.ListBattleOpponents(delegate(BattleRequestResult data)
		{
			ActionScreen.Hide();
			RatingMenu.Show(OnRatingBattle, data, OnSetDefenders, ShowRatingMenu);
		}, OnError);
	}

	/// <summary>
	/// The arena battle, fought alone by the defenders against the opponent's: started on the server,
	/// then the mission's map loads.
	/// </summary>
	private void OnRatingBattle(UserBattle opponent, NewMission mission)
	{
		Heap.GameMode = _GameMode.Single;
		Heap.currentBattleType = BattleType.AsynchronousPvP;
		Heap.currentNewMission = mission;
		Heap.currentMapName = mission.name;
		Heap.selectedUnits = new List<int>(Query.instance.CurrentUser.battleSquad);
		Heap.selectedSquadTotalPower = Heap.selectedUnits.Sum(id => Query.instance.GetHangarUnitByID(id).power);
		Heap.selectedPowerUps = new List<UserItem>();
		Heap.CreateResultUsers(2);
		Heap.FillCurrentUserResult(Heap.side);
		UserBattleResult.UserInfo rival = Query.instance.usersResult[1].user;
		rival.ID = opponent.userProfile.id;
		rival.Name = opponent.userProfile.name;
		rival.Level = opponent.userProfile.level;
		ActionScreen.Show(Localization.Get("WAIT"));
		FightService.Instance.StartBattle(Heap.selectedUnits, opponent.userProfile.id, 0, null, delegate
		{
			ActionScreen.Hide();
			AnaliticsManager.ArenaBattleStart(Query.instance.CurrentUser.level, Heap.selectedSquadTotalPower);
			ProxyScene.TransitionLoadMap(Heap.currentMapName);
		}, OnError);
	}

	private void OnSetDefenders(int[] squad)
	{
		ActionScreen.Show(Localization.Get("WAIT"));
		FightService.Instance.SetBattleSquad(squad, ShowRatingMenu, OnError);
	}

	private void OnError(RequestResult result)
	{
		ActionScreen.Hide();
		WarningMenu.Show(Localization.Get(result.ErrorKey), string.Empty, "Ok");
	}


	public void ShowCampaignMap()
	{
		campaignMap.SetActive(true);
	}

	public void ShowCampaignMapAndSwitchToZone(int zoneId)
	{
		campaignZone = zoneId;
		ShowCampaignMap();
	}

	public void StartSelectionUnits()
	{
		SelectionUnits.Show();
	}
}
