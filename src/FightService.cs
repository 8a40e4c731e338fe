using System.Collections.Generic;
using System.Linq;
using System;
using Tanks;

/// <summary>
/// The arena's calls and the server's battle rooms. The latest BattleRequestResult from the server stays in the cache; the gold
/// spent and the counters change on the client as they did on the server.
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

	/// <summary>
	/// The ladder as it stands: the player's place, the opponents offered and the defenders.
	/// </summary>
	public void ListBattleOpponents(Action<BattleRequestResult> onSuccess, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		NetworkHelper.SendReceiveData<BattleRequestResult>("ListBattleOpponents", "{}", delegate(BattleRequestResult result, string str)
		{
			AddCache(typeof(BattleRequestResult), result);
			ProcessAction(onSuccess, result);
		}, onError, onFail);
	}

	/// <summary>
	/// Other opponents: free while the day's free scans last, then for BattleScanAttemptsCost gold.
	/// </summary>
	public void ScanForBattleOpponents(Action onComplete, Action<BattleRequestResult> onSuccess, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		NetworkHelper.SendReceiveData<BattleRequestResult>("ScanForBattleOpponents", "{}", delegate(BattleRequestResult result, string str)
		{
			User user = Query.instance.CurrentUser;
			if (user.battlesScan >= (int)Settings.Get<JSONObject>(Def.BattleScanMaxFreeAttempts).n)
			{
				user.gold -= (int)Settings.Get<JSONObject>(Def.BattleScanAttemptsCost).n;
				Query.instance.MoneyChanged();
			}
			user.battlesScan++;
			AddCache(typeof(BattleRequestResult), result);
			ProcessAction(onComplete);
			ProcessAction(onSuccess, result);
		}, onError, onFail);
	}

	/// <summary>
	/// The day's battle attempts again, once a day; the answer's data is the gold taken.
	/// </summary>
	public void BuyBattleAttempts(Action onComplete, Action<RequestResult> onSuccess, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		NetworkHelper.SendReceiveData<RequestResult>("BuyBattleAttempts", "{}", delegate(RequestResult result, string str)
		{
			User user = Query.instance.CurrentUser;
			user.gold -= int.Parse(result.Data);
			user.battlesCount = 0;
			user.battlesLastTime = Query.LocalTimeToServer(Query.GetTimeNow());
			Query.instance.MoneyChanged();
			ProcessAction(onComplete);
			ProcessAction(onSuccess, result);
		}, onError, onFail);
	}

	/// <summary>
	/// Ends the cooldown after a battle; the answer's data is the gold taken.
	/// </summary>
	public void ResetBattleCooldown(Action onComplete, Action<RequestResult> onSuccess, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		NetworkHelper.SendReceiveData<RequestResult>("ResetBattleCooldown", "{}", delegate(RequestResult result, string str)
		{
			User user = Query.instance.CurrentUser;
			user.gold -= int.Parse(result.Data);
			user.battleTime = 0;
			Query.instance.MoneyChanged();
			ProcessAction(onComplete);
			ProcessAction(onSuccess, result);
		}, onError, onFail);
	}

	/// <summary>
	/// The reward of a new best place (best), else the day's reward of the place held; onSuccess gets the gold given.
	/// </summary>
	public void ClaimBattleReward(bool best, Action<int> onSuccess, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("best", best);
		NetworkHelper.SendReceiveData<RequestResult>("ClaimBattleReward", JsonHelper.ToJson(request), delegate(RequestResult result, string str)
		{
			User user = Query.instance.CurrentUser;
			int reward = int.Parse(result.Data);
			user.gold += reward;
			if (best)
			{
				user.battleBestReward = 0;
			}
			else
			{
				user.battleDailyRewardTime = Query.LocalTimeToServer(Query.GetTimeNow());
			}
			Query.instance.MoneyChanged();
			ProcessAction(onSuccess, reward);
		}, onError, onFail);
	}

	/// <summary>
	/// The tanks that defend the player's place.
	/// </summary>
	public void SetBattleSquad(int[] squad, Action onSuccess, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("squad", squad);
		NetworkHelper.SendReceiveData<RequestResult>("SetBattleSquad", JsonHelper.ToJson(request), delegate(RequestResult result, string str)
		{
			Query.instance.CurrentUser.battleSquad = new List<int>(squad);
			ProcessAction(onSuccess);
		}, onError, onFail);
	}

	/// <summary>
	/// The player's arena rating; the answer is kept a minute in the cache (GetCache).
	/// </summary>
	public void GetUserBattleState(Action onStart, Action<UserBattleStateRequestResult> onComplete, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		ProcessAction(onStart);
		NetworkHelper.SendReceiveData<UserBattleStateRequestResult>("GetUserBattleState", "{}", delegate(UserBattleStateRequestResult result, string data)
		{
			AddCache(typeof(UserBattleStateRequestResult), result, 1d);
			ProcessAction(onComplete, result);
		}, onError, onFail);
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
	/// A battle of the squad against an opponent's defence: one of the day's attempts, and the cooldown starts.
	/// </summary>
	public void StartBattle(List<int> units, int? opponentId, int zone, Action<string> onFail, Action<RequestResult> onComplete, Action<RequestResult> onError)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values["u"] = units.Where(u => u != 0).ToArray();
		values["o"] = opponentId;
		values["z"] = zone;
		NetworkHelper.SendReceiveData<RequestResult>("StartBattle", Request(values), delegate(RequestResult result, string data)
		{
			User user = Query.instance.CurrentUser;
			user.battlesCount++;
			user.battleTime = Query.LocalTimeToServer(Query.GetTimeNow());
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
