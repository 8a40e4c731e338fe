using System;
using System.Collections.Generic;

/// <summary>
/// The clan's requests. On success onComplete runs, then onGet with the data; the caller changes
/// the local state.
/// </summary>
public class ClanService : AbstractService
{
	private static ClanService instance;

	public static ClanService Instance
	{
		get
		{
			return instance ?? (instance = new ClanService());
		}
	}

	protected ClanService()
	{
	}

	public void GetClanPlayersByClanId(int clanId, Action onComplete = null, Action<ClanMember[]> onGet = null, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("i", clanId);
		Send("GetClanPlayersByClanId", dictionary, onComplete, onGet, onError, onFail);
	}

	/// <summary>
	/// One more place, paid from the treasury.
	/// </summary>
	public void BuyClanPlace(Action onComplete = null, Action<RequestResult> onGet = null, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		Send("BuyClanPlace", new Dictionary<string, object>(), onComplete, onGet, onError, onFail);
	}

	/// <summary>
	/// Money and gold of the player into the treasury.
	/// </summary>
	public void AddClanTreasury(int money, int gold, Action onComplete = null, Action<RequestResult> onGet = null, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("m", money);
		dictionary.Add("g", gold);
		Send("AddClanTreasury", dictionary, onComplete, onGet, onError, onFail);
	}

	public void KickClanMember(int userId, Action onComplete = null, Action<RequestResult> onGet = null, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("u", userId);
		Send("KickClanMember", dictionary, onComplete, onGet, onError, onFail);
	}

	/// <summary>
	/// The member becomes the owner, the player a controller.
	/// </summary>
	public void ChangeClanOwner(int userId, Action onComplete = null, Action<RequestResult> onGet = null, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("u", userId);
		Send("ChangeClanOwner", dictionary, onComplete, onGet, onError, onFail);
	}

	public void LeaveClan(Action onComplete = null, Action<RequestResult> onGet = null, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		Send("LeaveClan", new Dictionary<string, object>(), onComplete, onGet, onError, onFail);
	}

	/// <summary>
	/// Invites the player of that name into the player's clan.
	/// </summary>
	public void InviteToClan(string name, Action onComplete = null, Action<RequestResult> onGet = null, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("n", name);
		Send("InviteToClan", dictionary, onComplete, onGet, onError, onFail);
	}

	private void Send<T>(string method, Dictionary<string, object> dictionary, Action onComplete, Action<T> onGet, Action<RequestResult> onError, Action<string> onFail)
	{
		NetworkHelper.SendReceiveData<T>(method, JsonHelper.ToJson(dictionary), delegate(T data, string str)
		{
			ProcessAction(onComplete);
			ProcessAction(onGet, data);
		}, onError, onFail);
	}
}
