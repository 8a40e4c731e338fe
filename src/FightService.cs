using System;
using System.Collections.Generic;
using Tanks;

/// <summary>
/// The arena's calls. The latest BattleRequestResult from the server stays in the cache; the gold
/// spent and the counters change on the client as they did on the server.
/// </summary>
public class FightService : AbstractService
{
	private static FightService instance;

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
}
