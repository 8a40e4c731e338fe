using System;
using System.Collections.Generic;
using System.Linq;
using Tanks;

/// <summary>
/// The server's battle rooms: finding one for the squad, its state, starting the battle (against
/// people or bots) and leaving it. Every request names the player ("user").
/// </summary>
public class FightService : AbstractService
{
	private static FightService instance;

	private static readonly Random random = new Random();

	public static FightService Instance
	{
		get
		{
			return instance ?? (instance = new FightService());
		}
	}

	protected FightService()
	{
	}

	private static string Request(Dictionary<string, object> values)
	{
		values["user"] = Query.instance.CurrentUser.id;
		return JsonHelper.ToJson(values);
	}

	/// <summary>
	/// A room of the mission type for the squad: an open one whose power is within deltaPower of
	/// the squad's (the server adds up its tanks' power), or a new one.
	/// </summary>
	public void GetRoom(int type, int power, int deltaPower, List<int> units, Action<string> onFail, Action<GameRoom> onComplete, Action<RequestResult> onError)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values["t"] = type;
		values["d"] = deltaPower;
		values["u"] = units.Where(u => u != 0).ToArray();
		NetworkHelper.SendReceiveData<GameRoom>("GetRoom", Request(values), delegate(GameRoom room, string data)
		{
			ProcessAction(onComplete, room);
		}, onError, onFail);
	}

	/// <summary>
	/// The room as the server has it now; "ERRBATTLENOROOM" when it is gone.
	/// </summary>
	public void GetRoomState(int roomId, int deltaPower, Action<string> onFail, Action<RequestResult> onComplete, Action<RequestResult> onError)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values["r"] = roomId;
		values["d"] = deltaPower;
		NetworkHelper.SendReceiveData<RequestResult>("GetRoomState", Request(values), delegate(RequestResult result, string data)
		{
			ProcessAction(onComplete, result);
		}, onError, onFail);
	}

	/// <summary>
	/// The room the player should wait in, from the server: their own, or a fuller open one of its
	/// kind whose power is near; the player then enters it (NetworkMenu.CreateOrJoinRoom).
	/// </summary>
	public void FindProperRoom(BattleType type, int power, int tier, int userId, int clanId)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values["user"] = userId;
		values["p"] = power;
		NetworkHelper.SendReceiveData<RequestResult>("FindProperRoom", JsonHelper.ToJson(values), delegate(RequestResult result, string data)
		{
			NetworkMenu.instance.OnGameReceive(result);
			NetworkMenu.instance.CreateOrJoinRoom(NetworkMenu.receivedRoom);
		}, null, null);
	}

	/// <summary>
	/// The master's start of the room's battle: the room closes.
	/// </summary>
	public void StartBattle(int roomId)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values["r"] = roomId;
		NetworkHelper.SendReceiveData<RequestResult>("StartBattle", Request(values), null, null, null);
	}

	/// <summary>
	/// A battle of the squad against an opponent's defence.
	/// </summary>
	public void StartBattle(List<int> units, int? opponentId, int zone, Action<string> onFail, Action<RequestResult> onComplete, Action<RequestResult> onError)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values["u"] = units.Where(u => u != 0).ToArray();
		values["o"] = opponentId;
		values["z"] = zone;
		NetworkHelper.SendReceiveData<RequestResult>("StartBattle", Request(values), delegate(RequestResult result, string data)
		{
			ProcessAction(onComplete, result);
		}, onError, onFail);
	}

	/// <summary>
	/// Starts the room's battle; withBot fills the free places with bots first. The answer is the room.
	/// </summary>
	public void StartSyncPvPGame(bool withBot, int roomId, Action<string> onFail, Action<RequestResult> onComplete, Action<RequestResult> onError)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values["r"] = roomId;
		values["b"] = withBot;
		NetworkHelper.SendReceiveData<RequestResult>("StartSyncPvPGame", Request(values), delegate(RequestResult result, string data)
		{
			ProcessAction(onComplete, result);
		}, onError, onFail);
	}

	/// <summary>
	/// The battle against the bots of the room begins.
	/// </summary>
	public void StartDeathMatchWithBot(int roomId)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values["r"] = roomId;
		NetworkHelper.SendReceiveData<RequestResult>("StartDeathMatchWithBot", Request(values), null, null, null);
	}

	/// <summary>
	/// Takes the player out of the room; started says the battle was on (the player gives it up).
	/// </summary>
	public void LeaveRoom(int roomId, bool started = false, string reason = "", Action onComplete = null)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values["r"] = roomId;
		values["s"] = started;
		values["m"] = reason;
		NetworkHelper.SendReceiveData<RequestResult>("LeaveRoom", Request(values), delegate
		{
			ProcessAction(onComplete);
		}, null, null);
	}

	/// <summary>
	/// Removes a room the player has left for another.
	/// </summary>
	public void KillRoom(int roomId)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values["r"] = roomId;
		NetworkHelper.SendReceiveData<RequestResult>("KillRoom", Request(values), null, null, null);
	}

	/// <summary>
	/// A room for the player and an ally (allyId) as one team. The answer is the room.
	/// </summary>
	public void TeamPrepare(int type, int power, int allyId, List<int> units, Action<string> onFail, Action<RequestResult> onComplete, Action<RequestResult> onError)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values["t"] = type;
		values["a"] = allyId;
		values["u"] = units.Where(u => u != 0).ToArray();
		NetworkHelper.SendReceiveData<RequestResult>("TeamPrepare", Request(values), delegate(RequestResult result, string data)
		{
			ProcessAction(onComplete, result);
		}, onError, onFail);
	}

	/// <summary>
	/// A crew for an opponent's tank: of the catalogue crew crewId, or of a random one for 0
	/// (of the tier when given).
	/// </summary>
	public UserCrew GetOrGenerateOpponentRandomCrew(int crewId, int? tier)
	{
		List<Crew> crews = Query.instance.crews.FindAll(c => crewId != 0 ? c.id == crewId : !tier.HasValue || c.tier == tier.Value);
		if (crews.Count == 0)
		{
			return null;
		}
		Crew crew = crews[random.Next(crews.Count)];
		return new UserCrew { crewId = crew.id, name = crew.name, level = 1, tier = crew.tier, side = crew.side };
	}
}
