/*
 * Drives the arena ladder end to end, clicking its buttons by name and checking both the printed
 * UI text and the server's own record of the player. Opening the ladder always takes the same
 * path: fetch the opponents through FightService, wait for the asynchronous answer, show
 * RatingMenu with it, then run one frame. Tests needing a state other than the seed change Player
 * fields first. Server state is read back through Ask, so a change only counts once client and
 * server agree.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tanks;
using UnityEngine;
using Xunit;

// The arena ladder against the server stand-in, started fresh from its seed for each test: the
// player at place 9 with one battle left, a cooldown running (10 of 30 minutes gone), 120 gold, a
// reward of 40 gold waiting for a new best place and one unseen attack in the log.
public class ArenaTests : GameTest
{
	/// <summary>
	/// The badge count is zeroed so any count checked later comes from opening the ladder, which
	/// the first test expects to raise it to the one unseen attack.
	/// </summary>
	public ArenaTests()
	{
		StartAndLoad();
		Root();
		Heap.newLogsCount = 0;
	}

	/// <summary>
	/// The player record as the server holds it, used to check that gold and counters changed there
	/// too and not only in Player.
	/// </summary>
	private static JObject ServerUser()
	{
		return (JObject)Ask("LoadUser")["user"];
	}

	/// <summary>
	/// onBattle is what the menu calls with the opponent and mission when a fight starts, null
	/// where a test never fights; the extra frame lets the menu build itself before Shown reads it.
	/// </summary>
	private static RatingMenu Open(Action<UserBattle, NewMission> onBattle = null)
	{
		BattleRequestResult data = null;
		FightService.Instance.ListBattleOpponents(d => data = d);
		Assert.True(Host.Until(() => data != null));
		RatingMenu menu = RatingMenu.Show(onBattle, data, null, null);
		Host.Frame();
		return menu;
	}

	/// <summary>
	/// Rows follow the menu's child order, so in the seed 0 is Konev and 1 is Guderian.
	/// </summary>
	private static RatingMenuOpponentRenderer Opponent(RatingMenu menu, int index)
	{
		return menu.GetComponentsInChildren<RatingMenuOpponentRenderer>()[index];
	}

	[Fact]
	public void MainScreenOpensTheLadderAndTheWaitingRewardIsClaimed()
	{
		MainScreen main = new GameObject("MainScreen").AddComponent<MainScreen>();
		main.transform.parent = UnityEngine.Object.FindObjectOfType<UIRoot>().transform;

		MainScreen.instance.ShowRatingMenu();
		Until("New best place: 9 (before: 12). Reward: 40 gold");

		string shown = Shown();
		// A 30-minute cooldown with 10 gone leaves a little under 20 by the time the menu shows,
		// hence 19m; "1/5" is the one battle left.
		Assert.Contains("[button btnCommonInfo]\n\"9\"\n\"Next battle in\"\n\"19m", shown);
		Assert.Contains("(back2)\n(rank9)", shown);
		Assert.Contains("\"430\"", shown);
		Assert.Contains("<tank1>\n\"T-34\"\n\"120\"\n<tank3>\n\"Old Bessie\"\n\"310\"", shown);
		Assert.Contains("\"8\"\n\"330\"\n\"Konev\"\n\"7\"", shown);
		Assert.Contains("\"6\"\n\"540\"\n\"Patton\"\n\"Third Army\"", shown);
		Assert.Contains("Guderian", shown);
		Assert.Contains("\"1/5\"", shown);
		Assert.Contains("[button skipWaitButtonContainer]", shown);
		Assert.DoesNotContain("rescanButtonContainer", shown);
		Assert.Contains("[button btnLog]\n\"1\"", shown);
		Assert.Contains("Next reward in", shown);
		Assert.Equal(1, Heap.newLogsCount);
		Assert.Equal(9, RatingMenu.ratingCache);

		// Claiming adds 40 to the seed's 120 for 160 and zeroes the pending reward in Player and
		// on the server.
		Click("btnClaim");
		Until("You received 40 gold");

		Assert.DoesNotContain("New best place", Shown());
		Assert.Equal(160, Player.gold);
		Assert.Equal(0, Player.battleBestReward);
		Assert.Equal(160, (int)ServerUser()["gold"]);
		Assert.Equal(0, (int)Ask("ListBattleOpponents")["bestLvlReward"]);
	}

	[Fact]
	public void TheDailyRewardIsOfferedBeforeTheBestPlaceRewardOncePerDay()
	{
		// Moving the last daily claim back one day (86,400,000 ms) makes the daily reward due, and
		// it is offered ahead of the best-place one.
		Player.battleDailyRewardTime = Query.LocalTimeToServer(Query.GetTimeNow()) - 86400000d;
		Open();
		Assert.Contains("Daily reward for holding place 9", Shown());

		Click("btnClaim");
		Until("New best place: 9");

		// The daily reward takes 120 to 131 (11 gold); the best-place claim adds 40 for 171, and
		// reopening then offers nothing.
		Assert.Equal(131, Player.gold);
		Assert.False(Tanks.Utility.TimeUtility.IsNewDay(Player.battleDailyRewardTime));
		Click("btnClaim");
		Assert.True(Host.Until(() => Player.gold == 171));
		Assert.Equal(171, (int)ServerUser()["gold"]);

		Open();
		Assert.DoesNotContain("btnClaim", Shown());
	}

	[Fact]
	public void AnOpponentWithoutTanksIsListedWithTheOthers()
	{
		BattleRequestResult data = null;
		FightService.Instance.ListBattleOpponents(d => data = d);
		Assert.True(Host.Until(() => data != null));
		// With the first opponent's squad emptied its power reads 0 instead of the seed's 330, yet
		// its row and the rows after it still show.
		data.opponents[0].squadUnits.Clear();
		RatingMenu.Show(null, data, null, null);
		Host.Frame();
		Assert.Contains("\"8\"\n\"0\"\n\"Konev\"\n\"7\"", Shown());
		Assert.Contains("Guderian", Shown());
	}

	[Fact]
	public void FightingAnOpponentHandsOnTheOpponentAndTheMission()
	{
		// Clearing the cooldown lets the fight button reach the callback instead of offering to
		// skip the wait.
		Player.battleTime = 0;
		UserBattle opponent = null;
		NewMission mission = null;
		RatingMenu menu = Open((o, m) => { opponent = o; mission = m; });

		Click(Opponent(menu, 1).btnFight);

		Assert.Equal("Guderian", opponent.userProfile.name);
		Assert.Equal(7, opponent.place);
		Assert.Equal("Arena", mission.name);
	}

	[Fact]
	public void AFightLoadsTheArenaMapAndTakesAnAttemptTheLastOneOffersTheRestore()
	{
		// Stands in for the map's contents, adding the battle screen and an AI object on each
		// level load; it is removed once the Arena loads.
		Action<string> scene = map => { NGUITools.AddChild(Root(), Resources.Load("GUI/battle/RTMScreen") as GameObject); new GameObject("AI", typeof(AI)); };
		Application.levelLoaded += scene;
		Player.battleTime = 0;
		new GameObject("MainScreen").AddComponent<MainScreen>().transform.parent = UnityEngine.Object.FindObjectOfType<UIRoot>().transform;
		MainScreen.instance.ShowRatingMenu();
		Until("Konev");

		Click(Opponent(UnityEngine.Object.FindObjectOfType<RatingMenu>(), 0).btnFight);
		Assert.True(Host.Until(() => Application.loadedLevelName == "Arena"));
		Application.levelLoaded -= scene;

		Assert.Equal(_GameMode.Single, Heap.GameMode);
		Assert.Equal(new[] { 1, 2 }, Heap.selectedUnits);
		Assert.Contains("\"Destroy the defenders of the place you attack.\"", Shown());
		Until("\"Commander, level 5\\nKonev, level 7\"");
		Assert.False(RTMScreen.instance.powerUpContainer.activeSelf);
		JObject user = ServerUser();
		// That fight took the last of five attempts, so the server counts 5 and restarted the
		// cooldown within a minute of now; the next fight can only offer the restore.
		Assert.Equal(5, (int)user["battlesCount"]);
		Assert.InRange(Query.LocalTimeToServer(Query.GetTimeNow()) - (double)user["battleTime"], -60000, 60000);

		new GameObject("MainScreen").AddComponent<MainScreen>().transform.parent = UnityEngine.Object.FindObjectOfType<UIRoot>().transform;
		MainScreen.instance.ShowRatingMenu();
		Until("\"0/5\"");
		Click(Opponent(UnityEngine.Object.FindObjectOfType<RatingMenu>(), 0).btnFight);
		Assert.Contains("Restore today's battles for gold?", Shown());
	}

	[Fact]
	public void FightChecksTheAttemptsBeforeTheCooldown()
	{
		bool fought = false;
		RatingMenu menu = Open((o, m) => fought = true);

		Click(Opponent(menu, 0).btnFight);
		Assert.Contains("Skip the wait for gold?", Shown());
		Click("btnClose");

		// With all five attempts used the restore offer wins over the running cooldown; once
		// battlesLastTime is today even that is refused, and fought stays false throughout.
		Player.battlesCount = 5;
		Click(Opponent(menu, 0).btnFight);
		Assert.Contains("Restore today's battles for gold?", Shown());
		Assert.DoesNotContain("Skip the wait", Shown());
		Click("btnClose");

		Player.battlesLastTime = Query.LocalTimeToServer(Query.GetTimeNow());
		Click(Opponent(menu, 0).btnFight);
		Assert.Contains("You have already restored your battles today", Shown());
		Assert.DoesNotContain("Restore today's battles", Shown());
		Assert.False(fought);
	}

	[Fact]
	public void OpponentInfoListsTheirTanksAndOnlyOneStaysOpen()
	{
		Player.battleTime = 0;
		RatingMenu menu = Open();
		// Rescanning first puts Zhukov in row 1; opening Konev's info in row 2 afterwards replaces
		// it, leaving one info window.
		Click("rescanButtonContainer");
		Until("New opponents found");

		Click(UIPrinter.FindButton(Opponent(menu, 1).gameObject, "btnInfo"));
		Assert.Contains("\"3\"\n\"Zhukov\"\n\"Red Guard\"\n\"12\"\n\"1000\"\n\"IS-2: power 520\"\n\"II\"\n\"Heavy tank\"\n(tier_03)\n\"Tiger: power 480\"\n\"II\"\n\"Heavy tank\"\n(tier_01)", Shown());

		Click(UIPrinter.FindButton(Opponent(menu, 2).gameObject, "btnInfo"));
		Assert.Contains("\"Konev\"", Shown());
		Assert.DoesNotContain("IS-2: power 520", Shown());
		Assert.Single(UnityEngine.Object.FindObjectsOfType<RatingOpponentInfo>());
	}

	[Fact]
	public void LadderInfoShowsTheRulesAndThePlayersRank()
	{
		Open();

		Click("btnCommonInfo");

		Assert.Contains("(back2)\n(rank9)\n\"9\"\n\"Attack the players above you to take their place; your defenders hold it while you are away. 5 battles a day, 30 minutes between battles, 3 free scans a day.\"", Shown());
	}

	[Fact]
	public void AdjustedDefendersAreSavedAndTheLadderOpensAgain()
	{
		MainScreen main = new GameObject("MainScreen").AddComponent<MainScreen>();
		main.transform.parent = UnityEngine.Object.FindObjectOfType<UIRoot>().transform;
		main.ShowRatingMenu();
		Until("Konev");

		// Adjusting closes the ladder; unticking tank 1 leaves tank 2 as sole defender, saved on
		// the server, and the ladder reopens.
		Click("btnAdjust");
		Assert.Null(UnityEngine.Object.FindObjectOfType<RatingMenu>());
		Assert.Contains("[x] 1 \"T-34 120\"\n[x] 2 \"Old Bessie 310\"", Shown());
		UIPrinter.FindButton("1").GetComponent<UIToggle>().value = false;
		Click("btnOk");
		Until("Konev");

		Assert.DoesNotContain("T-34", Shown());
		Assert.Contains("\"310\"\n<tank3>\n\"Old Bessie\"", Shown());
		Assert.Equal(new[] { 2 }, Player.battleSquad);
		Assert.Equal(new[] { 2 }, Ask("ListBattleOpponents")["squad"].Select(t => (int)t));
	}

	[Fact]
	public void ADefenderIsSoldOnlyOnceOffTheLadderAndTheLadderStillOpens()
	{
		// error starts as an empty string because a successful sale reports null, so waiting for
		// anything but "" catches both answers.
		string error = "";
		Query.instance.SellTank(Query.instance.Units[0], null, e => error = e);
		Assert.True(Host.Until(() => error != ""));
		Assert.Equal("ERRDEFENDER", error);

		// Once the squad holds only tank 2, the first unit is no longer a defender and sells; the
		// squad stays as set.
		bool saved = false;
		FightService.Instance.SetBattleSquad(new[] { 2 }, () => saved = true);
		Assert.True(Host.Until(() => saved));
		error = "";
		Query.instance.SellTank(Query.instance.Units[0], null, e => error = e);
		Assert.True(Host.Until(() => error != ""));
		Assert.Null(error);
		Assert.Equal(new[] { 2 }, Ask("ListBattleOpponents")["squad"].Select(t => (int)t));
	}

	[Fact]
	public void BattleLogListsTheAttacksOnceAndClearsTheBadge()
	{
		Open();

		Click("btnLog");
		Until("attacked you");

		Assert.Contains("\"Konev attacked you 3h ago: your defenders held\"\n\"I\"\n\"Medium tank\"\n(tier_01)\n\"I\"\n\"Medium tank\"\n(tier_01)\n"
			+ "\"Montgomery attacked you 20h ago and won: your place is now 12\"\n\"I\"\n\"Medium tank\"\n(tier_01)", Shown());
		Assert.DoesNotContain("No attacks yet", Shown());
		// Reading the log clears the unseen count in Heap, the cached opponent list and the server
		// alike.
		Assert.Equal(0, Heap.newLogsCount);
		Assert.Equal(0, FightService.Instance.GetCache<BattleRequestResult>().newLogs);
		Assert.Equal(0, (int)Ask("ListBattleOpponents")["newLogs"]);

		Click("btnClose");
		// With the server stopped the log must still open with the attacks already fetched.
		server.Stop();
		Click("btnLog");
		Assert.Contains("Konev attacked you", Shown());
	}

	[Fact]
	public void RescanIsFreeWhileFreeScansLastThenCostsGold()
	{
		Player.battleTime = 0;
		RatingMenu menu = Open();
		Assert.Contains("\"Free scans\"\n\"3/3\"", Shown());

		Click("rescanButtonContainer");
		Until("New opponents found");

		Assert.Contains("\"2/3\"", Shown());
		Assert.Contains("\"5\"\n\"400\"\n\"Rommel\"", Shown());
		Assert.Contains("\"3\"\n\"1000\"\n\"Zhukov\"\n\"Red Guard\"\n\"12\"\n<tank4>", Shown());
		Assert.Equal(new[] { 2007, 2001, 2005 }, Ask("ListBattleOpponents")["opponents"].Select(o => (int)o["userProfile"]["i"]));
		Assert.Equal(120, Player.gold);

		// battlesScan counts today's scans, so after scans 2 and 3 none are free and the fourth
		// costs 3 gold, leaving 117.
		for (int scans = 2; scans < 4; scans++)
		{
			Click("rescanButtonContainer");
			Assert.True(Host.Until(() => Player.battlesScan == scans));
		}
		Assert.Contains("\"0/3\"", Shown());
		Click("rescanButtonContainer");
		Assert.Contains("\"Scan for new opponents for gold?\"\n\"3\"", Shown());
		Click("btnBuy");
		Assert.True(Host.Until(() => Player.battlesScan == 4));

		Assert.Null(UnityEngine.Object.FindObjectOfType<RatingRescanForGoldPopup>());
		Assert.Equal(117, Player.gold);
		Assert.Equal(117, (int)ServerUser()["gold"]);
	}

	[Fact]
	public void RestoringAttemptsTakesGoldOnceADay()
	{
		// All five attempts used: skip and rescan are hidden and only the restore is offered, for
		// 10 gold, leaving 110 and a count of 0 dated today on the server.
		Player.battlesCount = 5;
		Open();
		Assert.DoesNotContain("skipWaitButtonContainer", Shown());
		Assert.DoesNotContain("rescanButtonContainer", Shown());
		Assert.Contains("\"0/5\"", Shown());

		Click("addBattlesButtonContainer");
		Assert.Contains("\"Restore today's battles for gold?\"\n\"0/5\"\n\"10\"", Shown());
		Click("btnBuy");
		Assert.True(Host.Until(() => Player.battlesCount == 0));

		Assert.Null(UnityEngine.Object.FindObjectOfType<RatingRestoreBattlePointsPopup>());
		Assert.Contains("\"5/5\"", Shown());
		Assert.DoesNotContain("addBattlesButtonContainer", Shown());
		Assert.Equal(110, Player.gold);
		JObject user = ServerUser();
		Assert.Equal(110, (int)user["gold"]);
		Assert.Equal(0, (int)user["battlesCount"]);
		Assert.False(Tanks.Utility.TimeUtility.IsNewDay((double)user["battlesLastTime"]));
	}

	[Fact]
	public void SkippingTheWaitTakesGoldForEachMinuteLeft()
	{
		Open();

		Click("skipWaitButtonContainer");
		// A wait of just under 20 minutes is priced at 40; paying leaves 80 and sets battleTime to
		// 0 on both sides, which brings back the rescan button.
		Assert.Contains("\"Skip the wait for gold?\"\n\"19m", Shown());
		Assert.Contains("\"40\"", Shown());
		Click("btnBuy");
		Assert.True(Host.Until(() => Player.gold == 80));

		Assert.Null(UnityEngine.Object.FindObjectOfType<RatingSkipWaitPopup>());
		Assert.Equal(0, Player.battleTime);
		Assert.Contains("[button rescanButtonContainer]", Shown());
		Assert.DoesNotContain("skipWaitButtonContainer", Shown());
		JObject user = ServerUser();
		Assert.Equal(80, (int)user["gold"]);
		Assert.Equal(0, (double)user["battleTime"]);
	}

	[Fact]
	public void SkipWaitClosesItselfWhenTheCooldownEnds()
	{
		Open();
		// Leaves one second of the 30-minute cooldown; the open popup must close itself within the
		// 3f given to Host.Until.
		Player.battleTime = Query.LocalTimeToServer(Query.GetTimeNow()) - 30 * 60000d + 1000;

		Click("skipWaitButtonContainer");
		Assert.Contains("Skip the wait", Shown());

		Assert.True(Host.Until(() => UnityEngine.Object.FindObjectOfType<RatingSkipWaitPopup>() == null, 3f));
	}

	[Fact]
	public void RefusedPurchasesShowTheServersReason()
	{
		bool bought = false;
		// Restores once on the server today (110 gold left there), then makes the client think no
		// restore was made, so the popup offers one and the server's refusal is what shows.
		FightService.Instance.BuyBattleAttempts(null, r => bought = true);
		Assert.True(Host.Until(() => bought));
		Player.battlesCount = 5;
		Player.battlesLastTime = 0;
		RatingMenu menu = Open();

		Click(Opponent(menu, 0).btnFight);
		Click("btnBuy");
		Until("You have already restored your battles today");

		Assert.Contains("Restore today's battles for gold?", Shown());
		Assert.Equal(5, Player.battlesCount);
		Assert.Equal(110, (int)ServerUser()["gold"]);
		Click("Ok");
		Click("btnClose");

		// Of 40 scans, 3 are free and 36 cost 3 gold each, taking the server from 110 to 2; the
		// last is refused for lack of gold, and both callbacks count as an answer.
		int answers = 0;
		for (int i = 0; i < 40; i++)
		{
			FightService.Instance.ScanForBattleOpponents(null, r => answers++, r => answers++);
		}
		Assert.True(Host.Until(() => answers == 40));
		Assert.Equal(2, (int)ServerUser()["gold"]);
		// Attempts are back but the seed's cooldown still runs, so the fight offers the skip,
		// which 2 gold cannot pay.
		Player.battlesCount = 0;
		Click(Opponent(menu, 0).btnFight);
		Click("btnBuy");
		Until("Not enough gold");

		Assert.Contains("Skip the wait for gold?", Shown());
		Assert.Equal(2, (int)ServerUser()["gold"]);
	}
}
