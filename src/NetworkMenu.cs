/*
 * Runs PvP matchmaking and the Photon room for a battle, and handles reconnecting and bot fill-in
 * during it. InitPhotonRoom connects, waits for the lobby and asks the game server for a room. The
 * server's answer (OnRNDGameReceive or OnGameReceive) sets receivedRoom. The MatchMaking,
 * GetRoomState and PreparePhotonRoom coroutines poll until it is set, enter the Photon room named
 * "Battle#" plus the server id, wait for it to fill, then ask the server to start the battle.
 * Static fields such as receivedRoom, roomID, tmStart and disconnectedFromPhoton are shared by
 * these coroutines and the Photon callbacks. Resetting tmStart restarts the current wait window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Tanks;
using System;
using System.Linq;
using System.Text;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Photon reaches this object's On... methods as callbacks by name, so their names and parameters
/// must stay as they are.
/// </summary>
public class NetworkMenu : Photon.MonoBehaviour
{
	#region NESTED

	/// <summary>
	/// Normal only destroys this client's objects and leaves the room. ForceExit also applies
	/// technical-defeat results when normalSend is true.
	/// </summary>
	public enum _DestroyPhotonObjects { Normal, ForceExit }

	#endregion

	#region PUBLIC
	/// <summary>
	/// Wait limits in seconds, compared against Time.realtimeSinceStartup minus tmStart.
	/// GetMaxAwaitingTime falls back to the None entry for any type not listed.
	/// </summary>
	public static readonly Dictionary<BattleType, float> maxAwaitingTime = new Dictionary<BattleType, float> {
		{ BattleType.Duel, 120 }, //PvPDeathmatch
		{ BattleType.Tournament, 60 }, //PvPBaseVSBase mode
		{ BattleType.DeathMatch, 60 }, //PvPDeathmatch
		{ BattleType.None, 25 },
	};

	/// <summary>
	/// Every PREFS_ key is stored with the current user's id appended, so each account keeps its
	/// own values. ReconnectToBattleIfNeeded treats a saved disconnect time above zero as a battle
	/// still to rejoin.
	/// </summary>
	public const string PREFS_DISCONNECT_TIME = "multi_battle_disconnect_time";
	/// <summary>
	/// Written in OnRNDGameReceive as "Battle#" plus the room id; Reconnect reads it to pick the
	/// room to join.
	/// </summary>
	public const string PREFS_LAST_ROOM = "multi_last_room_name";
	public const string PREFS_LAST_ROOM_ID = "multi_last_room_id";
	/// <summary>
	/// Read back in ReconnectToBattleIfNeeded; a battle is resumed only when it holds
	/// _GameMode.Multi.
	/// </summary>
	public const string PREFS_GAME_MODE = "multi_game_mode";
	public const string PREFS_GAME_MULTIPLAYER_TYPE = "multi_game_type";
	public const string PREFS_PLAYER_COUNT = "multi_player_count";
	public const string PREFS_PLAYER_SIDE = "multi_player_side";
	public const string PREFS_PLAYER_PHOTON_ID = "multi_player_photon_id";
	/// <summary>
	/// Reset to 0 in PrepareNetworkGame at the start of every search.
	/// </summary>
	public const string PREFS_SPAWNED_SELF_UNITS = "multi_player_spawned_units";
	public const string PREFS_SELECTED_UNITS = "multi_player_selected_units";
	public const string PREFS_SCENE_NAME = "multi_scene_name";

	/// <summary>
	/// When true, a DeathMatch wait that runs out switches to a battle against a bot
	/// (CheckAndRetryRNDGame); otherwise the search is retried.
	/// </summary>
	public static bool NEW_BOT_MODE = true;

	/// <summary>
	/// Server room id remembered by OnRNDGameReceive while not in a Photon room; 0 means none. If a
	/// different room arrives later, CreateOrJoinRoom leaves the old one and asks the server to
	/// kill it.
	/// </summary>
	public static int oldRoomId = 0;

	/// <summary>
	/// Server battle id. It is set from server replies and from the Photon room property "id", and
	/// is used for state polling, start and leave requests.
	/// </summary>
	public static int roomID;
	/// <summary>
	/// Power tolerance for room-state requests, set to 15% of the squad power. For example, a power
	/// of 1000 gives 150.
	/// </summary>
	public static int deltaPower;
	/// <summary>
	/// Set at the end of OnDisconnectedFromPhoton. The lobby wait loops stop early on it, and it
	/// keeps the battle branch of that handler from running twice. ConnectToPhoton, CheckPhoton and
	/// Reconnect clear it.
	/// </summary>
	public static bool disconnectedFromPhoton;
	public static bool startExchangeResults;
	public static bool iConnectAfterEndGame;
	public static bool receiveSelfResultAfterEndGame;
	/// <summary>
	/// Null until the server answers, and set back to null at each new search. MatchMaking,
	/// GetRoomState and CreateRoomForDuel poll once a second until it is set.
	/// </summary>
	public static Tanks.GameRoom receivedRoom;

	/// <summary>
	/// Set by Reconnect so OnJoinedRoom knows the join resumes a battle; cleared there and on
	/// disconnect.
	/// </summary>
	public static bool tryReconnectInBattle = false;
	/// <summary>
	/// Set when the reconnect comes from login (ReconnectToBattleIfNeeded). In that case joining
	/// reloads the map scene, and a failure returns to the main screen instead of the login menu.
	/// </summary>
	public static bool onLoginReconnect = false;
	/// <summary>
	/// While true, WaitForRemotePlayerReceiveBattleInfo keeps the UI blocked, for at most 4 seconds
	/// of Photon time.
	/// </summary>
	public static bool pauseOnPlayerConnect = false;
	/// <summary>
	/// Ends a duel wait in MatchMaking, which then raises onTimeout. It is reset after the loop.
	/// </summary>
	public static bool cancelSearch = false;
	/// <summary>
	/// Ids of players who rejoined after the battle ended, with no duplicates.
	/// </summary>
	public static List<int> playersConnectedAfterEndGame = new List<int>();
	public static bool UseTankSpawner = false;

	[HideInInspector]
	public string roomName = "myRoom";
	public bool gameEndSent;

	/// <summary>
	/// Holds the last single-entry table passed to PhotonNetwork.SetPlayerCustomProperties.
	/// </summary>
	Hashtable prop = new Hashtable();
	/// <summary>
	/// Set in Awake. The static members reach the scene object through it, so they need Awake to
	/// have run.
	/// </summary>
	public static NetworkMenu instance;

	/// <summary>
	/// Retry counter for TryRNDGameAgain. The search gives up once it passes 4, and it is reset
	/// only in PrepareNetworkGame.
	/// </summary>
	private int tryRNDGameCount;
	/// <summary>
	/// Retry counter for TryCreateOrJoinRoomAgain. Past 5 it polls the server room state instead
	/// and starts over at 0; CreateOrFindGame also zeroes it.
	/// </summary>
	private int tryCreateOrJoinRoomCount;

	/// <summary>
	/// Set by InitPhotonRoom. It is called on non-network room errors and on the "change squad"
	/// choice. When set, it also makes TryRNDGameAgain end through OnDisconnectedFromPhoton once
	/// retries run out.
	/// </summary>
	public System.Action callbackExt;
	#endregion

	#region ACTION
	public event System.Action onRoomChanged;
	public event System.Action onTimeout;
	#endregion

	#region PROPERTIES
	/// <summary>
	/// Time.time when the master saw a full room; the battle start request waits 2 s after it.
	/// ReconnectToBattleIfNeeded reuses it to hold the saved disconnect time.
	/// </summary>
	public float startBattleTime;

    /// <summary>
    /// Start of the current wait, in realtimeSinceStartup seconds. Most steps reset it, so each
    /// stage gets the full GetMaxAwaitingTime window again.
    /// </summary>
    public static float tmStart;
	/// <summary>
	/// True from the moment a full room is seen until the start request is sent. It blocks the
	/// cancel button and the retry in CheckAndRetryRNDGame.
	/// </summary>
	public bool preStartBattle;
	#endregion

	#region MONO
	void Awake()
	{
		instance = this;
		// A fixed view id gives this object's PhotonView the same id on every client, so RPCs and
		// events sent through it reach the matching object everywhere.
		photonView.viewID = 500;
	}

	#region COROUTINES
	/// <summary>
	/// Handles are kept so each coroutine can be stopped. Starting a new one overwrites the handle
	/// without stopping the old coroutine.
	/// </summary>
	private Coroutine getRoomState;
	private Coroutine enterRoom;
	private Coroutine matchMaking;
	private Coroutine photonPrepare;
	private Coroutine waitForlobby;
	#endregion

	/// <summary>
	/// Stops every search coroutine and leaves any Photon room. GetRoomState uses it when the
	/// server reports the room gone, before RestartSearch waits for the lobby again.
	/// </summary>
	public void StopCoroutines()
	{
		Debug.Log("StopCoroutines");
		if (waitForlobby != null) StopCoroutine(waitForlobby);
		if (getRoomState != null) StopCoroutine(getRoomState);
		if (matchMaking != null) StopCoroutine(matchMaking);
		if (photonPrepare != null) StopCoroutine(photonPrepare);
		if (enterRoom != null) StopCoroutine(enterRoom);
		if (PhotonNetwork.room != null) {
			PhotonNetwork.LeaveRoom();
		}
	}

	public void ConnectToPhoton()
	{
		// Inside a room nothing is changed: no settings are reset and the player name is not set
		// again.
		if (PhotonNetwork.room != null) {
			return;
		}

		Debug.Log("Connect To Photon!");
		// Scenes are not synced by Photon, and prefabs are loaded fresh each time because the
		// cache is off and cleared.
		PhotonNetwork.automaticallySyncScene = false;
		PhotonNetwork.UsePrefabCache = false;
		PhotonNetwork.PrefabCache.Clear();
		PhotonNetwork.autoJoinLobby = true;
		
		UseTankSpawner = true;
		// A connection is opened only from a freshly created peer in multiplayer mode; otherwise
		// only the settings and player name are applied.
		if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated && Heap.GameMode == _GameMode.Multi) {
			// Only the day of the month is stored and compared. The best-region override is
			// cleared once whenever that day differs from the saved one, so the best region is
			// measured again.
			int savedDay = PlayerPrefs.GetInt("ping_on_change_day", 0);
			int currentDay = DateTime.UtcNow.Day;
			if (savedDay != currentDay) {
				PhotonNetwork.OverrideBestCloudServer(CloudRegionCode.none);
				PlayerPrefs.SetInt("ping_on_change_day", currentDay);
			}

			PhotonNetwork.ConnectToBestCloudServer(Heap.version);
			disconnectedFromPhoton = false;
			Debug.Log("CONNECT TO PHOTON");
			OnConnectedToPhoton();
		}
		
		// Set on every call made outside a room, whether or not a connection was started.
		PhotonNetwork.playerName = Query.instance.CurrentUser.name;
	}

	public void InitPhotonRoom(System.Action callback = null)
	{
		// Any room from a previous battle is dropped by disconnecting before the new search
		// starts.
		if (PhotonNetwork.room != null) PhotonNetwork.Disconnect();
		
		tmStart = Time.realtimeSinceStartup;
		
		// With reconnect enabled, a player's networked objects are not removed automatically when
		// that player leaves, so a returning player can take them back.
		if (Heap.ENABLE_RECONNECT) PhotonNetwork.autoCleanUpPlayerObjects = false;
		
		callbackExt = callback;
		// Order matters: connect first, then start the lobby wait, then send the server room
		// request in PrepareNetworkGame.
		ConnectToPhoton();
		CheckPhoton();
		PrepareNetworkGame();
	}

	public void CheckPhoton()
	{
		Debug.Log("Check Photon!");
		// Already in a room or in the lobby: nothing to do.
		if (PhotonNetwork.networkingPeer.State == PeerState.Joined || PhotonNetwork.networkingPeer.State == PeerState.JoinedLobby) return;
		disconnectedFromPhoton = false;
		if (PhotonNetwork.networkingPeer.State == PeerState.Disconnected && !PhotonNetwork.connected) {
			ConnectToPhoton();
		}
		if (PhotonNetwork.networkingPeer.State != PeerState.JoinedLobby) {
			// Only one WaitForLobby runs at a time; an older one is stopped before restarting.
			if (waitForlobby != null) StopCoroutine(waitForlobby);
			waitForlobby = StartCoroutine(WaitForLobby());
		}
	}

	/// <summary>
	/// Photon callback. Stopping the wait here also skips the outcome handling at the end of
	/// WaitForLobby.
	/// </summary>
	public void OnJoinedLobby()
	{
		Debug.Log("Joined Lobby");
		if (waitForlobby != null) StopCoroutine(waitForlobby);
	}

	IEnumerator WaitForLobby()
	{
		int tryLobbyCount = 0;
		if (PhotonNetwork.networkingPeer.State == PeerState.PeerCreated) {
			ConnectToPhoton();
		}
		// Polls once a second, up to 40 times (about 40 s), and stops early if a disconnect has
		// been flagged.
		while (!disconnectedFromPhoton && tryLobbyCount < 40 && PhotonNetwork.networkingPeer.State != PeerState.JoinedLobby) {
			tryLobbyCount++;
			yield return new WaitForSeconds(1f);
		}
		if (PhotonNetwork.networkingPeer.State == PeerState.JoinedLobby) {
			OnConnectedToPhoton();
		} else OnDisconnectedFromPhoton();
	}

	void PrepareNetworkGame()
	{

		string selectedUnits = string.Empty;
		int i = 0;
		// Builds a comma-separated list of hangar unit ids and skips empty (0) slots. The i++ == 0
		// test puts a comma before every entry but the first, so slots 5, 0, 9 give two entries.
		foreach (int u in Heap.selectedUnits) {
			if (u == 0) continue;
			HangarUnit unit = Query.instance.GetHangarUnitByID(u);
			selectedUnits += i++ == 0 ? string.Empty : ",";
			selectedUnits += unit.id;
		}

		// Clears flags left over from the previous battle so that result exchange and reconnect
		// logic start fresh.
		AnaliticsManager.EnterPVP(Query.instance.CurrentUser.level, false, Heap.currentBattleType);
		Heap.bots.Clear();

		pauseOnPlayerConnect = false;
		tryReconnectInBattle = false;
		onLoginReconnect = false;

		playersConnectedAfterEndGame.Clear();
		iConnectAfterEndGame = false;
		receiveSelfResultAfterEndGame = false;
		startExchangeResults = false;
		Heap.battleWithBot = false;
		gameEndSent = false;
		Query.instance.trySendResult = false; 
		tryRNDGameCount = 0;


		PlayerPrefs.SetString(PREFS_SELECTED_UNITS + Query.instance.CurrentUser.id, selectedUnits);
		PlayerPrefs.SetInt(PREFS_SPAWNED_SELF_UNITS + Query.instance.CurrentUser.id, 0);

		
		// Sends the server room request; its answer arrives in OnRNDGameReceive or RNDGameError.
		CreateOrFindGame();
	}

	public void CreateOrFindGame()
	{
		// Each search starts with no room and zero join retries, so MatchMaking waits for the new
		// answer.
		tryCreateOrJoinRoomCount = 0;
		receivedRoom = null;
		int deltaPwr = 0;
		MissionType missionType = MissionType.None;
		switch (Heap.currentBattleType) {
		case BattleType.DeathMatch:
			missionType = MissionType.PvPDeathmatch;
			// The tolerance is a share of the squad power. With power 1000: DeathMatch 200, Async
			// 150, Duel 250. Types not listed keep MissionType.None and 0.
			deltaPwr = (int)(Heap.selectedSquadTotalPower * 0.2f);
			break;
		case BattleType.AsynchronousPvP:
			missionType = MissionType.AsynchronousPvP;
			deltaPwr = (int)(Heap.selectedSquadTotalPower * 0.15f);
			break;
		case BattleType.Duel:
			missionType = MissionType.PvPDeathmatch;
			deltaPwr = (int)(Heap.selectedSquadTotalPower * 0.25f);
			break;
		case BattleType.Tournament:
			missionType = MissionType.PvPBaseVsBase;
			deltaPwr = (int)(Heap.selectedSquadTotalPower * 0.4f);
			return;
			
		}
		
		// The server answers through OnRNDGameReceive or RNDGameError, while MatchMaking polls
		// receivedRoom in parallel.
		FightService.Instance.GetRoom((int)missionType, Heap.selectedSquadTotalPower, deltaPwr, Heap.selectedUnits,
		                              null, OnRNDGameReceive, RNDGameError);
		matchMaking = StartCoroutine(MatchMaking());

		tmStart = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Sets up a duel search without an error callback, waits once a second with no time limit
	/// until the server room arrives, then passes its id to roomId.
	/// </summary>
	public IEnumerator CreateRoomForDuel(System.Action<int> roomId)
	{
		Heap.currentBattleType = BattleType.Duel;
		Heap.GameMode = _GameMode.Multi;

	
		// The result slots must exist before the search, since OnRNDGameReceive writes the local
		// side into currentResultUser.
		Heap.CreateResultUsers(Heap.playerCount);
		Heap.FillCurrentUserResult(Heap.side);
		
		InitPhotonRoom();
		while (receivedRoom == null) {
			Debug.Log("Waiting room");
			yield return new WaitForSeconds(1);
		}
		roomId(receivedRoom.id);
	}


	/// <summary>
	/// Used after ReadyToBattle has received the room: connects, makes sure the lobby is reached
	/// and starts the search loop.
	/// </summary>
	public void FindOpponents()
	{
		ConnectToPhoton();
		CheckPhoton();
		matchMaking = StartCoroutine(MatchMaking());
	}

	/// <summary>
	/// Asks the server to prepare a team battle with the given ally. On success the room is parsed
	/// and the opponent search begins; errors are only logged.
	/// </summary>
	public void ReadyToBattle(int power, MissionType type, int allyId)
	{
		Debug.Log("power = " + power);
		
		FightService.Instance.TeamPrepare((int)type, power, allyId, Heap.selectedUnits, null,
		                                  result => {
			OnGameReceive(result);
			FindOpponents();
		},
		                                  err => Debug.Log(err.ErrorKey)
		);
	}

	/// <summary>
	/// Handles the server's room. receivedRoom and roomID are set before the membership check, so
	/// waiting coroutines go on even when the local user is not in the room's player list.
	/// </summary>
	public void OnRNDGameReceive(Tanks.GameRoom roomParam)
	{
		receivedRoom = roomParam;
		roomID = roomParam.id;
		
		Debug.Log("RECEIVED: map : " + roomParam.mapName + " / type : " + roomParam.type + " (" + roomParam.players.Count + "/" + roomParam.maxPlayers + ") / Room#" + roomParam.id + " / " + roomParam.power);
		var myInfo = roomParam.players.FirstOrDefault(a => a.userProfile.id == Query.instance.CurrentUser.id);
		if (myInfo == null) {
			return;
		}

		Debug.Log(myInfo.side);
		// Side and player count come from the server's entry for this user and drive the side
		// properties and result slot sizing.
		Heap.currentResultUser.user.Side = myInfo.side;
		Heap.side = myInfo.side;
		Heap.playerCount = roomParam.maxPlayers;

		roomName = "Battle#" + roomParam.id;

		// Saved per user so ReconnectToBattleIfNeeded and Reconnect can find this battle after a
		// restart.
		PlayerPrefs.SetString(PREFS_LAST_ROOM + Query.instance.CurrentUser.id, roomName);
		PlayerPrefs.SetInt(PREFS_LAST_ROOM_ID + Query.instance.CurrentUser.id, roomParam.id);
		PlayerPrefs.SetInt(PREFS_PLAYER_SIDE + Query.instance.CurrentUser.id, (int)Heap.side);
		PlayerPrefs.SetInt(PREFS_PLAYER_COUNT + Query.instance.CurrentUser.id, Heap.playerCount);
		PlayerPrefs.SetString(PREFS_SCENE_NAME + Query.instance.CurrentUser.id, roomParam.mapName);

		Query.instance.roomID = roomParam.id;
		Heap.currPlatform = 0;
		Heap.currentMapName = roomParam.mapName;

		// Result slots are rebuilt only while still waiting for players, since playerCount may
		// have just changed.
		if (Heap.awaitingPlayers)
		{
			Heap.CreateResultUsers(Heap.playerCount);
			Heap.FillCurrentUserResult(Heap.side);
		}

		SetPlayerProperties();
		OnRoomChanged();

		// Already inside this room and listed in it: nothing more to do.
		if (PhotonNetwork.room != null && PhotonNetwork.room.name == roomName && ExistPlayerInRoom())  {
			return;
		}

		if (PhotonNetwork.room != null) return;

		// Remembered only when not in any Photon room, so a later different room can be detected
		// and closed.
		oldRoomId = roomParam.id;
	}

	bool ExistPlayerInRoom()
	{
		// True when the local player is in the current room's player list.
		return PhotonNetwork.playerList.Contains(PhotonNetwork.player);
	}

	/// <summary>
	/// Shows the localized error text. CreateOrJoinRoom also calls it with "ERR" for a room that
	/// has no players.
	/// </summary>
	public void RNDGameError(RequestResult error)
	{
		UnityEngine.Debug.Log("error receive game : " + error.ErrorKey);
		DialogScreen.ShowInfo(Localization.Get(error.ErrorKey), string.Empty, "OK",
		                      () => {
			// On a network error, leave multiplayer and go to login. Any other error goes to
			// callbackExt when one is set (a duel room is asked for without one).
			if (error.ErrorKey == "ERRNET") {
				Heap.GameMode = _GameMode.none;
				Heap.LoadLoginMenu();
			} else if (callbackExt != null) {
				callbackExt();
			}
		});
	}

	/// <summary>
	/// Waits for the lobby in 0.5 s steps, up to 40 times (about 20 s). It retries only while the
	/// waiting screen is shown.
	/// </summary>
	IEnumerator TryRNDGameAgain()
	{
		Debug.Log("Try RND Game Again");
		int tryLobbyCount = 0;
		while (!disconnectedFromPhoton && tryLobbyCount < 40 && PhotonNetwork.networkingPeer.State != PeerState.JoinedLobby) {
			tryLobbyCount++;
			Debug.Log("Try join lobby=" + tryLobbyCount);
			yield return new WaitForSeconds(0.5f);
		}
		if (PhotonNetwork.networkingPeer.State == PeerState.JoinedLobby &&
		    Heap.menu == _Menu.NetworkAwait) {
			tryRNDGameCount++;
			// The first four passes search again; the fifth gives up. With callbackExt set, it
			// ends through OnDisconnectedFromPhoton, which flags resetPvP on the waiting screen.
			if (tryRNDGameCount > 4) {
				if (callbackExt != null) {
					OnDisconnectedFromPhoton();
				} else {
					OnConnectedToPhoton();
				}
			} else {
				CreateOrFindGame();
			}
		} else {
			OnDisconnectedFromPhoton();
		}
	}

	/// <summary>
	/// Polls the server every 5 s once a room is known. Each reply goes through OnGameReceive and
	/// replaces receivedRoom, so the open flag reflects the latest server state.
	/// </summary>
	IEnumerator GetRoomState()
	{
		Debug.Log("Check server!");
		tmStart = Time.realtimeSinceStartup;
		// The first state request is sent only 5 s after the wait window was reset.
		yield return new WaitForSeconds(5);
		deltaPower = (int)(Heap.selectedSquadTotalPower * 0.15f);
		while (receivedRoom == null) {
			Debug.Log("Waiting room");
			yield return new WaitForSeconds(1);
		}
		while (receivedRoom.open && Time.realtimeSinceStartup - tmStart <= GetMaxAwaitingTime()) {
			FightService.Instance.GetRoomState(roomID, deltaPower, null, instance.OnGameReceive,
			                                   err => {
				// The server no longer has the room. The Photon room is closed and hidden so no
				// one else joins, every search step is stopped, and the search restarts once the
				// lobby is back.
				if (err.ErrorKey == "ERRBATTLENOROOM") {
					if (PhotonNetwork.room != null) {
						PhotonNetwork.room.open = false;
						PhotonNetwork.room.visible = false;
					}
					StopCoroutines();
					StartCoroutine(RestartSearch());
				}
				Debug.Log(err.ErrorKey);
			}
			                                   );
			
			yield return new WaitForSeconds(5);
		}
		// The loop ends on the time limit or when the server closes the room. Only the second case
		// goes on to the Photon start phase.
		if (Time.realtimeSinceStartup - tmStart >= GetMaxAwaitingTime()) {
			OnTimeout();
		} else {
			PhotonPrepare();
		}
	}

	/// <summary>
	/// Keeps the handle so PreparePhotonRoom can later be stopped by StopCoroutines.
	/// </summary>
	public void PhotonPrepare()
	{
		photonPrepare = StartCoroutine(PreparePhotonRoom());
	}

	public IEnumerator RestartSearch()
	{
		// Polls once a second with no time limit until the lobby is joined again.
		while (PhotonNetwork.networkingPeer.State != PeerState.JoinedLobby) {
			yield return new WaitForSeconds(1);
		}
		matchMaking = StartCoroutine(MatchMaking());
	}

	/// <summary>
	/// Waits for the server room, then checks every 3 s until the Photon room is full, the wait
	/// runs out or a duel is cancelled. DeathMatch's 60 s gives about 20 checks.
	/// </summary>
	IEnumerator MatchMaking()
	{
		tmStart = Time.realtimeSinceStartup;
		bool notExit = true;
		while (receivedRoom == null) {
			Debug.Log("waiting for room...");
			yield return new WaitForSeconds(1);
		}
		
		// A duel enters its Photon room directly. Other types ask the server each pass to find a
		// room for them while no Photon room is joined.
		if (Heap.currentBattleType == BattleType.Duel) {
			CreateOrJoinRoom(receivedRoom);
			Debug.Log("room created");
		}
		
		while (notExit && Time.realtimeSinceStartup - tmStart <= GetMaxAwaitingTime()) {
			
			if (PhotonNetwork.room == null) {
				if (Heap.currentBattleType == BattleType.Duel) {
					if (Heap.isDev) Debug.Log("Waiting friend");
					if (cancelSearch) break;
				} else {
					Debug.Log("Find others");
					FightService.Instance.FindProperRoom(Heap.currentBattleType, Heap.selectedSquadTotalPower, Query.instance.CurrentUser.Tier, Query.instance.CurrentUser.id, Query.instance.CurrentUser.clan_id);
				}
			} else if (PhotonNetwork.room.playerCount == PhotonNetwork.room.maxPlayers) {
				// A full Photon room ends the search loop.
				notExit = false;
			}
			
			yield return new WaitForSeconds(3);
		}
		cancelSearch = false;
		if (PhotonNetwork.room != null && !notExit) {
			// The id comes from the room property written by CreateOrJoinRoom or OnGameReceive, so
			// it matches the room actually joined.
			roomID = (int)PhotonNetwork.room.customProperties["id"];
			getRoomState = StartCoroutine(GetRoomState());
		} else {
			// Reached on timeout and after a cancelled duel, since notExit is still true in both
			// cases.
			OnTimeout();
		}
	}

	/// <summary>
	/// Photon callback for lobby room list changes; it only logs on dev builds.
	/// </summary>
	private void OnReceivedRoomListUpdate()
	{
		if (Heap.isDev) Debug.Log("Get Room's list!");
	}

	/// <summary>
	/// Runs only once the server room is known (receivedRoom is read right away). The timer
	/// restarts only when the server room is already full, so a room still short keeps the earlier
	/// start time.
	/// </summary>
	IEnumerator PreparePhotonRoom()
	{
		if (getRoomState != null) StopCoroutine(getRoomState);
		if (receivedRoom.players.Count == receivedRoom.maxPlayers) {
			tmStart = Time.realtimeSinceStartup;
		}
		Debug.Log("Connecting people!");

		// Brings the result slots in line with the Photon players before the battle starts.
		ReloadUsersResult();
		while (Time.realtimeSinceStartup - tmStart <= GetMaxAwaitingTime()) {
			
			if (PhotonNetwork.connected && PhotonNetwork.networkingPeer.State == PeerState.Joined) {
				if (PhotonNetwork.isMasterClient) {
					if (!preStartBattle) {
						// Only the master decides the room is full. Tournament also counts bots,
						// so 2 players plus 2 bots fill a room of 4.
						if (PhotonNetwork.room.playerCount == Heap.playerCount ||
						    Heap.currentBattleType == BattleType.Tournament &&
						    PhotonNetwork.room.playerCount + Heap.bots.Count == Heap.playerCount) {
							Debug.Log("full room");
							startBattleTime = Time.time;
							preStartBattle = true;

							if (Heap.currentBattleType == BattleType.AsynchronousPvP) {

								// For asynchronous PvP the opponent is the first room player whose
								// id is not the local user's.
								FightService.Instance.StartBattle(Heap.selectedUnits,
								                                  receivedRoom.players.Find(p => p.userProfile.id != Query.instance.CurrentUser.id).userProfile.id,
								                                  0, null,
								                                  requestResult =>  {
									if(Heap.isDev) Debug.Log(Localization.Get(requestResult.ErrorKey));
								},
								                                  err =>  {
									if(Heap.isDev) Debug.Log(Localization.Get(err.ErrorKey));
								} );
								AnaliticsManager.ArenaBattleStart(Query.instance.CurrentUser.level, Heap.selectedSquadTotalPower);
							}
						}
					}
				}
				// Runs on every 3 s pass while this client is in a Photon room.
				TodoService.Instance.ProcessTodoStepAndSend(TodoService.TodoStepType.PlayPvP);
			}
			// Set on one pass and seen on the next: with 3 s steps, the start request goes out
			// about 3 s after the room filled, clearing the flag first.
			if (preStartBattle && Time.time >= startBattleTime + 2) {
				preStartBattle = false;
				FightService.Instance.StartBattle(roomID);
				yield break;
			}
			
			yield return new WaitForSeconds(3);
		}
		
		// Reached only when the wait limit runs out before this client starts the battle.
		OnTimeout();
	}

	/// <summary>
	/// Asks the server to turn the waiting DeathMatch into a battle against a bot. On success the
	/// client switches to single mode and builds the bots. On failure it leaves the room and lets
	/// the player change squad or search again.
	/// </summary>
	public void StartDeathmatchWithBot()
	{
		AnaliticsManager.StartPVPWithBot();
		FightService.Instance.StartSyncPvPGame(true, roomID, null,
		                                       result => {
			Debug.Log(result.Data);
			var battle = JsonHelper.JsonTo<GameRoom>(result.Data);
			receivedRoom = battle;

			// Bots have negative ids and humans positive ones; id 0 counts as neither here, while
			// CreateBotUnit treats it as a bot.
			var bots = receivedRoom.players.FindAll(_ => _.userProfile.id < 0);

			var humans = receivedRoom.players.FindAll(_ => _.userProfile.id > 0); //people

			if (bots.Count == 0 || humans.Count == 2) {
				Debug.Log("Real player has left, change to bot");
				var opponent = receivedRoom.players.Find(a => a.userProfile.id != Query.instance.CurrentUser.id && a.userProfile.id > 0);
				// Negating the id marks the other human as a bot, for example 345 becomes -345.
				// One server bot is then dropped so the player count stays the same.
				opponent.userProfile.id = -opponent.userProfile.id;

				opponent.side = Tanks._PlayerSide.SideB; //bot always taken as enemy
				if (bots.Count > 0) {
					receivedRoom.players.Remove(bots.First());
				}
				
			}
			Heap.battleWithBot = true;
			Heap.GameMode = _GameMode.Single;

			Heap.currentBattleType = BattleType.DeathMatch;
			// Bots are built from the updated receivedRoom, so this must come after the room is
			// replaced and edited.
			instance.CreateBotNew();
			
			FightService.Instance.StartDeathMatchWithBot(receivedRoom.id);
			
		}, result => {
			Debug.Log(result.ErrorKey);
			PhotonNetwork.LeaveRoom();
			
			DialogScreen.Show(Localization.Get("networkAwaiting.upperTextAwaitingConfirm"),
			                  Localization.Get("networkAwaiting.titleAwaitingConfirm"),
			                  () => {
				Heap.battleWithBot = false;
				callbackExt();
			}, () => {
				Heap.battleWithBot = false;
				CreateOrFindGame();
			}, Localization.Get("networkAwaiting.changeSquad"),
			                  Localization.Get("networkAwaiting.continueSearch"),
			                  bottomText: Localization.Get("networkAwaiting.bottomTextAwaitingConfirm"));
		});
		
	}

	/// <summary>
	/// Only replies with ErrorKey "OK" are parsed; any other reply is ignored without a message.
	/// </summary>
	public void OnGameReceive(RequestResult requestResult)
	{	
		if (requestResult.ErrorKey == "OK") {
			Debug.Log(requestResult.Data);
			var battle = JsonHelper.JsonTo<GameRoom>(requestResult.Data);

			receivedRoom = battle;
			roomID = battle.id;
			
			// The master spreads the server id to the others, both as an event and as the room's
			// "id" property that MatchMaking and OnJoinedRoom read.
			if (PhotonNetwork.room != null && PhotonNetwork.isMasterClient) {
				NetworkInterface.Instance.SendRoomId(roomID);
				PhotonNetwork.room.customProperties["id"] = roomID;
				PhotonNetwork.room.name = "Battle#" + roomID;

			}
			
			// A room with no players does not update side, prefs or player properties.
			if (battle.players.Count > 0) {
				OnRNDGameReceive(battle);
			}
		}
	}

	public static float GetMaxAwaitingTime()
	{
		float time;
		// For example, Duel gives 120, while AsynchronousPvP is not in the table and gets the None
		// value of 25.
		return maxAwaitingTime.TryGetValue(Heap.currentBattleType, out time) ? time : maxAwaitingTime[BattleType.None];
	}

	/// <summary>
	/// The battle is about to start (the master has it, or it is against bots): the wait can't be cancelled.
	/// </summary>
	public static bool blockCancelButton
	{
		get { return Heap.battleWithBot || instance.preStartBattle; }
	}

	/// <summary>
	/// The bots of the room are made (CreateBotNew).
	/// </summary>
	public static bool botsCreated
	{
		get { return Heap.bots.Count > 0; }
	}

	/// <summary>
	/// The bots the server has put in the room.
	/// </summary>
	public static int botNeedCreateCount
	{
		// Counts every player with id 0 or below; 0 when no room is known.
		get { return receivedRoom == null ? 0 : receivedRoom.players.Count(p => p.userProfile.id <= 0); }
	}

	/// <summary>
	/// Run by the waiting screen each frame: once the wait is over with no battle, a deathmatch goes
	/// on against a bot (NEW_BOT_MODE), another battle is searched again. The wait starts anew.
	/// </summary>
	public static void CheckAndRetryRNDGame()
	{
		// Does nothing during a bot battle or a pending start, or while still inside the limit.
		// For example, DeathMatch starting at 100 s acts at 161 s, since 61 > 60.
		if (Heap.battleWithBot || instance.preStartBattle || Time.realtimeSinceStartup - tmStart <= GetMaxAwaitingTime()) {
			return;
		}
		// The wait restarts at once, so the next frame does not trigger a second retry.
		tmStart = Time.realtimeSinceStartup;
		if (NEW_BOT_MODE && Heap.currentBattleType == BattleType.DeathMatch) {
			instance.StartDeathmatchWithBot();
		} else {
			// The room is left before retrying; TryRNDGameAgain then waits for the lobby.
			if (PhotonNetwork.room != null) PhotonNetwork.LeaveRoom();
			instance.StartCoroutine(instance.TryRNDGameAgain());
		}
	}

	/// <summary>
	/// The room's players as their properties describe them, and the bots.
	/// </summary>
	public List<NetworkPlayer> GetNetworkPlayers()
	{
		// Players without an int "#PID" are skipped. A missing level reads as 0, and the side is B
		// only when the "#B" key exists.
		List<NetworkPlayer> players = new List<NetworkPlayer>();
		foreach (PhotonPlayer player in PhotonNetwork.playerList) {
			int id, lvl;
			if (!TryGetIntProperty(player, "#PID", out id)) continue;
			TryGetIntProperty(player, "#LVL", out lvl);
			_PlayerSide side = player.customProperties.ContainsKey("#B") ? _PlayerSide.SideB : _PlayerSide.SideA;
			NetworkPlayer networkPlayer = new NetworkPlayer(id, lvl, side, player.name, player.customProperties["#CLANNAME"] as string ?? string.Empty);
			TryGetIntProperty(player, "#POWER", out networkPlayer.summPower);
			// The tanks are #T0, #T1 and so on, each {"i": catalogue tank, "h": HP, "m": max HP}.
			for (int i = 0; player.customProperties["#T" + i] is string; i++) {
				JSONObject tank = new JSONObject((string)player.customProperties["#T" + i], false);
				networkPlayer.tanks.Add(new NetworkTank((int)tank.GetField("i").n, (int)tank.GetField("h").n, (int)tank.GetField("m").n));
			}
			players.Add(networkPlayer);
		}
		foreach (UserBattleResult bot in Heap.bots) {
			// Bots come last, with missing id or level read as 0.
			players.Add(new NetworkPlayer(bot.user.ID ?? 0, bot.user.Level ?? 0, bot.user.Side, bot.user.Name, bot.user.ClanName));
		}
		return players;
	}

	/// <summary>
	/// Photon callback. Only when leaving during the wait with a bot battle set does it tell the
	/// server and then retry the search.
	/// </summary>
	public void OnLeftRoom()
	{
		if (Heap.menu == _Menu.NetworkAwait && Heap.battleWithBot) {
			Debug.Log("try create new game");
			FightService.Instance.LeaveRoom(Query.instance.roomID, false, string.Empty, 
			                                () => {
				StartCoroutine(TryRNDGameAgain());
			});
		}
	}
	public void CreateOrJoinRoom(Tanks.GameRoom roomParam)
	{
		// A room with no players goes through the error dialog as "ERR".
		if (roomParam.players.Count == 0) {
			RequestResult err = new RequestResult();
			err.Data = string.Empty;
			err.ErrorKey = "ERR";
			
			RNDGameError(err);
			return;
		}
		
		// A new server room replaces the remembered one: the Photon room is left and the server is
		// asked to kill the old room.
		if (oldRoomId != 0 && roomParam.id != oldRoomId) {
			PhotonNetwork.LeaveRoom();
			FightService.Instance.KillRoom(oldRoomId);
		}

		// Already in the room of this name: nothing to do.
		if (PhotonNetwork.room != null && PhotonNetwork.room.name == roomName) {
			Debug.Log(PhotonNetwork.room.name + " players=" + PhotonNetwork.room.playerCount);
			return;
		}

		var myInfo = roomParam.players.FirstOrDefault(a => a.userProfile.id == Query.instance.CurrentUser.id);
		if (myInfo == null) {
			return;
		}

		// Entering waits in a coroutine until Photon is ready; the other checks above run at once.
		enterRoom = StartCoroutine(EnterRoom());
	}

	/// <summary>
	/// Name and id are set before connecting so EnterRoom's name check passes. After the server
	/// reply, entering and the start-phase coroutine run side by side.
	/// </summary>
	public void JoinPrivateRoom(int roomId)
	{
		roomName = "Battle#" + roomId;
		roomID = roomId;
		ConnectToPhoton();
		CheckPhoton();
		FightService.Instance.GetRoomState(roomId, deltaPower, null, result => {
			OnGameReceive(result);
			enterRoom = StartCoroutine(EnterRoom());
			PhotonPrepare();
		}, err => Debug.Log(err.ErrorKey));
	}

	/// <summary>
	/// Waits until connected to the master server and inside the lobby, because Photon handles join
	/// and create requests there. Polls every 2 s.
	/// </summary>
	IEnumerator EnterRoom()
	{
		while (!PhotonNetwork.connectedAndReady ||
		       PhotonNetwork.networkingPeer.server != ServerConnection.MasterServer ||
		       PhotonNetwork.networkingPeer.State != PeerState.JoinedLobby) {
			yield return new WaitForSeconds(2);
		}
		
		while (!roomName.StartsWith("Battle#")) {
			yield return new WaitForSeconds(1);
		}
		Debug.Log("JoinRoomName=" + roomName);

		// Repeats once a second until Photon accepts the join-or-create request; success or
		// failure then arrives in the callbacks. Duel rooms are created hidden from the lobby
		// list.
		while (!CreateOrJoinRoom(roomName,
		                         true,
		                         receivedRoom.maxPlayers,
		                         Heap.currentBattleType != BattleType.Duel)) {
			yield return new WaitForSeconds(1);
		}
	}
	
	bool CreateOrJoinRoom(string name, bool isOpen, int maxp, bool visible = true)
	{
		
		RoomOptions custom = new RoomOptions();
		custom.isOpen = isOpen;
		custom.isVisible = visible;
		// Convert.ToByte throws OverflowException for values above 255.
		custom.maxPlayers = Convert.ToByte(maxp);
		// Only these keys are shown to clients browsing the lobby.
		custom.customRoomPropertiesForLobby = new string[] { "id", "power", "tier", "clan1", "rating", "type", "timestamp" };
		int tier = Query.instance.CurrentUser.Tier;
		// The room's clan is taken from the first player listed by the server, or 0 when that
		// player has none.
		int clan1 = receivedRoom.players[0].userProfile.clan != null ? receivedRoom.players[0].userProfile.clan.id : 0;

		custom.customRoomProperties = new Hashtable() { 
			{ "id", receivedRoom.id }, 
			{ "power", receivedRoom.power },
			{ "tier", tier }, 
			{"clan1", clan1}, { "rating", Query.instance.CurrentUser.rating }, {
				"type",
				(int)receivedRoom.type
			},
			{ "timestamp", PhotonNetwork.ServerTimestamp }
		};
		
		var foundRoom = PhotonNetwork.GetRoomList().FirstOrDefault(room => room.name == name);
		
		// A full room of the same name is only logged.
		if (foundRoom != null && foundRoom.playerCount == maxp) {
			Debug.Log("Old room found, need to recreate");
		}
		
		return PhotonNetwork.JoinOrCreateRoom(name, custom, TypedLobby.Default);
	}

	/// <summary>
	/// Clears first, then publishes each property in its own call. The empty pair makes
	/// SetPlayerCustomProperties pass a null table.
	/// </summary>
	public void SetPlayerProperties()
	{
		SetPlayerCustomProperties(string.Empty, string.Empty);
		// Only one of "#A" or "#B" is set; readers check only whether "#B" is present.
		string side = "#A";
		if (Heap.side == _PlayerSide.SideB) {
			side = "#B";
		}
		User user = Query.instance.CurrentUser;
		
		SetPlayerCustomProperties("#PID", user.id);
		SetPlayerCustomProperties(side, "SIDE " + side);
		SetPlayerCustomProperties("#LVL", user.level);
		SetPlayerCustomProperties("#PLATFORM", Heap.currPlatform);
		SetPlayerCustomProperties("#POWER", Heap.selectedSquadTotalPower);
		SetPlayerCustomProperties("#CLANNAME", Query.instance.clan == null ? string.Empty : Query.instance.clan.name);
		SetPlayerCustomProperties("#CLANLVL", Query.instance.clan == null ? 0 : Query.instance.clan.level);
		SetPlayerCustomProperties("#BATTLES", user.synPVP);
		// With no selected units the power-up list is left as it was.
		if (Heap.selectedUnits == null) return;
		int uIndex = 0;
		// Empty slots are skipped without advancing uIndex, so the #T keys have no gaps and
		// GetNetworkPlayers reads them all. A value looks like {"i":12,"h":80,"m":100}.
		foreach (int u in Heap.selectedUnits) {
			if (u == 0) continue;
			HangarUnit unit = Query.instance.GetHangarUnitByID(u);
			string param = "{\"i\":" + unit.unit.id + ",\"h\":" + unit.GetHp() + ",\"m\":" + unit.GetBaseMaxHp() + "}";
			SetPlayerCustomProperties("#T" + uIndex, param);
			uIndex++;
		}
		uIndex = 0;
		Heap.currentResultUser.totalPowerUps.Clear();
		foreach (UserItem item in Heap.selectedPowerUps) {
			// At most 4 of each power-up: an amount of 7 is sent as "itemId,4" and recorded as 4.
			int count = Mathf.Min(item.amount, 4);
			Heap.currentResultUser.totalPowerUps.Add(new UserItem(item.userId, item.id, item.itemId, count));
			string param = item.itemId + "," + count;
			SetPlayerCustomProperties("#PU" + uIndex, param);
			uIndex++;
		}
	}

	/// <summary>
	/// Photon callback; retries the room after 3 s.
	/// </summary>
	public void OnPhotonCreateRoomFailed()
	{
		Debug.Log("error Create Photon Room");
		StartCoroutine(TryCreateOrJoinRoomAgain());
	}

	/// <summary>
	/// Photon callback; sets the new room's size to the expected player count.
	/// </summary>
	public void OnCreatedRoom()
	{
		Debug.Log("OnCreatedRoom=" + roomName);
		PhotonNetwork.room.maxPlayers = Heap.playerCount;
	}

	public void OnPhotonJoinRoomFailed()
	{
		// The failed join is handled by screen. In battle it is treated as a disconnect, while
		// waiting it is retried, and a login reconnect shows that the battle has ended.
		if (Heap.menu == _Menu.Battle) {
			Debug.Log("BATTLE RECONNECT: error join room");
			PhotonNetwork.Disconnect();
			OnDisconnectedFromPhoton();
		} else if (Heap.menu == _Menu.NetworkAwait) {
			Debug.Log("NETWORK AWAITING: error join room");
			StartCoroutine(TryCreateOrJoinRoomAgain());
		} else if (Heap.reconnectedPlay) {
			Debug.Log("ONLOGIN BATTLE RECONNECT: error join room, not exist");
			var msg = Localization.Get("reconnect.BATTLE_STATUS_ENDED");
			DialogScreen.Show(msg, null, () => {
				SetPrefsBattleEnded();
				MainScreen.instance.ShowMain();
			});
		}
	}

	/// <summary>
	/// A zero disconnect time makes ReconnectToBattleIfNeeded skip this battle next time.
	/// </summary>
	static void SetPrefsBattleEnded()
	{
		PlayerPrefs.SetFloat(PREFS_DISCONNECT_TIME + Query.instance.CurrentUser.id, 0);
	}

	/// <summary>
	/// After 3 s, runs the lobby check and retries only on the waiting screen. Passes 1 to 5
	/// rejoin; the sixth polls the server state instead, and an error there ends in disconnect.
	/// </summary>
	IEnumerator TryCreateOrJoinRoomAgain()
	{
		Debug.Log("NETWORK AWAITING: Try to Create Or Join Room Again");
		yield return new WaitForSeconds(3);
		CheckPhoton();
		if (Heap.menu == _Menu.NetworkAwait) {
			
			tryCreateOrJoinRoomCount++;
			if (tryCreateOrJoinRoomCount > 5) {
				deltaPower = (int)(Heap.selectedSquadTotalPower * 0.15f);
				FightService.Instance.GetRoomState(roomID, deltaPower, null, instance.OnGameReceive,
				                                   err => {
					
					Debug.Log(err.ErrorKey);
					instance.OnDisconnectedFromPhoton();
				}
				                                   );
				tryCreateOrJoinRoomCount = 0;
			} else CreateOrJoinRoom(receivedRoom);
		}
	}

	public void OnJoinedRoom()
	{
		Debug.Log("On Joined Room");
		// The room's "id" property names the server battle; it is set when the room is created and
		// refreshed by OnGameReceive.
		roomID = (int)PhotonNetwork.room.customProperties["id"];
		Debug.Log("roomId = " + roomID);
		// A full room is closed so no one else can join.
		if (PhotonNetwork.room.playerCount == PhotonNetwork.room.maxPlayers) {
			PhotonNetwork.room.open = false;
		}
		
		if (Heap.menu == _Menu.NetworkAwait) {
			// Saves this client's Photon actor ID while waiting for the battle.
			PlayerPrefs.SetInt(PREFS_PLAYER_PHOTON_ID + Query.instance.CurrentUser.id, PhotonNetwork.player.ID);
		}


		// Finishes a battle reconnect: the flag is cleared, Query resumes, and a login reconnect
		// also reloads the map scene.
		if (Heap.menu == _Menu.Battle && Heap.ENABLE_RECONNECT) {
			if (tryReconnectInBattle) {
				Debug.Log("BATTLE RECONNET: joined room time: " + PhotonNetwork.time);
				
				tryReconnectInBattle = false;
				
				Query.instance.delayReconnect();
				
				if (onLoginReconnect) {
					ScenesLoader.instance.Load(Heap.currentMapName);
				}
			}
		}
	}


	public void SetPlayerCustomProperties(string key, object param)
	{
		// An empty key with an empty string means "send null"; anything else is sent as a
		// single-entry table.
		if (key == string.Empty && (string)param == string.Empty) {
			prop = null;
		} else {
			prop = new Hashtable() { { key, param } };
		}
		PhotonNetwork.SetPlayerCustomProperties(prop);
	}

	public void OnConnectedToPhoton()
	{
	}

	/// <summary>
	/// Called by Photon and by this class's own timeouts. It ends or pauses the battle depending on
	/// the screen, tells the server the player left, and sets the flag last so the battle branch
	/// runs only once.
	/// </summary>
	public void OnDisconnectedFromPhoton()
	{
		tryReconnectInBattle = false;

		// While waiting in the menu the waiting screen is closed as cancelled; the server room is
		// left further down.
		if (Heap.menu == _Menu.NetworkAwait) { 
			Heap.resetPvP = true;
		} else if (Heap.menu == _Menu.Battle
		           && Heap.GameMode == _GameMode.Multi
		           && !disconnectedFromPhoton) {
			// During result exchange, if nothing has been sent yet and not every unit has
			// exchanged results, the battle counts as lost and Query gets "ERRNET".
			if (Query.instance.waitForExchangeResults) {
				if (!Query.instance.trySendResult && !Query.instance.AllUnitsExchangedResults()) {
					RTMModel.gameEndStatus = GameEndStatus.Lose;
					GameControl.gameState = _GameState.Ended;
					Query.instance.allResultsSended = true;
					Query.instance.Disconnected("ERRNET");
				}
			} else if (Heap.ENABLE_RECONNECT) {
				// Cleans objects from before the disconnect, then pauses the game and offers to
				// reconnect or go to login.
				CleanInstantiatedObjects(); //old objects
				GameControl.gameState = _GameState.Idle;
				pauseOnPlayerConnect = true;
				string msg = "Error connect, Try reconnect?";
				string actionName = Localization.Get("ACTION");
				Action actionHanler = reconnect;
				DialogScreen.Show(msg, actionName, actionHanler, () => {
					Query.instance.DisconnectedPhoton();
					Heap.LoadLoginMenu();
				});
			} else {
				// Without reconnect the battle counts as lost, and the info dialog returns to the
				// main screen.
				RTMModel.gameEndStatus = GameEndStatus.Lose;
				GameControl.gameState = _GameState.Ended;
				
				string message = Localization.Get("ERRNET_PHOTON");
				string title = string.Empty;
				string action = "OK";
				
				DialogScreen.ShowInfo(message, title, action, () => {
					Heap.ReturnToMainScreen();
				});
			}
		}
		
		// The server is told the player left, along with whether the game had started.
		if (Heap.awaitingPlayers) { 
			FightService.Instance.LeaveRoom(roomID, Heap.GameStarted);
		}
		
		
		disconnectedFromPhoton = true;
		Debug.Log("Disconnected from Photon.");
	}

	/// <summary>
	/// Reconnects only in multiplayer mode.
	/// </summary>
	public void reconnect()
	{
		if (Heap.GameMode == _GameMode.Multi) {
			StartCoroutine(Reconnect());
		}
	}

	/// <summary>
	/// Rejoins a battle by room name. The screen is set to Battle first so that join failures take
	/// the battle branch.
	/// </summary>
	IEnumerator Reconnect()
	{
		Heap.menu = _Menu.Battle;
		Debug.Log("BATTLE RECONNECT: connect to photon");
		ActionScreen.Show(Localization.Get("reconnect.TRY_RECONNECT_TO_BATTLE"));
		// If there is no saved room name, the default is built from the current room id.
		roomName = PlayerPrefs.GetString(PREFS_LAST_ROOM + Query.instance.CurrentUser.id, "Battle#" + Query.instance.roomID);
		// The room id is overwritten only after the name was read, so the default name uses the id
		// from before.
		Query.instance.roomID = PlayerPrefs.GetInt(PREFS_LAST_ROOM_ID + Query.instance.CurrentUser.id, 0);
		ConnectToPhoton();
		tryReconnectInBattle = true;
		int tryLobbyCount = 0;
		disconnectedFromPhoton = false;
		// Waits for the lobby in 0.5 s steps, up to 40 times (about 20 s).
		while (!disconnectedFromPhoton && tryLobbyCount < 40
		       && PhotonNetwork.networkingPeer.State != PeerState.JoinedLobby) {
			tryLobbyCount++;
			Debug.Log("BATTLE RECONNECT: wait join lobby " + tryLobbyCount);
			yield return new WaitForSeconds(0.5f);
		}
		ActionScreen.Hide();
		if (PhotonNetwork.networkingPeer.State == PeerState.JoinedLobby) {
			// The room must be in the lobby's room list; if it is not there, the battle has ended.
			if (!RoomExist(roomName)) {
				Debug.Log("BATTLE RECONNECT: room not exist " + roomName);
				
				DialogScreen.Show(Localization.Get("reconnect.BATTLE_STATUS_ENDED"), null, () => {
					if (onLoginReconnect) {
						SetPrefsBattleEnded();
						MainScreen.instance.ShowMain();
					} else {
						SetPrefsBattleEnded();
						Query.instance.DisconnectedPhoton();
						Heap.LoadLoginMenu();
					}
				});
			} else {
				Debug.Log("BATTLE RECONNECT: try join room " + roomName);
				Heap.reconnectedPlay = true;
				// Player properties are sent again before joining, so the others read this player
				// correctly.
				SetPlayerProperties();
				PhotonNetwork.JoinRoom(roomName);
			}
		} else {
			Debug.Log("BATTLE RECONNECT: connect to photon failed on timeout");
			if (onLoginReconnect) {
				SetPrefsBattleEnded();
				MainScreen.instance.ShowMain();
			} else {
				PhotonNetwork.Disconnect();
				OnDisconnectedFromPhoton();
			}
		}
		
		yield return null;
	}

	/// <summary>
	/// Clears local battle state before reconnecting: tank lists and fog entries, selection, active
	/// pooled projectiles and units spawned at runtime, which are destroyed through Photon.
	/// </summary>
	private void CleanInstantiatedObjects()
	{
		RTMModel.militaryBases.Clear();

		CleanRTM(RTMModel.myTanks);
		CleanRTM(RTMModel.enemyTanks);
		CleanRTM(RTMModel.allyTanks);
		CleanRTM(RTMModel.neutralTanks);

		// Each player's unit results are emptied, since the units come back when the room is
		// joined again.
		foreach (UserBattleResult u in Query.instance.usersResult) {
			u.units.Clear();
		}

		RTMModel.CleanSelected();
		RTMModel.SelectedTanks.Clear();

		ShootObject[] projectiles = FindObjectsOfType<ShootObject>();
		foreach (ShootObject prj in projectiles) {	
			if (prj.gameObject.activeSelf) {
				prj.DisableObj();
				ObjectPoolManager.Unspawn(prj.transform);
			}
		}

		VehicleNetwork[] netwObjects = FindObjectsOfType<VehicleNetwork>();
		foreach (VehicleNetwork vn in netwObjects) {
			UnitTower ut = vn.GetComponent<UnitTower>();
			if (ut != null && ut.runtimeInstatiated) {
				Debug.Log("destroying " + ut.name);
				FogOfWar.RemoveRevealer(ut.transform);
				FogOfWar.RemoveAffector(ut);
				PhotonNetwork.Destroy(ut.gameObject);
			}
		}

		NetworkInterface.Instance.ClearControlPoints();
	}

	/// <summary>
	/// Fog-of-war entries are removed for each tank that has a tower before the list is cleared.
	/// </summary>
	private void CleanRTM(List<Tank> tanks)
	{
		foreach(Tank t in tanks) {
			if (t.tower != null) {
				FogOfWar.RemoveRevealer(t.tower.transform);
				FogOfWar.RemoveAffector(t.tower);
			}
		}
		tanks.Clear();
	}
	/// <summary>
	/// Returns true and starts a reconnect only when a disconnect time above zero, multiplayer
	/// mode, a room name, a player count above 0 and a non-neutral side are all saved.
	/// </summary>
	public bool ReconnectToBattleIfNeeded()
	{
		var mode = (_GameMode)PlayerPrefs.GetInt(PREFS_GAME_MODE + Query.instance.CurrentUser.id, 0);
		startBattleTime = PlayerPrefs.GetFloat(PREFS_DISCONNECT_TIME + Query.instance.CurrentUser.id, 0);
		string lastRoom = PlayerPrefs.GetString(PREFS_LAST_ROOM + Query.instance.CurrentUser.id, string.Empty);
		int playerCount = PlayerPrefs.GetInt(PREFS_PLAYER_COUNT + Query.instance.CurrentUser.id, 0);

		_PlayerSide mySide = (_PlayerSide)PlayerPrefs.GetInt(PREFS_PLAYER_SIDE + Query.instance.CurrentUser.id, 2);

		string sceneName = PlayerPrefs.GetString(PREFS_SCENE_NAME + Query.instance.CurrentUser.id, string.Empty);

		if (startBattleTime > 0 && mode == _GameMode.Multi && lastRoom != string.Empty
		    && playerCount > 0 && mySide != _PlayerSide.Neutral ) {
			Heap.GameMode = _GameMode.Multi;
			Heap.currentBattleType = (BattleType)PlayerPrefs.GetInt(PREFS_GAME_MULTIPLAYER_TYPE + Query.instance.CurrentUser.id, 0);
			Heap.playerCount = playerCount;
			Heap.side = mySide;
			Heap.currentMapName = sceneName;
			onLoginReconnect = true;

			// The result slots are built before reconnecting, from the saved count and side.
			Heap.CreateResultUsers(Heap.playerCount);
			Heap.FillCurrentUserResult(Heap.side, true);
			reconnect();
			return true;
		}

		return false;
	}

	public void OnFailedToConnectToPhoton(object parameters)
	{
		Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters);
	}

	/// <summary>
	/// Photon callback. In a bot battle, this client takes over the bots and restarts AI.
	/// </summary>
	public void OnMasterClientSwitched(PhotonPlayer player)
	{
		Debug.Log("You Are Now Master !");
		if (Heap.battleWithBot) {
			SwitchBot(RTMModel.enemyTanks);
			SwitchBot(RTMModel.allyTanks);
			AI.instance.RunAI();
			AI.instance.RunBot();
			AI.CanMoveAllyAndEnemy(true);
		}
	}

	/// <summary>
	/// Takes over only bot-driven vehicles that have towers: restarts them, sets up AI memory in
	/// Seek mode and marks them as owned here.
	/// </summary>
	private void SwitchBot(List<Tank> tanks)
	{
		foreach (Tank t in tanks) {
			if (t.tower == null) continue;

			if (!t.vehicle.multiplayerBot) continue;
			t.tower.Run();
			BuildManager.AddBotAIMemoryItems(t.tower, 0);
			t.vehicle.mem.mode = AI.AIBehavior.Seek;
			t.tower.RestartCoroutinesAfterInactive();
			t.tower.isMine = true;
		}
	}

	/// <summary>
	/// Fills result slots from Photon players; slot 0 stays the local user. With playerCount 4, one
	/// remote player and two bots: slot 1 gets the player, slots 2 and 3 are cleared, then the bots
	/// fill them.
	/// </summary>
	void ReloadUsersResult()
	{
		int count = 1;
		if (!Heap.awaitingPlayers) return;
		foreach (PhotonPlayer player in PhotonNetwork.playerList) {
			int playerId;
			if (!TryGetIntProperty(player, "#PID", out playerId)) continue;
			if (playerId != Query.instance.CurrentUser.id) {
				// Stops at the expected count, so extra room members never write past the slots.
				if (count >= Heap.playerCount) break;
				var user = Query.instance.usersResult[count];
				user.user.ID = playerId;
				user.user.Side = _PlayerSide.SideA;
				if (player.customProperties.ContainsKey("#B")) {
					user.user.Side = _PlayerSide.SideB;
				}

				int level;
				TryGetIntProperty(player, "#LVL", out level);
				user.user.Level = level;
				user.user.Name = player.name;
				user.user.IsBot = false;
				
				user.totalPowerUps.Clear();
				// Power-ups are read as "itemId,amount" until the first missing index. Bad entries
				// are skipped, and amounts are capped at 4.
				for(int i = 0; player.customProperties.ContainsKey("#PU" + i); i++) {
					string param = player.customProperties["#PU" + i] as string;
					if (param == null) continue;
					string[] parts = param.Split(',');
					int itemId;
					int amount;
					if (parts.Length < 2 || !int.TryParse(parts[0], out itemId) || !int.TryParse(parts[1], out amount)) continue;
					user.totalPowerUps.Add(new UserItem(playerId, 0, itemId, Mathf.Min(amount, 4)));
				}
				user.user.ClanName = player.customProperties["#CLANNAME"] as string ?? string.Empty;
				int clanLvl;
				TryGetIntProperty(player, "#CLANLVL", out clanLvl);
				user.user.ClanLvl = clanLvl;
				int battles;
				TryGetIntProperty(player, "#BATTLES", out battles);
				user.user.SyncPVPBattles = battles;
				count++;
			}
		}
		// Slots with no player are reset to empty values.
		for (int i = count; i < Heap.playerCount; i++) { 
			var user = Query.instance.usersResult[i];
			user.user.ID = 0;
			user.gameStatus.ForceExit = false;
			user.user.Level = 0;
			user.user.Side = _PlayerSide.SideA;
			user.user.Name = string.Empty;
			user.user.IsBot = false;
			user.totalPowerUps.Clear();
			user.user.ClanName = string.Empty;
			user.user.ClanLvl = 0;
			user.user.SyncPVPBattles = 0;
		}

		int localCount = count;
		if (Heap.battleWithBot) {
			int bCount = Heap.bots.Count;
			int bIndex = 0;
			if (Heap.bots.Count > 0) {
				// Bots fill only free slots and stop when either the slots or the bots run out.
				for (; localCount < Heap.playerCount && bIndex < bCount; localCount++, bIndex++) {
					var bot = Query.instance.usersResult[localCount];
					var rBot = Heap.bots[bIndex];
					bot.user.ID = rBot.user.ID;
					bot.user.Name = rBot.user.Name;
					bot.user.Level = rBot.user.Level;
					bot.user.IsBot = true;
					bot.user.Side = rBot.user.Side;
					bot.platformNum = rBot.platformNum;
				}
			}
		}
	}

	/// <summary>
	/// Only a boxed int counts. A missing key, other types or null properties give false and 0.
	/// </summary>
	private static bool TryGetIntProperty(PhotonPlayer player, string key, out int value)
	{
		object raw = player.customProperties != null ? player.customProperties[key] : null;
		if (raw is int) {
			value = (int)raw;
			return true;
		}
		value = 0;
		return false;
	}

	/// <summary>
	/// Photon callback. While waiting it refreshes the slots. In battle with reconnect, a returning
	/// player pauses the game to get back in sync; after the end, the player is asked to send
	/// results again.
	/// </summary>
	public void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		if (Heap.menu == _Menu.NetworkAwait) {
			ReloadUsersResult();                                      
		} else if (Heap.menu == _Menu.Battle) {
			
			int playerId;
			if (!TryGetIntProperty(player, "#PID", out playerId)) return;
			if (Heap.ENABLE_RECONNECT) {
				if (RTMModel.gameEndStatus == GameEndStatus.None) {
					pauseOnPlayerConnect = true;
					Debug.Log("BATTLE RECONNET: player connected " + playerId + " time: " + PhotonNetwork.time);
					UserBattleResult user = Query.instance.GetUserResultByID(playerId);
					if (user != null) {
						user.gameStatus.Disconnected = false;
						user.statistics.ConnectAgainCount += 1;
					} else {
						Debug.LogError("user ID: " + playerId + " not exist in result !!!");
					}

					StartCoroutine(WaitForRemotePlayerReceiveBattleInfo(player));
				} else {
					Debug.Log("BATTLE RECONNET: player connected after end battle : " + playerId);
					if(!playersConnectedAfterEndGame.Contains(playerId)) {
						playersConnectedAfterEndGame.Add(playerId);
					}
					// The request goes only to the player who rejoined after the battle ended.
					PhotonNetwork.RaiseEvent ((byte)_RoomEvent.REQUEST_RESULT, null, 
					                          true, NetworkInterface.GetRaiseEventOptions(player.ID)); //request results again
				}
			}

		}
	}
	
	/// <summary>
	/// Photon callback. In a running battle it checks for game end, then either hands the player's
	/// units to a bot or reports that the player left. While waiting it drops the search with a
	/// timeout.
	/// </summary>
	public void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		int playerId;
		bool hasPlayerId = TryGetIntProperty(player, "#PID", out playerId);
		Debug.Log("player disconnect:" + player.name + " / " + Heap.menu + " / gamestarted=" + Heap.GameStarted);
		if (Heap.menu == _Menu.Battle && hasPlayerId) {
			if (Heap.GameStarted && !Query.instance.waitForExchangeResults) {
				Query.instance.CheckEndGame();
				if (Heap.ENABLE_RECONNECT) {
					UserBattleResult user = Query.instance.GetUserResultByID(playerId);
					if (user != null) {
						Debug.Log("user force exit = " + user.gameStatus.ForceExit);
						// A player who chose to quit does not get a bot.
						if (!user.gameStatus.ForceExit) {
							user.gameStatus.Disconnected = true;
							NetworkInterface.Instance.EnableBotOnDisconnectedPlayer(player);
						}
					}
				} else {
					Query.instance.OthersSendLeaveGame(playerId);
				}
			} else if (Query.instance.waitForExchangeResults && !Query.instance.trySendResult) {
				UserBattleResult user = Query.instance.GetUserResultByID(playerId);
				if (user != null) {
					user.gameStatus.Disconnected = true;
				}
			}
		} else if (Heap.menu == _Menu.NetworkAwait) {
			ReloadUsersResult();
			Debug.Log("player disconnect:" + player.name);
			FightService.Instance.LeaveRoom(roomID);
			OnTimeout();
		}
	}

	/// <summary>
	/// Blocks input and clears attack and damage buffers of the returning player's units. The
	/// master also stops bot control of those units and makes planes and artillery wait for their
	/// stats.
	/// </summary>
	IEnumerator WaitForRemotePlayerReceiveBattleInfo(PhotonPlayer player)
	{
		RTMScreen.instance.BlockUITap(true);
		int userID;
		TryGetIntProperty(player, "#PID", out userID);
		Debug.Log("WaitForRemotePlayerReceiveBattleInfo :" + player.name + "/" + userID);
		VehicleNetwork[] netwObj = GameObject.FindObjectsOfType<VehicleNetwork>();
		RTMScreen.instance.AddMessage("player connecting...");

		foreach (VehicleNetwork unit in netwObj) {
			unit.ClearAttackAndDamageBuffersOfAgainConnectedUser(userID);
		}

		if (PhotonNetwork.isMasterClient) {
			NetworkInterface.Instance.DisableBotOnAgainConnectedUserUnits(userID, RTMModel.enemyTanks);
			NetworkInterface.Instance.DisableBotOnAgainConnectedUserUnits(userID, RTMModel.allyTanks);

			foreach (VehicleNetwork unit in netwObj) {
				UnitTower ut = unit.GetComponent<UnitTower>();
				if (ut != null) {
					if (ut.type == _TowerType.AirPlane || ut.type == _TowerType.ArtilleryGun) {
						ut.vn.waitForReceiveStatsOnConnect = true;
					}
				}
			}
		}

		// Waits up to 4 s of Photon time: from 100.0 it waits until 104.0 unless the pause flag
		// clears first.
		double timeToContinueGame = PhotonNetwork.time + 4;
		while (pauseOnPlayerConnect && PhotonNetwork.time < timeToContinueGame) {
			yield return null;
		}
		pauseOnPlayerConnect = false;
		RTMScreen.instance.BlockUITap(false);
	}

	/// <summary>
	/// Rebuilds bots and enemy units from server players with id 0 or below, converting each squad
	/// unit with a random crew and a default shell when none is set.
	/// </summary>
	public void CreateBotUnit()
	{
		Heap.bots.Clear();
		Heap.enemyUnits.Clear();
		foreach (GameRoomUserBattle userInfo in receivedRoom.players) {
			if (userInfo.userProfile.id <= 0) {
				UserBattleResult bot = new UserBattleResult(string.Empty);
				var userProfile = userInfo.userProfile;
				bot.user.Name = userProfile.name;
				bot.user.IsBot = true;
				// Post-decrement: the bot keeps the old id and the profile's id drops by one, so
				// -5 gives a bot ID of -5 and a profile id of -6.
				bot.user.ID = userProfile.id--;
				bot.user.Side = userInfo.side;
				bot.platformNum = 0;
				bot.user.Level = userProfile.level;
				// The clan comes from the first player on the bot's side, which may be the bot
				// itself.
				Clan clan = receivedRoom.players.First(c => c.side == bot.user.Side).userProfile.clan;
				bot.user.ClanName = clan != null ? clan.name : string.Empty;
				for (int i = 0; i < userInfo.squadUnits.Count; i++) {
					var serverUnit = userInfo.squadUnits[i];
					serverUnit.crew = 0;
					HangarUnit unit = Query.instance.UnitConvert(serverUnit);
					unit.crew = FightService.Instance.GetOrGenerateOpponentRandomCrew(0, null);
					if (unit.shell_type == null) {
						unit.shell_type = Query.instance.GetDefaultShell(unit.unit);
					}
					Heap.enemyUnits.Add(unit);
					bot.units.Add(new UnitBattleResult(unit.unit.name, serverUnit.id, unit.unit.maxHP, 
					                                   unit.unit.maxHP, unit.shell_num, serverUnit.extra_shell_num, 
					                                   0, 0, 0, 0, 
					                                   0, 0, 0, 0, 
					                                   unit.unit.type, 
					                                   unit.unit.id, unit.GetJSONStats(), serverUnit.power));
				}
				Heap.bots.Add(bot);
			}
		}
	}

	/// <summary>
	/// Slots are reloaded only when there is more than one player.
	/// </summary>
	public void CreateBotNew()
	{
		CreateBotUnit();
		if (Heap.playerCount > 1) {
			ReloadUsersResult();
		}
	}



	public void DestroyPhotonObjectsBeforeLoadScene(_DestroyPhotonObjects method, bool normalSend = true)
	{
		StartCoroutine(DestroyPhotonObjects(method, normalSend));
	}

	/// <summary>
	/// Destroys this client's Photon objects (skipped when its ID is -1), leaves the room and
	/// optionally applies the technical defeat, with 0.5 s between steps. Errors are ignored, so
	/// the start menu always loads.
	/// </summary>
	IEnumerator DestroyPhotonObjects(_DestroyPhotonObjects method, bool normalSend)
	{
		try {
			if (PhotonNetwork.connected && PhotonNetwork.player.ID != -1) {     
				PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player);
			}
		} catch (Exception) {
		}
		yield return new WaitForSeconds(0.5f);
		if (PhotonNetwork.connected && PhotonNetwork.room != null) {
			PhotonNetwork.LeaveRoom();
		}
		yield return new WaitForSeconds(0.5f);
		try {
			switch (method) {
			case _DestroyPhotonObjects.Normal:
				break;
			case _DestroyPhotonObjects.ForceExit:
				if (normalSend) {
					Query.instance.ApplyResultsByTechnicalDefeat();
				}
				break;
			}
		} catch (Exception) {
		}
		Heap.LoadStartMenu();
		
	}

	/// <summary>
	/// Returns true when no send is needed. Final results go out reliably as RESULT_GET, others as
	/// RESULT. Returns false when Photon rejects the event.
	/// </summary>
	public static bool SendOthersResult(bool final = false)
	{
		if (!Heap.isMultiAndNeedSend()) {
			return true;
		}
		
		_RoomEvent ev = final ? _RoomEvent.RESULT_GET : _RoomEvent.RESULT;
		// The payload is wrapped as {"users":[...]}.
		string resultMessage = "{\"users\":[" + NetworkInterface.UserResultsToString(
		                                                    Heap.currentResultUser, false, final) + "]}";

		if (!PhotonNetwork.RaiseEvent((byte)ev, resultMessage, final, NetworkInterface.GetRaiseEventOptions())) {
			Debug.LogError("cannot raise event");
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Gives an empty string with no bots. Otherwise, for example:
	/// [{"i":-3,"s":1,"p":0,"l":5,"n":"X","t":[11,12]}], with "t" listing each unit's default unit
	/// id.
	/// </summary>
	public static string BotParamsToString()
	{
		if (Heap.bots.Count == 0) {
			return string.Empty;
		}
		string result = "[";
		int count = 0;
		foreach (UserBattleResult bot in Heap.bots) {

			result += count == 0 ? string.Empty : ",";
			count++;
			result += "{\"i\":" + bot.user.ID + ",\"s\":" + (int)bot.user.Side + ",\"p\":" + bot.platformNum + ",\"l\":" + bot.user.Level + ",\"n\":\"" + bot.user.Name + "\",\"t\":[";
			int unitCount = 0;
			for (int i = 0; i < bot.units.Count; i++) {
				result += bot.units[i].defaultUnitID;
				result += unitCount == bot.units.Count - 1 ? string.Empty : ",";
				unitCount++;
			}
			result += "]}";
		}
		result += "]";
		return result;
	}

	/// <summary>
	/// Reverses BotParamsToString. Units with an unknown default id keep their default HP, name and
	/// class.
	/// </summary>
	public List<UserBattleResult> GetBotParams(string str)
	{
		List<UserBattleResult> result = new List<UserBattleResult>();
		JSONObject json = new JSONObject(str, false);

		for (int i = 0; i < json.list.Count; i++) {
			UserBattleResult userBot = new UserBattleResult(string.Empty);
			JSONObject botJson = json.list[i];
			userBot.user.ID = Convert.ToInt32(botJson.GetField("i").n);
			userBot.user.Name = botJson.GetField("n").str;
			userBot.user.Side = (_PlayerSide)(Convert.ToInt32(botJson.GetField("s").n));
			userBot.platformNum = Convert.ToInt32(botJson.GetField("p").n);
			userBot.user.Level = Convert.ToInt32(botJson.GetField("l").n);
			userBot.user.IsBot = true;

			JSONObject unitIds = botJson.GetField("t");
			for (int j = 0; j < unitIds.list.Count; j++) {
				UnitBattleResult unitParam = new UnitBattleResult();
				unitParam.defaultUnitID = Convert.ToInt32(unitIds.list[j].n);
				DefaultUnit defUnit = Query.instance.GetDefaultUnit(unitParam.defaultUnitID);
				if (defUnit != null) {
					unitParam.HP = defUnit.maxHP;
					unitParam.maxHP = defUnit.maxHP;
					unitParam.name = defUnit.name;
					unitParam.vehicleClass = (int) defUnit.type;
				}
				userBot.units.Add(unitParam);
			}
			result.Add(userBot);
		}
		return result;
	}

	/// <summary>
	/// Sent reliably, and only when there are bots.
	/// </summary>
	public static void SendBotParams()
	{
		string botParams = BotParamsToString();
		Debug.Log("botCount=" + Heap.bots.Count + "  bot params : " + botParams);
		if (botParams != string.Empty) PhotonNetwork.RaiseEvent((byte)_RoomEvent.BOT_PARAMS, botParams, 
		                                                       true, NetworkInterface.GetRaiseEventOptions());
	}

	public bool RoomExist(string rName)
	{
		// False outside the lobby, since the room list comes from the lobby.
		return PhotonNetwork.insideLobby && PhotonNetwork.GetRoomList().Any(room => room.name == rName);
	}

	public void DelayedLeaveRoom()
	{
		// Leaves the room after 2 seconds.
		StartCoroutine(delayedLeaveRoom(2));
	}

	IEnumerator delayedLeaveRoom(float sec)
	{
		yield return new WaitForSeconds(sec);
		PhotonNetwork.LeaveRoom();
	}

	//BATTLE
	public void RaiseEventLoadScene()
	{
		// Tells the others, reliably, to load the battle scene; the payload is 0.
		PhotonNetwork.RaiseEvent((byte)_RoomEvent.LOAD_SCENE, 0, true, NetworkInterface.GetRaiseEventOptions());
	}

	public void OnGUI()
	{
		if (!Heap.isDev) return;
	}

	/// <summary>
	/// Raises onRoomChanged only when it has subscribers.
	/// </summary>
	private void OnRoomChanged()
	{
		if (onRoomChanged != null) {
			onRoomChanged();
		}
	}

	/// <summary>
	/// Raises onTimeout only when it has subscribers; it ends a search that failed or ran out of
	/// time.
	/// </summary>
	private void OnTimeout()
	{
		if (onTimeout != null) {
			onTimeout();
		}
	}
	#endregion
}
