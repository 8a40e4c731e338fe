using System;

/// <summary>
/// The arena's calls to the server.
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
