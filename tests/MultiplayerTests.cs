using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using GameServer;
using Tanks;
using UnityEngine;
using Xunit;

// The lobby, the waiting screen and the battle HUD against the server stand-in (other players' requests
// are posted as their devices would) and the Photon stand-in (other players join its rooms).
[Collection("Host")]
public class MultiplayerTests : IDisposable
{
	private const int OPPONENT = 2003;

	private readonly Server server = new Server();

	public MultiplayerTests()
	{
		server.Start(0);
		NetworkHelper.serverUrl = server.url;
		Query.instance = new Query();
		PhotonCloud.Reset();
		Heap.GameMode = _GameMode.none;
		Heap.menu = _Menu.Main;
		Heap.currentBattleType = BattleType.None;
		Heap.battleWithBot = Heap.reconnectedPlay = Heap.awaitingPlayers = false;
		Heap.bots.Clear();
		Heap.selectedUnits = new List<int> { 1, 2 };
		Heap.selectedPowerUps = new List<UserItem>();
		Heap.selectedSquadTotalPower = 430;
		Heap.playerCount = 2;
		NetworkMenu.receivedRoom = null;
		NetworkMenu.pauseOnPlayerConnect = false;
		RTMModel.Clean();
		GameControl.gameState = _GameState.Idle;
		Application.loadedLevelName = string.Empty;
		Application.levelLoaded += BattleScene;
		new GameObject("UI Root").AddComponent<UIRoot>();
		UIMenu.Create<UIRoot, TopMenu>("GUI/TopMenu");
		UIMenu.Create<UIRoot, MainScreen>("GUI/MainScreen");
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("NetworkMenu", typeof(PhotonView), typeof(NetworkMenu), typeof(NetworkInterface)));
		bool loaded = false;
		Query.instance.Load(() => loaded = true);
		Assert.True(Host.Until(() => loaded));
	}

	public void Dispose()
	{
		Application.levelLoaded -= BattleScene;
		server.Stop();
		Host.Reset();
		PhotonCloud.Reset();
	}

	/// <summary>The host's part of loading a map: the battle scene's UI root with the HUD.</summary>
	private static void BattleScene(string map)
	{
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		NGUITools.AddChild(root, Resources.Load("GUI/battle/RTMScreen") as GameObject);
	}

	private static string Shown()
	{
		return UIPrinter.Print();
	}

	private static void Click(string button)
	{
		Host.Click(UIPrinter.FindButton(button));
		Host.Frame();
	}

	/// <summary>A request of another player's device to the server.</summary>
	private static RequestResult Post(string method, string json)
	{
		RequestResult result = null;
		NetworkHelper.SendReceiveData<RequestResult>(method, json, (r, data) => result = r, r => result = r, null);
		Assert.True(Host.Until(() => result != null));
		return result;
	}

	/// <summary>The opponent's device: their squad's room from the server, then the Photon room with their properties.</summary>
	private static PhotonPlayer OpponentJoins()
	{
		GameRoom room = JsonHelper.JsonTo<GameRoom>(Post("GetRoom", "{\"user\":" + OPPONENT + ",\"t\":1,\"u\":[31,32],\"d\":100}").Data);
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
		Assert.True(Host.Until(() => PhotonNetwork.room != null));
		Host.Frame();
	}

	/// <summary>The found deathmatch against the opponent, up to the battle's scene.</summary>
	private static PhotonPlayer StartDeathmatch()
	{
		SearchDeathmatch();
		PhotonPlayer opponent = OpponentJoins();
		Assert.True(Host.Until(() => Application.loadedLevelName == "crossroads"));
		return opponent;
	}

	[Fact]
	public void MultiplayerMenuShowsTheDailyCountAndDeathmatchOpensTheSquadSelection()
	{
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
		Query.instance.CurrentUser.synPVP = 5;
		MultiplayerMenu menu = MultiplayerMenu.Show();
		Host.Frame();
		Assert.Contains("\"Objective: today's bonus battles are played\"", Shown());
		Assert.Equal(menu.mode2Color, menu.multiplayerModeLabel.color);
		Assert.DoesNotContain("last one standing", Shown());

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
		SearchDeathmatch();
		int id = NetworkMenu.receivedRoom.id;
		Assert.Equal("Battle#" + id, PhotonNetwork.room.name);
		Assert.Equal(id, PhotonNetwork.room.customProperties["id"]);
		Assert.Equal(430, PhotonNetwork.room.customProperties["power"]);
		Assert.Equal((int)MissionType.PvPDeathmatch, PhotonNetwork.room.customProperties["type"]);
		Hashtable mine = PhotonNetwork.player.customProperties;
		Assert.Equal(1001, mine["#PID"]);
		Assert.True(mine.ContainsKey("#A"));
		Assert.Equal("{\"i\":3,\"h\":700,\"m\":700}", mine["#T1"]);
		Assert.True(Host.Until(() => Shown().Contains("\"Waiting for a player...\"")));
		Assert.Contains("\"Commander\"", Shown());
		Assert.Contains("[button buttonCancel] \"Cancel\"", Shown());

		OpponentJoins();
		Assert.True(Host.Until(() => Shown().Contains("\"Hunter\"")));
		Assert.Contains("[button buttonCancel] (disabled)", Shown());
		Assert.DoesNotContain("Waiting for a player", Shown());

		Assert.True(Host.Until(() => Application.loadedLevelName == "crossroads"));
		Assert.Equal(_Menu.Battle, Heap.menu);
		Assert.Contains(PhotonCloud.events, e => e.code == (byte)_RoomEvent.LOAD_SCENE);
		Assert.True(Host.Until(() => !JsonHelper.JsonTo<GameRoom>(Post("GetRoomState", "{\"r\":" + id + "}").Data).open));
	}

	[Fact]
	public void CancelWhileWaitingAloneLeavesBothRoomsAndTheScreen()
	{
		SearchDeathmatch();
		int id = NetworkMenu.receivedRoom.id;
		string cancelled = null;
		NetworkAwaiting.instance.GetType().GetField("callbackExt", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(NetworkAwaiting.instance, new Action<string>(m => cancelled = m));

		Click("buttonCancel");

		Assert.True(Host.Until(() => cancelled != null));
		Assert.Null(PhotonNetwork.room);
		Assert.False(NetworkAwaiting.instance.gameObject.activeSelf);
		Assert.Equal("ERRBATTLENOROOM", Post("GetRoomState", "{\"r\":" + id + "}").ErrorKey);
	}

	[Fact]
	public void AfterTheDeathmatchWaitTheBattleGoesOnAgainstABot()
	{
		SearchDeathmatch();
		Host.Seconds(NetworkMenu.GetMaxAwaitingTime() - 5f);
		Assert.False(Heap.battleWithBot);

		Assert.True(Host.Until(() => Application.loadedLevelName == "crossroads"));
		Assert.True(Heap.battleWithBot);
		Assert.Equal(_GameMode.Single, Heap.GameMode);
		UserBattleResult bot = Heap.bots.Single();
		Assert.Equal(-2002, bot.user.ID);
		Assert.Equal("Rival", bot.user.Name);
		Assert.Equal("M4 Sherman", Heap.enemyUnits.Single().unit.name);
		Assert.NotNull(Heap.enemyUnits.Single().crew);
		Assert.Equal("Rival", Query.instance.usersResult[1].user.Name);
	}

	[Fact]
	public void ARoomErrorIsShownAndClosingItCancelsTheWait()
	{
		MultiplayerMenu.Show();
		Host.Frame();
		Click("Deathmatch");
		Query.instance.Units.Add(Query.instance.UnitConvert(new UserUnit { id = 5, unit = 1 }));
		Heap.selectedUnits = new List<int> { 5 };
		string cancelled = null;
		Heap.GameMode = _GameMode.Multi;
		Heap.currentBattleType = BattleType.DeathMatch;
		NetworkAwaiting.Show(new HangarUnit[0], m => cancelled = m);

		Assert.True(Host.Until(() => Shown().Contains("\"These tanks are not in your hangar.\"")));
		Click("OK");
		Assert.True(Host.Until(() => cancelled != null));
	}

	[Fact]
	public void ADuelRoomIsHiddenAndTheFriendJoinsItPrivately()
	{
		Heap.GameMode = _GameMode.Multi;
		int duel = 0;
		NetworkMenu.instance.StartCoroutine(NetworkMenu.instance.CreateRoomForDuel(id => duel = id));
		Assert.True(Host.Until(() => duel != 0 && PhotonNetwork.room != null));
		Assert.Equal("Battle#" + duel, PhotonNetwork.room.name);
		Assert.False(PhotonNetwork.room.visible);
		Assert.Equal(120f, NetworkMenu.GetMaxAwaitingTime());

		PhotonNetwork.LeaveRoom();
		Assert.True(Host.Until(() => PhotonNetwork.insideLobby));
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

		NetworkMenu.instance.ReadyToBattle(430, MissionType.PvPBaseVsBase, 2002);

		Assert.True(Host.Until(() => PhotonNetwork.room != null));
		GameRoom room = NetworkMenu.receivedRoom;
		Assert.Equal(4, room.maxPlayers);
		Assert.Equal(new[] { 1001, 2002 }, room.players.Select(p => (int)p.userProfile.id));
		Assert.All(room.players, p => Assert.Equal(_PlayerSide.SideA, p.side));
		Assert.Equal("Battle#" + room.id, PhotonNetwork.room.name);
	}
}
