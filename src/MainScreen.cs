using UnityEngine;

/// <summary>
/// The main screen, which opens the game's menus.
/// </summary>
public class MainScreen : UIMenu
{
	public static MainScreen instance;

	/// <summary>
	/// The zone the campaign map shows.
	/// </summary>
	public int campaignZone;

	private void Awake()
	{
		instance = this;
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
	/// The arena battle itself is the battle code's.
	/// </summary>
	private void OnRatingBattle(UserBattle opponent, NewMission mission)
	{
		Debug.Log("Arena battle against " + opponent.userProfile.name + " on " + mission.name);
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

	public void ShowCampaignMapAndSwitchToZone(int zoneId)
	{
		campaignZone = zoneId;
	}
}
