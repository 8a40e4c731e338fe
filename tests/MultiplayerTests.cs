/*
 * Exercises the multiplayer flow end to end: the menu, matchmaking and the waiting screen, the
 * battle HUD, the end-of-battle result exchange, and trigger zones. Because xUnit makes a new
 * instance for each test, the constructor resets the static state all tests share: Heap,
 * NetworkMenu, RTMModel, PhotonCloud and the level name. It then builds the menus, and Dispose
 * undoes the level-load hook. The helpers build on one another: SearchDeathmatch reaches a Photon
 * room, StartDeathmatch adds the opponent and waits for the map, and InBattle waits for the start.
 * OpponentJoins plays the second device, and Hud builds a battle screen without any room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Tanks;
using UnityEngine;
using Xunit;

// The lobby, the waiting screen and the battle HUD against the server stand-in (other players' requests
// are posted as their devices would) and the Photon stand-in (other players join its rooms).
public class MultiplayerTests : GameTest
{
	/// <summary>
	/// User id of the second player. It goes into that player's server requests and #PID property,
	/// and tests look the player up with GetUserResultByID.
	/// </summary>
	private const int OPPONENT = 2003;

	/// <summary>
	/// Every static the tests read is reset here, so a value left by an earlier test cannot leak
	/// into the next one. Load runs last, after the menus and the NetworkMenu object exist.
	/// </summary>
	public MultiplayerTests()
	{
		Start();
		Query.instance = new Query();
		PhotonCloud.Reset();
		Heap.GameMode = _GameMode.none;
		Heap.menu = _Menu.Main;
		Heap.currentBattleType = BattleType.None;
		Heap.battleWithBot = Heap.reconnectedPlay = Heap.awaitingPlayers = false;
		Heap.bots.Clear();
		// The default squad is units 1 and 2 with a total power of 430. Tests read these values
		// back from the menu and the room properties.
		Heap.selectedUnits = new List<int> { 1, 2 };
		Heap.selectedPowerUps = new List<UserItem>();
		Heap.selectedSquadTotalPower = 430;
		Heap.playerCount = 2;
		NetworkMenu.receivedRoom = null;
		NetworkMenu.pauseOnPlayerConnect = NetworkMenu.disconnectedFromPhoton = false;
		RTMModel.Clean();
		GameControl.gameState = _GameState.Idle;
		// Clearing the name means a wait on "crossroads" succeeds only after a load made in this
		// test.
		Application.loadedLevelName = string.Empty;
		// The event is static, so the handler is removed in Dispose. Otherwise handlers from
		// earlier instances would stay subscribed and each add another HUD.
		Application.levelLoaded += BattleScene;
		Root();
		UIMenu.Create<UIRoot, TopMenu>("GUI/TopMenu");
		UIMenu.Create<UIRoot, MainScreen>("GUI/MainScreen");
		// DontDestroyOnLoad keeps the network object alive across the battle map's load, so its
		// PhotonView and NetworkMenu carry over into the battle.
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("NetworkMenu", typeof(PhotonView), typeof(NetworkMenu), typeof(NetworkInterface)));
		Load(Query.instance);
	}

	public override void Dispose()
	{
		// The hook is removed before base disposal. PhotonCloud.Reset comes after it, so the next
		// test starts with no rooms or remote players.
		Application.levelLoaded -= BattleScene;
		base.Dispose();
		PhotonCloud.Reset();
	}

	/// <summary>The host's part of loading a map: the battle scene's UI root with the HUD.</summary>
	private static void BattleScene(string map)
	{
		// The map argument is not used: every map gets the same RTMScreen prefab under the UI
		// root.
		NGUITools.AddChild(Root(), Resources.Load("GUI/battle/RTMScreen") as GameObject);
	}

	/// <summary>The opponent's device: their squad's room from the server, then the Photon room with their properties.</summary>
	private static PhotonPlayer OpponentJoins()
	{
		// The opponent's GetRoom request is posted the way its device would post it. The returned
		// room id gives the Photon room name "Battle#<id>", the same pattern the host's room is
		// checked against.
		GameRoom room = JsonHelper.JsonTo<GameRoom>(Post("GetRoom", "{\"user\":" + OPPONENT + ",\"t\":1,\"u\":[31,32],\"d\":100}").Data);
		// These properties match the host's own: #PID is the user id, and #T0 holds a tank entry
		// in the same JSON shape as the host's #T1. The HUD countdown shows #LVL as "level 6".
		Hashtable properties = new Hashtable { { "#PID", OPPONENT }, { "#B", "SIDE #B" }, { "#LVL", 6 }, { "#POWER", 410 }, { "#T0", "{\"i\":3,\"h\":700,\"m\":700}" } };
		return PhotonCloud.JoinRemotePlayer("Battle#" + room.id, "Hunter", properties);
	}

	/// <summary>The deathmatch chosen in the menu with the hangar's squad, on the waiting screen until the player is in a Photon room.</summary>
	private static void SearchDeathmatch()
	{
		MultiplayerMenu.Show();
		Host.Frame();
		Click("Deathmatch");
		Click("Fight");
		// Until returns false when it gives up, so wrapping it in Assert.True fails the test
		// instead of letting it go on outside a room.
		Assert.True(Host.Until(() => PhotonNetwork.room != null));
		// One more frame runs before callers read the waiting screen.
		Host.Frame();
	}

	/// <summary>A team search of the type from the squad selection, until its room is entered.</summary>
	private static void SearchTeam(MultiPlayerBattleType type)
	{
		// The battle type is set before the squad selection opens, so Fight starts a search of
		// that type.
		Heap.currentMultiPlayerBattleType = type;
		SelectionUnits.Show();
		Host.Frame();
		Click("Fight");
		Assert.True(Host.Until(() => PhotonNetwork.room != null));
	}

	/// <summary>The found deathmatch against the opponent, up to the battle's scene.</summary>
	private static PhotonPlayer StartDeathmatch()
	{
		SearchDeathmatch();
		PhotonPlayer opponent = OpponentJoins();
		// Crossroads is the map this room is given; the waiting-screen test shows its description.
		Assert.True(Host.Until(() => Application.loadedLevelName == "crossroads"));
		return opponent;
	}

	/// <summary>The deathmatch against the opponent, started.</summary>
	private static PhotonPlayer InBattle()
	{
		PhotonPlayer opponent = StartDeathmatch();
		// The limit is 20 seconds because the HUD counts down 10 seconds before the battle starts,
		// as the countdown test shows.
		Assert.True(Host.Until(() => GameControl.gameState == _GameState.Started, 20f));
		return opponent;
	}

	/// <summary>The HUD of a network battle of the type with the squad and 6 repair kits, outside any room (so it starts after a second).</summary>
	private static RTMScreen Hud(BattleType type)
	{
		Heap.GameMode = _GameMode.Multi;
		Heap.currentBattleType = type;
		// The single item has an amount of 6. The power-up bar test expects the bar to show only
		// 4, and expects this amount to stay at 6.
		Heap.selectedPowerUps = new List<UserItem> { new UserItem(1001, 1, 5, 6) };
		Heap.CreateResultUsers(2);
		Heap.FillCurrentUserResult(_PlayerSide.SideA);
		// BattleScene is called directly rather than through a level load, so no Photon room is
		// involved.
		BattleScene("crossroads");
		// A little over one second passes, so the battle has started when the HUD is returned.
		Host.Seconds(1.1f);
		return RTMScreen.instance;
	}

	[Fact]
	public void MultiplayerMenuShowsTheDailyCountAndDeathmatchOpensTheSquadSelection()
	{
		// The daily bonus line is checked before any click. After Deathmatch, the constructor's
		// squad and its power of 430 must still be the selection.
		MultiplayerMenu.Show();
		Host.Frame();
		Assert.Contains("\"Adventure: 3 of 5 bonus battles left today\"", Shown());

		Click("Deathmatch");

		Assert.Equal(MultiPlayerBattleType.DeathMatch, Heap.currentMultiPlayerBattleType);
		Assert.True(SelectionUnits.instance != null);
		Assert.Equal(new List<int> { 1, 2 }, Heap.selectedUnits);
		Assert.Contains("\"Old Bessie\"", Shown());
		Assert.Contains("\"430\"", Shown());
	}

	[Fact]
	public void MultiplayerMenuRefusesDebtAndTeamModesWithFewerThanThreeTanks()
	{
		// The steps are ordered. Domination is refused with only two tanks. A money value of -1
		// triggers the debt prompt, whose Yes opens the campaign map. Resetting the money to 0 and
		// adding a third tank then lets Base vs base open the selection.
		MultiplayerMenu.Show();
		Host.Frame();

		Click("Domination");
		Assert.Contains("\"You need at least 3 tanks in the hangar.\"", Shown());
		Assert.True(SelectionUnits.instance == null);

		Query.instance.CurrentUser.money = -1;
		Click("Base vs base");
		Assert.Contains("You are in debt", Shown());
		Click("Yes");
		Assert.True(MainScreen.instance.campaignMap.activeSelf);
		Assert.True(SelectionUnits.instance == null);

		Query.instance.CurrentUser.money = 0;
		Query.instance.Units.Add(Query.instance.UnitConvert(new UserUnit { id = 3, unit = 2, power = 150 }));
		Click("Base vs base");
		Assert.Equal(MultiPlayerBattleType.BaseVSBase, Heap.currentMultiPlayerBattleType);
		Assert.True(SelectionUnits.instance != null);
	}

	[Fact]
	public void MultiplayerMenuTogglesInfoAndHintAndShowsTheObjectiveOnceTheDailyBattlesArePlayed()
	{
		// A synPVP of 5 equals the daily total of 5 in the menu's count, so the objective line
		// replaces the count and the label takes mode2Color.
		Query.instance.CurrentUser.synPVP = 5;
		MultiplayerMenu menu = MultiplayerMenu.Show();
		Host.Frame();
		Assert.Contains("\"Objective: today's bonus battles are played\"", Shown());
		Assert.Equal(menu.mode2Color, menu.multiplayerModeLabel.color);
		Assert.DoesNotContain("last one standing", Shown());

		// Info toggles the mode description: the first click shows it and the second hides it.
		// Clicking the mode label does not show the hint text.
		Click("Info");
		Assert.Contains("last one standing", Shown());
		Click("Info");
		Assert.DoesNotContain("last one standing", Shown());

		Click("multiplayerModeLabel");
		Assert.DoesNotContain("first battles of each day", Shown());
	}

	[Fact]
	public void MatchmakingJoinsTheRoomWithItsPropertiesListsThePlayersAndStartsTheBattleOnceFull()
	{
		// The room's name and its id property both come from the server room. Its power is the
		// squad's 430, and its type is the deathmatch mission. The host's own properties carry its
		// id 1001 and its tank entry.
		SearchDeathmatch();
		int id = NetworkMenu.receivedRoom.id;
		Assert.Equal("Battle#" + id, PhotonNetwork.room.name);
		Assert.Equal(id, PhotonNetwork.room.customProperties["id"]);
		Assert.Equal(430, PhotonNetwork.room.customProperties["power"]);
		Assert.Equal((int)MissionType.PvPDeathmatch, PhotonNetwork.room.customProperties["type"]);
		Hashtable mine = PhotonNetwork.player.customProperties;
		Assert.Equal(1001, mine["#PID"]);
		Assert.True(mine.ContainsKey("#A"));
		Assert.Equal("{\"i\":3,\"h\":500,\"m\":500}", mine["#T1"]);
		Until("\"Waiting for a player...\"");
		Assert.Contains("\"Commander\"", Shown());
		Assert.Contains("\"Hint: ", Shown());
		// The wait timer is shown as minutes and seconds under one minute elapsed, so the seconds
		// can be any value from 00 to 59.
		Assert.Matches("\"0:[0-5][0-9]\"", Shown());
		Assert.Contains("[button buttonCancel] \"Cancel\"", Shown());

		OpponentJoins();
		Until("\"Hunter\"");
		// The Cancel button is disabled as soon as a second player is listed, and the waiting text
		// disappears.
		Assert.Contains("[button buttonCancel] (disabled)", Shown());
		Assert.DoesNotContain("Waiting for a player", Shown());

		Assert.True(Host.Until(() => Application.loadedLevelName == "crossroads"));
		Assert.Equal(_Menu.Battle, Heap.menu);
		Assert.Contains(PhotonCloud.events, e => e.code == (byte)_RoomEvent.LOAD_SCENE);
		// The battle has to count as started on the server as well as locally.
		Assert.True(Host.Until(() => Post("GetRoomState", "{\"r\":" + id + "}").Data.Contains("\"started\":true")));
		Assert.True(Host.Until(() => NetworkMenu.instance.preStartBattle));
		bool timedOut = false;
		NetworkMenu.instance.onTimeout += () => timedOut = true;
		// Waiting five seconds past the maximum wait proves that the timeout no longer fires once
		// the battle is under way.
		Host.Seconds(NetworkMenu.GetMaxAwaitingTime() + 5f);
		Assert.False(timedOut);
	}

	[Fact]
	public void CancelWhileWaitingAloneLeavesBothRoomsAndTheScreen()
	{
		SearchDeathmatch();
		int id = NetworkMenu.receivedRoom.id;
		string cancelled = null;
		// The private callbackExt field is replaced through reflection, so the test can capture
		// the message the cancel reports.
		NetworkAwaiting.instance.GetType().GetField("callbackExt", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(NetworkAwaiting.instance, new Action<string>(m => cancelled = m));

		Click("buttonCancel");

		Assert.True(Host.Until(() => cancelled != null));
		Assert.Null(PhotonNetwork.room);
		Assert.False(NetworkAwaiting.instance.gameObject.activeSelf);
		// After the cancel, the server no longer knows the room and answers with ERRBATTLENOROOM.
		Assert.Equal("ERRBATTLENOROOM", Post("GetRoomState", "{\"r\":" + id + "}").ErrorKey);
	}

	[Fact]
	public void ACancelledSearchStopsPollingForARoom()
	{
		SearchDeathmatch();
		Click("buttonCancel");
		bool polled = false;
		// Each room poll writes "Find others" to the log. Four quiet seconds after the cancel show
		// that polling has stopped.
		Application.LogCallback listen = delegate(string text, string trace, LogType type) { polled |= text == "Find others"; };
		Application.logMessageReceived += listen;
		Host.Seconds(4f);
		Application.logMessageReceived -= listen;
		Assert.False(polled);
	}

	[Fact]
	public void TheWaitingScreenDescribesTheRoomsMapOnceItArrives()
	{
		SearchDeathmatch();
		Assert.Contains("\"Crossroads\"", Shown());
		Assert.Contains("\"Two roads cross in a ruined village.\"", Shown());
		Assert.Contains("\"Destroy every enemy tank.\"", Shown());
	}

	[Fact]
	public void AfterTheDeathmatchWaitTheBattleGoesOnAgainstABot()
	{
		SearchDeathmatch();
		// This advances to one second before the deathmatch wait runs out. It takes the maximum
		// wait, subtracts the time already spent since tmStart, then subtracts one more second.
		// For example, with a 120 s wait and 3 s spent, it advances 116 s, and no bot may exist
		// yet.
		Host.Seconds(NetworkMenu.GetMaxAwaitingTime() - (Time.realtimeSinceStartup - NetworkMenu.tmStart) - 1f);
		Assert.False(Heap.battleWithBot);

		Assert.True(Host.Until(() => Application.loadedLevelName == "crossroads"));
		// Once the wait expires, the battle switches to single-player mode against one bot. The
		// bot's user fills the second result slot.
		Assert.True(Heap.battleWithBot);
		Assert.Equal(_GameMode.Single, Heap.GameMode);
		UserBattleResult bot = Heap.bots.Single();
		Assert.Equal(-2002, bot.user.ID);
		Assert.Equal("Rival", bot.user.Name);
		Assert.Equal("M4 Sherman", Heap.enemyUnits.Single().unit.name);
		Assert.Equal("HE", Heap.enemyUnits.Single().extra_shell_type.name);
		Assert.Equal(5, bot.units.Single().extraShells);
		Assert.NotNull(Heap.enemyUnits.Single().crew);
		Assert.Equal("Rival", Query.instance.usersResult[1].user.Name);
	}

	[Fact]
	public void ARoomErrorIsShownAndClosingItCancelsTheWait()
	{
		MultiplayerMenu.Show();
		Host.Frame();
		Click("Deathmatch");
		// Unit 5 is added locally and selected, and the server rejects it with "not in your
		// hangar". NetworkAwaiting is shown with no units and a callback that records the cancel.
		Query.instance.Units.Add(Query.instance.UnitConvert(new UserUnit { id = 5, unit = 1 }));
		Heap.selectedUnits = new List<int> { 5 };
		string cancelled = null;
		Heap.GameMode = _GameMode.Multi;
		Heap.currentBattleType = BattleType.DeathMatch;
		NetworkAwaiting.Show(new HangarUnit[0], m => cancelled = m);

		Until("\"These tanks are not in your hangar.\"");
		// Closing the error calls the waiting screen's callback.
		Click("OK");
		Assert.True(Host.Until(() => cancelled != null));

		// A duel room request from the same selection shows the same error, but OK only closes it.
		NetworkMenu.instance.StartCoroutine(NetworkMenu.instance.CreateRoomForDuel(id => { }));
		Until("\"These tanks are not in your hangar.\"");
		Click("OK");
		Assert.DoesNotContain("not in your hangar", Shown());
	}

	[Fact]
	public void ADuelRoomIsHiddenAndTheFriendJoinsItPrivately()
	{
		Heap.GameMode = _GameMode.Multi;
		int duel = 0;
		// The coroutine reports the duel's room id through the callback; the test then waits for
		// both that id and the room.
		NetworkMenu.instance.StartCoroutine(NetworkMenu.instance.CreateRoomForDuel(id => duel = id));
		Assert.True(Host.Until(() => duel != 0 && PhotonNetwork.room != null));
		Assert.Equal("Battle#" + duel, PhotonNetwork.room.name);
		// Duel rooms are hidden from matchmaking, and the wait lasts 120 seconds.
		Assert.False(PhotonNetwork.room.visible);
		Assert.Equal(120f, NetworkMenu.GetMaxAwaitingTime());

		PhotonNetwork.LeaveRoom();
		Assert.True(Host.Until(() => PhotonNetwork.insideLobby));
		// receivedRoom is cleared so that the later check proves JoinPrivateRoom fetched the room
		// again by its id.
		NetworkMenu.receivedRoom = null;
		NetworkMenu.instance.JoinPrivateRoom(duel);

		Assert.True(Host.Until(() => PhotonNetwork.room != null));
		Assert.Equal("Battle#" + duel, PhotonNetwork.room.name);
		Assert.Equal(duel, NetworkMenu.receivedRoom.id);
	}

	[Fact]
	public void ReadyToBattlePutsTheTeamInARoomAndJoinsIt()
	{
		Heap.GameMode = _GameMode.Multi;
		Heap.currentBattleType = BattleType.Tournament;
		Heap.CreateResultUsers(4);
		Heap.FillCurrentUserResult(_PlayerSide.SideA);

		// The arguments are the squad power, the mission type and a teammate's id. The room must
		// have four places and list both users on side A.
		NetworkMenu.instance.ReadyToBattle(430, MissionType.PvPBaseVsBase, 2002);

		Assert.True(Host.Until(() => PhotonNetwork.room != null));
		GameRoom room = NetworkMenu.receivedRoom;
		Assert.Equal(4, room.maxPlayers);
		Assert.Equal(new[] { 1001, 2002 }, room.players.Select(p => (int)p.userProfile.id));
		Assert.All(room.players, p => Assert.Equal(_PlayerSide.SideA, p.side));
		Assert.Equal("Battle#" + room.id, PhotonNetwork.room.name);
	}

	[Fact]
	public void BaseVsBaseWaitsInATeamRoomWhoseWaitCanBeCancelled()
	{
		SearchTeam(MultiPlayerBattleType.BaseVSBase);
		int id = NetworkMenu.receivedRoom.id;
		Assert.Equal(4, PhotonNetwork.room.maxPlayers);
		Assert.Equal((int)MissionType.PvPBaseVsBase, PhotonNetwork.room.customProperties["type"]);
		// The opponent's TeamPrepare request is placed in the room the host is already waiting in.
		Assert.Equal(id, JsonHelper.JsonTo<GameRoom>(Post("TeamPrepare", "{\"user\":" + OPPONENT + ",\"t\":2,\"u\":[31,32],\"a\":0}").Data).id);
		Host.Frame();
		Click("buttonCancel");
		Assert.True(Host.Until(() => !NetworkAwaiting.instance.gameObject.activeSelf));
		// After the cancel, the host's name is gone from the server's room state.
		Assert.DoesNotContain("\"Commander\"", Post("GetRoomState", "{\"r\":" + id + "}").Data);
	}

	[Fact]
	public void ATeamSearchThatFindsNobodyClosesItsWaitAfterTheLastRetry()
	{
		SearchTeam(MultiPlayerBattleType.ControlPoints);
		// The private tryRNDGameCount is set to 4 through reflection, so expiry of the wait is
		// expected to end the search rather than start another one.
		typeof(NetworkMenu).GetField("tryRNDGameCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(NetworkMenu.instance, 4);

		Host.Seconds(NetworkMenu.GetMaxAwaitingTime());
		Assert.True(Host.Until(() => !NetworkAwaiting.instance.gameObject.activeSelf));
		// The game mode goes back to none once the search is given up.
		Assert.Equal(_GameMode.none, Heap.GameMode);
	}

	[Fact]
	public void APlayerWhoDropsOutIsDrivenByTheMasterUntilBack()
	{
		PhotonPlayer opponent = InBattle();
		Tank enemy = RTMModel.enemyTanks.Single();
		Assert.Equal("Tiger", enemy.unit.unit.name);

		// When the opponent leaves, the host marks them disconnected and takes over their tank as
		// a running bot. The battle does not end.
		PhotonCloud.LeaveRemotePlayer(opponent);
		Assert.True(Host.Until(() => Query.instance.GetUserResultByID(OPPONENT).gameStatus.Disconnected));
		Assert.True(enemy.vehicle.multiplayerBot && enemy.tower.isMine && enemy.tower.running);
		Assert.Equal(GameEndStatus.None, RTMModel.gameEndStatus);

		// The opponent rejoins with their old properties. The host then pauses, counts one
		// reconnect, hands the tank back, and blocks the UI until the pause ends.
		PhotonCloud.JoinRemotePlayer(PhotonNetwork.room.name, "Hunter", opponent.customProperties);
		Assert.True(Host.Until(() => NetworkMenu.pauseOnPlayerConnect));
		UserBattleResult user = Query.instance.GetUserResultByID(OPPONENT);
		Assert.False(user.gameStatus.Disconnected);
		Assert.Equal(1, user.statistics.ConnectAgainCount);
		Assert.False(enemy.vehicle.multiplayerBot || enemy.tower.isMine);
		Assert.Contains("\"player connecting...\"", Shown());
		Assert.True(RTMScreen.instance.blockUI.gameObject.activeSelf);
		Assert.True(Host.Until(() => !RTMScreen.instance.blockUI.gameObject.activeSelf));
	}

	[Fact]
	public void TheNewMasterTakesOverTheBots()
	{
		// In this test the opponent creates the room, so the opponent is the Photon master client.
		// The room holds 3 players and carries the server room id as a property.
		GameRoom room = JsonHelper.JsonTo<GameRoom>(Post("GetRoom", "{\"user\":" + OPPONENT + ",\"t\":1,\"u\":[31],\"d\":1000}").Data);
		PhotonPlayer opponent = PhotonCloud.JoinRemotePlayer("Battle#" + room.id, "Hunter", new Hashtable { { "#PID", OPPONENT } },
			new RoomOptions { maxPlayers = 3, customRoomProperties = new Hashtable { { "id", room.id } } });
		Heap.GameMode = _GameMode.Multi;
		NetworkMenu.instance.JoinPrivateRoom(room.id);
		Assert.True(Host.Until(() => PhotonNetwork.room != null));
		// The AI object must exist before the bots are spawned, because the test later checks that
		// AI.instance is running them.
		new GameObject("AI").AddComponent<AI>();
		Heap.battleWithBot = true;
		Heap.menu = _Menu.Battle;
		Heap.enemyUnits = new List<HangarUnit> { Query.instance.Units[0] };
		BuildManager.SpawnNetBotUnits();
		Tank bot = RTMModel.enemyTanks.Single();
		// While the opponent is master, the bot's tower is not controlled by this client.
		Assert.False(bot.tower.isMine);

		PhotonCloud.LeaveRemotePlayer(opponent);

		// When the master leaves, this client becomes master and takes the bot. The bot then runs
		// in seek mode, with the AI able to move both sides.
		Assert.True(Host.Until(() => PhotonNetwork.isMasterClient && bot.tower.isMine));
		Assert.True(bot.tower.running);
		Assert.Equal(AI.AIBehavior.Seek, bot.vehicle.mem.mode);
		Assert.True(AI.instance.aiRunning && AI.instance.botRunning && AI.allyAndEnemyCanMove);
	}

	[Fact]
	public void ADisconnectInBattleAsksToReconnectAndRejoinsTheSavedRoom()
	{
		InBattle();
		string name = PhotonNetwork.room.name;

		// A dropped connection clears this player's tanks, returns the game to idle and asks to
		// reconnect.
		PhotonCloud.Drop();
		Until("\"Error connect, Try reconnect?\"");
		Assert.Empty(RTMModel.myTanks);
		Assert.Equal(_GameState.Idle, GameControl.gameState);
		Click("Yes");

		// Reconnecting rejoins the saved room by its name and starts the battle again. It sets
		// reconnectedPlay and clears tryReconnectInBattle.
		Assert.True(Host.Until(() => PhotonNetwork.room != null && GameControl.gameState == _GameState.Started));
		Assert.Equal(name, PhotonNetwork.room.name);
		Assert.True(Heap.reconnectedPlay);
		Assert.False(NetworkMenu.tryReconnectInBattle);

		// The second half starts from the main scene while disconnected. ReconnectToBattleIfNeeded
		// reports true and reloads the battle map in the same room.
		Heap.menu = _Menu.Main;
		PhotonNetwork.Disconnect();
		Host.Frame();
		Application.loadedLevelName = "MainScene";
		Assert.True(NetworkMenu.instance.ReconnectToBattleIfNeeded());
		Assert.True(Host.Until(() => Application.loadedLevelName == "crossroads" && PhotonNetwork.room.name == name));
	}

	[Fact]
	public void ADisconnectWhileTheResultsAreExchangedLosesTheBattle()
	{
		InBattle();
		// The drop happens while results are being exchanged, so the battle is counted as lost
		// instead of offering a reconnect.
		Query.instance.waitForExchangeResults = true;

		PhotonCloud.Drop();

		Until("\"No connection to the server.\"");
		Assert.Equal(GameEndStatus.Lose, RTMModel.gameEndStatus);
		Assert.Contains("\"Defeat\"", Shown());
	}

	[Fact]
	public void TheEndSendsTheResultToThePlayersTakesTheirsAndOkLeavesTheRoom()
	{
		PhotonPlayer opponent = InBattle();
		// Destroying the only enemy tank and checking the end gives a win. The host sends its
		// result exactly once.
		RTMModel.enemyTanks.Single().tower.HP = 0;
		Query.instance.CheckEndGame();

		Assert.Equal(GameEndStatus.Win, RTMModel.gameEndStatus);
		Func<int> sent = () => PhotonCloud.events.Count(e => e.code == (byte)_RoomEvent.RESULT_GET && e.senderId == PhotonNetwork.player.ID);
		Assert.Equal(1, sent());
		Assert.False(Query.instance.AllUnitsExchangedResults());
		// The opponent's result arrives as a RESULT_GET event. Once all results are in, the
		// opponent's end status is recorded as a loss.
		PhotonCloud.RaiseEvent(opponent, (byte)_RoomEvent.RESULT_GET, "{\"users\":[{\"i\":2003,\"s\":1,\"b\":0,\"f\":1,\"e\":2,\"u\":[]}]}", new RaiseEventOptions());
		Assert.True(Host.Until(() => Query.instance.allResultsSended));
		Assert.Equal(GameEndStatus.Lose, Query.instance.GetUserResultByID(OPPONENT).gameStatus.EndStatus);
		// A REQUEST_RESULT event from the opponent makes the host send its result a second time.
		PhotonCloud.RaiseEvent(opponent, (byte)_RoomEvent.REQUEST_RESULT, null, new RaiseEventOptions());
		Assert.True(Host.Until(() => sent() == 2));

		Until("Reward:");
		// OK on the reward screen leaves the Photon room and returns to the main scene.
		Click("OK");
		Assert.True(Host.Until(() => Application.loadedLevelName == "MainScene"));
		Assert.Null(PhotonNetwork.room);
	}

	[Fact]
	public void TheHudCountsDownFightsAndWhenTheTimeIsUpEndsTheBattleAndSendsTheResult()
	{
		StartDeathmatch();
		Until("\"The battle starts in 10\"");
		Assert.Contains("Hunter, level 6", Shown());

		Assert.True(Host.Until(() => GameControl.gameState == _GameState.Started, 20f));
		Host.Frame();
		Assert.Contains("\"Fight!\"", Shown());
		// The clock reads 4:00 or 3:59, depending on whether a second has passed by the time of
		// this frame.
		Assert.Matches("\"0(4:00|3:59)\"", Shown());
		Assert.Contains("\"Old Bessie\"".Replace("Old Bessie", "Tiger"), Shown());
		Assert.DoesNotContain("The battle starts", Shown());

		// 230 seconds is short of the four-minute clock, so the battle has not ended yet. The
		// following wait of up to 20 seconds covers the rest of the clock.
		Host.Seconds(230f);
		Assert.Equal(GameEndStatus.None, RTMModel.gameEndStatus);
		Assert.True(Host.Until(() => RTMModel.gameEndStatus != GameEndStatus.None, 20f));
		// When time runs out, the host wins. The reward of 420 is added to the user's money and
		// shown on the result screen.
		Assert.Equal(GameEndStatus.Win, RTMModel.gameEndStatus);
		Assert.True(Host.Until(() => Query.instance.battleReward >= 0));
		Assert.Equal(420, Query.instance.battleReward);
		Assert.Equal(25420, Query.instance.CurrentUser.money);
		Assert.Equal(3, Query.instance.CurrentUser.synPVP);
		Assert.Contains("\"Victory\"", Shown());
		Assert.Contains("\"Reward: 420\"", Shown());
	}

	[Fact]
	public void TheHudButtonsActOnTheSelectedTanks()
	{
		RTMScreen hud = Hud(BattleType.DeathMatch);
		Assert.Equal(2, RTMModel.myTanks.Count);

		// All selects both tanks. Shell, hold and formation buttons then act on every selected
		// tank, and the wedge formation places the second tank 5 units to the right of the first.
		Click("All");
		Assert.Equal(RTMModel.myTanks, RTMModel.SelectedTanks);
		Assert.True(hud.btnSelectAllState.selected);
		Click("HE");
		Assert.Equal(1, RTMModel.myTanks[0].tower.currentShell);
		Click("Hold");
		Assert.All(RTMModel.myTanks, t => Assert.True(t.tower.holding));
		Click("Wedge");
		Assert.True(hud.btnFormation2State.selected);
		Assert.Equal(5f, RTMModel.myTanks[1].tower.transform.position.x - RTMModel.myTanks[0].tower.transform.position.x);

		// Clicking one tank's icon selects only that tank and clears the All button. The AP button
		// then changes only that tank's shell.
		Click("tank001");
		Assert.Equal(new[] { RTMModel.myTanks[1] }, RTMModel.SelectedTanks);
		Assert.False(hud.btnSelectAllState.selected);
		Click("AP");
		Assert.Equal(0, RTMModel.myTanks[1].tower.currentShell);
		Assert.Equal(1, RTMModel.myTanks[0].tower.currentShell);
	}

	[Fact]
	public void TheHudKeepsTheNewestThreeMessagesAndCountsPointsAndBases()
	{
		RTMScreen hud = Hud(BattleType.Tournament);
		Assert.True(hud.controlPointsPanel.activeSelf);
		Assert.Equal("base_mode_01", hud.pointsFlag.spriteName);
		ControlPoint point = new GameObject("point").AddComponent<ControlPoint>();
		RTMModel.controlPoints.Add(point);

		// Only the newest three messages are kept: the capture line and the two added after it.
		// The captured counts and the first of the three icons reflect one point taken by side A.
		hud.StartCapture(point);
		point.side = _PlayerSide.SideA;
		hud.ControlPointCaptured(point);
		hud.AddMessage("three");
		hud.AddMessage("four");
		Assert.Equal("You have taken point 1.\nthree\nfour", hud.messagesLabel.text);
		Assert.Equal("1", hud.myCapturedLabel.text);
		Assert.Equal("0", hud.enemyCapturedLabel.text);
		Assert.Equal(new[] { true, false, false }, hud.gridMyCaptured.transform.Cast<Transform>().Select(t => t.gameObject.activeSelf));

		UnitTower enemyBase = new GameObject("base").AddComponent<UnitTower>();
		enemyBase.side = _PlayerSide.SideB;
		RTMModel.militaryBases.Add(enemyBase);
		// With one enemy base on the map, the base-versus-base update gives this side one point
		// and the enemy none.
		hud.Base2BasePointsUpdate();
		Assert.Equal("1", hud.myPointsLabel.text);
		Assert.Equal("0", hud.enemyPointsLabel.text);
	}

	[Fact]
	public void ThePowerUpBarCapsTheCountAtFourAndUsesThemUp()
	{
		Hud(BattleType.DeathMatch);
		// The kits are stacked as 6, but the bar shows at most 4.
		Assert.Contains("\"Repair kit\" \"4\"".Replace("\" \"", "\"\n\""), Shown());

		for (int i = 0; i < 4; i++)
		{
			Click("button");
		}

		// Four uses empty the bar and disable its button, while the selected item still holds 6,
		// so the bar counts separately.
		RTMPowerUpRenderer bar = RTMModel.powerUps.Single();
		Assert.Equal(0, bar.item.amount);
		Assert.False(bar.button.isEnabled);
		Assert.Equal(6, Heap.selectedPowerUps[0].amount);
	}

	[Fact]
	public void AnAbilityIconFadesOverTheUnitAndIsRemovedAtItsEnd()
	{
		UnitTower unit = new GameObject("unit").AddComponent<UnitTower>();
		unit.HP = 100;
		ActiveAbilityEffect effect = UnityEngine.Object.Instantiate(Resources.Load("Effects/ActiveAbilityEffect") as GameObject).GetComponent<ActiveAbilityEffect>();

		// The icon lasts 2 seconds with no blinking. Halfway through, its alpha has faded to about
		// one half.
		effect.Show(unit, "camouflage", 2f, 0f);
		Host.Seconds(1f);
		float alpha = effect.mr.material.GetColor("_Color").a;
		Assert.InRange(alpha, 0.4f, 0.6f);
		Assert.NotNull(effect.mr.material.GetTexture("_MainTex"));

		Host.Seconds(1.1f);
		// Unity's overloaded equality reports a destroyed object as null, so this checks that the
		// effect removed itself when it ended.
		Assert.True(effect == null);
	}

	[Fact]
	public void ABlinkingIconBlinksItsLastSecondsAndEndsWithTheUnit()
	{
		UnitTower unit = new GameObject("unit").AddComponent<UnitTower>();
		unit.HP = 100;
		ActiveAbilityEffect effect = UnityEngine.Object.Instantiate(Resources.Load("Effects/ActiveAbilityEffect") as GameObject).GetComponent<ActiveAbilityEffect>();
		// The icon lasts 10 seconds and blinks for its last 2. Sampling every 0.4 seconds from 8.1
		// seconds on shows alpha switching between 1 and 0.
		effect.Show(unit, "shield", 10f, 2f);
		Host.Seconds(8.1f);
		List<float> alphas = new List<float>();
		for (int i = 0; i < 4; i++)
		{
			Host.Seconds(0.4f);
			alphas.Add(effect.mr.material.GetColor("_Color").a);
		}
		Assert.Equal(new[] { 1f, 0f, 1f, 0f }, alphas);

		ActiveAbilityEffect second = UnityEngine.Object.Instantiate(Resources.Load("Effects/ActiveAbilityEffect") as GameObject).GetComponent<ActiveAbilityEffect>();
		second.Show(unit, "shield", 10f, 2f);
		// A unit at 0 HP ends its effect within two frames, before the effect's time runs out.
		unit.HP = 0;
		Host.Frames(2);
		Assert.True(second == null);
	}

	/// <summary>
	/// Builds a trigger zone with its event, the side whose contact fires it, and a timer in
	/// seconds.
	/// </summary>
	private static TriggerZone Zone(TriggerClass.EventType type, TriggerClass.Side side, int time = 0)
	{
		TriggerZone zone = new GameObject("zone").AddComponent<TriggerZone>();
		zone.eventType = type;
		zone.onContact = side;
		zone.time = time;
		return zone;
	}

	/// <summary>
	/// Builds a bare unit on the given side, for contacts with trigger zones.
	/// </summary>
	private static UnitTower Unit(_PlayerSide side)
	{
		UnitTower unit = new GameObject("unit").AddComponent<UnitTower>();
		unit.side = side;
		return unit;
	}

	[Fact]
	public void ATriggerZoneWinsTheMissionAfterItsTimerOnce()
	{
		ITriggerZone zone = Zone(TriggerClass.EventType.MissionWin, TriggerClass.Side.Player, 2);
		zone.ShowTimer = true;

		// The zone first publishes its 2-second timer. The mission is won only after the 2 seconds
		// have fully passed.
		zone.Execute(Unit(_PlayerSide.SideA));
		Assert.Equal(2, EventExecutor.timer);
		Host.Seconds(1f);
		Assert.Equal(GameEndStatus.None, RTMModel.gameEndStatus);
		Host.Seconds(1.1f);
		Assert.Equal(GameEndStatus.Win, RTMModel.gameEndStatus);

		RTMModel.gameEndStatus = GameEndStatus.None;
		// After firing once, the zone does nothing on a second contact, even with the end status
		// reset.
		zone.Execute(Unit(_PlayerSide.SideA));
		Assert.Equal(GameEndStatus.None, RTMModel.gameEndStatus);
	}

	[Fact]
	public void ATriggerZoneActsForItsSideAndLoopsWhenAsked()
	{
		TriggerZone spawn = Zone(TriggerClass.EventType.SpawnEvent, TriggerClass.Side.Enemy);
		TriggerObject to = new GameObject("spawn").AddComponent<TriggerObject>();
		to.unit = Unit(_PlayerSide.SideB);
		to.unit.prefabName = "Tiger";
		to.side = _PlayerSide.SideB;
		spawn.spawnUnits = new[] { to };
		EventExecutor.spawned.Clear();

		// A zone for the enemy side ignores a side A unit. A side B unit spawns the zone's tank,
		// and the spawn entry records the tank's prefab name and its side.
		spawn.Execute(Unit(_PlayerSide.SideA));
		Assert.Empty(EventExecutor.spawned);
		spawn.Execute(Unit(_PlayerSide.SideB));
		Assert.Equal("Tiger", EventExecutor.spawned.Single()["tankToSpawn"]);
		Assert.Equal(_PlayerSide.SideB, EventExecutor.spawned.Single()["side"]);

		TriggerScenario scenario = new GameObject("scenario").AddComponent<TriggerScenario>();
		TriggerZone task = Zone(TriggerClass.EventType.ScenarioExecute, TriggerClass.Side.Ally);
		task.taskID = 7;
		task.loop = true;
		// Because loop is set, the scenario zone runs task 7 on each call: once on contact and
		// once through the parameterless interface call.
		task.Execute(Unit(_PlayerSide.SideA));
		((ITriggerZone)task).Execute();
		Assert.Equal(new List<int> { 7, 7 }, scenario.executed);
	}
}

