using System;

/// <summary>
/// The radar: the attacks on the player's defenders.
/// </summary>
public class RadarService : AbstractService
{
	private static RadarService instance;

	public static RadarService Instance
	{
		get
		{
			return instance ?? (instance = new RadarService());
		}
	}

	protected RadarService()
	{
	}

	/// <summary>
	/// The battle log, newest first; the server counts the entries as seen.
	/// </summary>
	public void ListZonesBattleLogs(Action onComplete, Action<UserBattleLog[]> onSuccess, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		NetworkHelper.SendReceiveData<UserBattleLog[]>("ListZonesBattleLogs", "{}", delegate(UserBattleLog[] logs, string str)
		{
			ProcessAction(onComplete);
			ProcessAction(onSuccess, logs);
		}, onError, onFail);
	}
}
