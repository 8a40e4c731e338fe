using System;
using System.Collections.Generic;
using Tanks;

/// <summary>
/// Crew promotion at the officer school.
/// </summary>
public class CrewService : AbstractService
{
	private static CrewService instance;

	public static CrewService Instance
	{
		get { return instance ?? (instance = new CrewService()); }
	}

	protected CrewService()
	{
	}

	/// <summary>
	/// Merges two crews of one tier at its top level: the primary one goes up a tier, starting at
	/// its first level, and the secondary one leaves (and its tank). The player pays the primary's
	/// evolve price.
	/// </summary>
	public void Evolve(UserCrew primary, UserCrew secondary, Action onComplete = null, Action<RequestResult> onSuccess = null, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		int price = primary.GetEvolvePrice();
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("p", string.Empty + primary.id);
		data.Add("s", string.Empty + secondary.id);
		NetworkHelper.SendReceiveData<RequestResult>("EvolveCrew", JsonHelper.ToJson(data), delegate(RequestResult result, string str)
		{
			ProcessAction(onComplete);
			UserCrew promoted = JsonHelper.JsonTo<UserCrew>(str);
			primary.tier = promoted.tier;
			primary.level = promoted.level;
			primary.levelProgress = promoted.levelProgress;
			Query.instance.userCrews.Remove(secondary);
			foreach (HangarUnit unit in Query.instance.Units)
			{
				if (unit.crew == secondary)
				{
					unit.crew = null;
					ProcessAction(unit.onChanged);
				}
			}
			Query.instance.CurrentUser.money -= price;
			Query.instance.MoneyChanged();
			ProcessAction(onSuccess, result);
		}, onError, onFail);
	}
}
