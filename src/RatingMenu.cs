/*
 * Shows the rating battle screen and keeps it in step with the server's battle data. Show builds
 * the menu from its prefab, stores the caller's callbacks and defers SetData until Init runs.
 * SetData copies the battle result into the current user and the static ratingCache, then fills
 * the defenders, opponents and own-stats containers and checks for pending rewards. Battle and
 * info clicks from the opponents list come back through OnBattleClick and OnInfoClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RatingMenu : UIMenu
{
	public static int ratingCache;

	public RatingMenuDefendersContainer defendersContainer;
	public RatingMenuEnemiesContainer enemiesContainer;
	public RatingMenuOwnStatsContainer myInfoContainer;
	public GameObject hintSpawnPoint;


	/// <summary>
	/// Indexed by sector: Value1 picks the rank icon and Value2 the shield icon, so sector 2 gives
	/// "rank10" and "back2"; a sector outside 0 to 16 throws.
	/// </summary>
	public static readonly PairValue<int, int>[] places = new PairValue<int, int>[]
	{
		new PairValue<int, int>(0, 0), new PairValue<int, int>(10, 3), new PairValue<int, int>(10, 2), new PairValue<int, int>(10, 1),
		new PairValue<int, int>(9, 3), new PairValue<int, int>(9, 2), new PairValue<int, int>(9, 1), new PairValue<int, int>(8, 3),
		new PairValue<int, int>(8, 2), new PairValue<int, int>(8, 1),
		new PairValue<int, int>(8, 0), new PairValue<int, int>(7, 3), new PairValue<int, int>(7, 2), new PairValue<int, int>(7, 1),
		new PairValue<int, int>(7, 0), new PairValue<int, int>(6, 3), new PairValue<int, int>(0, 0)
	};

	private Action<UserBattle, NewMission> onBtnClickBattle;
	private Action<int[]> onSetDefenders;
	private Action onCancelDefenders;
	private Action onClose;

	private BattleRequestResult battleData;
	private RatingOpponentInfo currentHint;


	public static RatingMenu Show(Action<UserBattle, NewMission> onBtnClickBattle, BattleRequestResult battleData, Action<int[]> onSetDefenders, Action onCancelDefenders, Action onClose = null)
	{
		GameObject go = Create<UIRoot, RatingMenu>("GUI/rating/RatingMenu");
		RatingMenu instance = go.GetComponent<RatingMenu>();
		instance.onBtnClickBattle = onBtnClickBattle;
		instance.onSetDefenders = onSetDefenders;
		instance.onCancelDefenders = onCancelDefenders;
		instance.onClose = onClose;
		// SetData runs inside Init's callback rather than right away.
		instance.Init(() => instance.SetData(battleData));
		return instance;
	}


	private void SetData(BattleRequestResult battleData)
	{
		this.battleData = battleData;
		Tanks.User user = Query.instance.CurrentUser;

		Tanks.Heap.newLogsCount = battleData.newLogs;
		user.battleSquad = new List<int>(battleData.squad);
		user.battleBestReward = battleData.bestLvlReward;
		// A stored daily reward time is kept; only when it is zero or less is it stamped with the
		// current local time converted to server time.
		user.battleDailyRewardTime = user.battleDailyRewardTime > 0 ? user.battleDailyRewardTime : Query.LocalTimeToServer(Utility.TimeUtility.GetMs());

		ratingCache = battleData.userBattle.place;

		UpdateDefenders();
		UpdateOpponents(battleData.opponents);
		// UpdateOpponents is handed over so the own-stats container can push a new opponent list
		// back into battleData and the enemies view.
		myInfoContainer.SetData(battleData.sector, battleData.userBattle, UpdateOpponents);

		CheckForRewards();
	}


	private void CheckForRewards()
	{
		if (Utility.TimeUtility.IsNewDay(Query.instance.CurrentUser.battleDailyRewardTime))
		{
			// CheckForRewards passes itself as the popup callback, so after one popup the checks
			// can run again and show the next reward.
			RatingClaimRewardPopup.Show(battleData.sector, battleData.userBattle.place, CheckForRewards);
		}
		else if (Query.instance.CurrentUser.battleBestReward > 0)
		{
			RatingClaimRewardPopup.Show(battleData.sector, battleData.userBattle.place, CheckForRewards, battleData.userBattle.prevBestPlace, battleData.bestLvlReward);
		}
	}


	/// <summary>
	/// Stores the list in battleData before rebinding, so later clicks and the info popup see the
	/// same opponents.
	/// </summary>
	private void UpdateOpponents(List<UserBattle> opponents)
	{
		battleData.opponents = opponents;
		enemiesContainer.SetData(opponents, 
			(userBattle) => OnBattleClick(userBattle, battleData.mission),
			OnInfoClick);
	}


	private void OnBattleClick(UserBattle opponentUserBattle, NewMission mission)
	{
		// Attempts are allowed only while the used count is below the configured maximum; with a
		// maximum of 5, the fifth battle is the last.
		int maxCount = (int)Settings.Get<JSONObject>(Def.BattleMaxAttempts).n;
		bool canBattle = maxCount > Query.instance.CurrentUser.battlesCount;

		// The cooldown setting is in minutes and is turned into milliseconds; a value of 5 ends
		// the cooldown 300000 ms after the last battle time.
		double cdEnd = Query.ServerTimeToLocal(Query.instance.CurrentUser.battleTime) + Settings.Get<JSONObject>(Def.BattleCooldown).f * 60d * 1000d;
		double cooldownLeft = cdEnd - Query.GetTimeNow();

		// The attempt limit is checked before the cooldown, so a user with no attempts left never
		// sees the skip-wait popup.
		if (!canBattle)
		{
			if (Utility.TimeUtility.IsNewDay(Query.instance.CurrentUser.battlesLastTime))
			{
				RatingRestoreBattlePointsPopup.Show(enemiesContainer.OnSkipOrRestoreResult);
			}
			else
			{
				WarningMenu.Show(Localization.Get("ERRMAXBATTLEATTEMPTSTODAYPURCHASED"), string.Empty, "Ok");
			}
		}
		else if (cooldownLeft > 0)
		{
			RatingSkipWaitPopup.Show(myInfoContainer.OnSkipOrRestoreResult);
		}
		else
		{
			ProcessAction(() => onBtnClickBattle(opponentUserBattle, mission));
		}
	}


	private void OnInfoClick(UserBattle opponentUserBattle)
	{
		// Closing the old hint first keeps at most one opponent hint on screen.
		if (currentHint != null)
		{
			currentHint.Close();
		}
		currentHint = RatingOpponentInfo.Show(hintSpawnPoint, opponentUserBattle);
	}


	public void OnCommonInfoClick()
	{
		RatingInfoPopup.Show(battleData);
	}


	private void UpdateDefenders()
	{
		defendersContainer.SetData(battleData.squad, AdjustDefenders);
	}


	private void AdjustDefenders()
	{
		SelectionUnits.ShowDefenders(onSetDefenders, battleData.squad, onCancelDefenders);
		// The menu runs onClose and closes itself because defender selection opens as a separate
		// screen.
		ProcessAction(onClose);
		Close();
	}


	public static string GetShieldIcon(int sector)
	{
		return "back" + places[sector].Value2;
	}


	public static string GetRankIcon(int sector)
	{
		return "rank" + places[sector].Value1;
	}
}
