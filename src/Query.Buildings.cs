using System;
using System.Collections.Generic;
using Tanks;

/// <summary>
/// The buildings, zones and tank upgrades: the catalogue's rules and the player's actions on them.
/// </summary>
public partial class Query
{
	/// <summary>
	/// What a building action answers: the buildings it changed or made, and the player's resources.
	/// </summary>
	private class BuildingReply
	{
		public List<UserBuilding> buildings;
		public User user;
	}

	public List<Upgrade> upgrades;

	/// <summary>
	/// The levels of a zone's buildings (in buildingIds, slot by slot) at each stage: locked, then
	/// unlocked.
	/// </summary>
	public List<Zone> zoneConfigs;

	/// <summary>
	/// The most money the player can hold: the headquarters' storage.
	/// </summary>
	public double LimitMoney
	{
		get
		{
			UserBuilding headQuarters = userBuildings.Find(b => b.type == BuildingType.HeadQuarters);
			return headQuarters == null ? 0d : headQuarters.GetBuilding().storageSize;
		}
	}

	public int UpgradeDropPrice
	{
		get { return Settings.Get<int>(Def.UpgradeDropPrice); }
	}

	/// <summary>
	/// The constructions still running; one whose time is up counts no more, as the server finishes
	/// it at the next action.
	/// </summary>
	public List<UserBuilding> GetConstructingUserBuildings()
	{
		return userBuildings.FindAll(b => b.IsUnderConstruction() && b.SecondsLeftToNextLevel() > 0d);
	}

	public int GetBuildingQueueLimit()
	{
		return CurrentUser.workers;
	}

	public Zone GetZone(int id)
	{
		return zones.Find(z => z.id == id);
	}

	public List<Zone> GetZoneConfig(int zoneId)
	{
		return zoneConfigs.FindAll(z => z.id == zoneId);
	}

	public int GetCampaignIdByZoneId(int zoneId)
	{
		Zone zone = GetZone(zoneId);
		return zone == null ? 0 : zone.campaign;
	}

	/// <summary>
	/// The gold for money that is short: 250 at 100 a gold costs 3.
	/// </summary>
	public int GoldForMoney(double money)
	{
		return (int)Math.Ceiling(Math.Max(0d, money) / Settings.Get<double>(Def.MoneyPerGold));
	}

	/// <summary>
	/// The gold for parts that are short.
	/// </summary>
	public int ProductionPrice(int details)
	{
		return (int)Math.Ceiling(Math.Max(0, details) / Settings.Get<double>(Def.DetailsPerGold));
	}

	/// <summary>
	/// The upgrades of the tanks of a type and tier.
	/// </summary>
	public Upgrade UpgradeGet(int type, int tier)
	{
		return upgrades.Find(u => u.type == type && u.tier == tier);
	}

	/// <summary>
	/// Builds type on the slot: the next level of the same type, level 1 of another type on open
	/// ground, and Ground demolishes. forGold pays the money that is short in gold.
	/// onResult gets null or the error key.
	/// </summary>
	public void Build(UserBuilding slot, BuildingType type, Action<string> onResult, bool forGold = false)
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("b", slot.id);
		request.Add("t", (int)type);
		request.Add("g", forGold);
		SendBuildingAction("Build", request, delegate { onResult(null); }, onResult);
	}

	/// <summary>
	/// onStart runs as the request goes.
	/// </summary>
	public void Collect(UserBuilding building, Action onStart, Action<string> onResult)
	{
		if (onStart != null)
		{
			onStart();
		}
		SendBuildingAction("Collect", BuildingRequest(building), delegate { onResult(null); }, onResult);
	}

	/// <summary>
	/// Finishes the construction for gold.
	/// </summary>
	public void Accelerate(UserBuilding building, Action<string> onResult)
	{
		SendBuildingAction("Accelerate", BuildingRequest(building), delegate { onResult(null); }, onResult);
	}

	/// <summary>
	/// Uses one speed-up item on the construction: the server takes the item's minutes (param) off.
	/// </summary>
	public void AccelerateByItem(UserItem item, UserBuilding building, float param, Action onStart, Action<RequestResult> onSuccess, Action<RequestResult> onError)
	{
		if (onStart != null)
		{
			onStart();
		}
		Dictionary<string, object> request = BuildingRequest(building);
		request.Add("i", item.itemId);
		SendBuildingAction("AccelerateByItem", request, delegate(RequestResult result)
		{
			item.amount--;
			onSuccess(result);
		}, delegate(string error) { onError(new RequestResult { ErrorKey = error }); });
	}

	/// <summary>
	/// Stops the construction; half its price comes back, up to LimitMoney.
	/// </summary>
	public void CancelBuilding(UserBuilding building, Action<string> onResult)
	{
		SendBuildingAction("CancelBuilding", BuildingRequest(building), delegate { onResult(null); }, onResult);
	}

	/// <summary>
	/// Unlocks the zone for its gold; its buildings join the player's.
	/// </summary>
	public void BuyZone(Zone zone, Action<string> onResult)
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("z", zone.id);
		SendBuildingAction("BuyZone", request, delegate { onResult(null); }, onResult);
	}

	/// <summary>
	/// Hires one more worker for the QueueGold setting's gold.
	/// </summary>
	public void BuyWorker(Action<string> onResult)
	{
		SendBuildingAction("BuyWorker", new Dictionary<string, object>(), delegate { onResult(null); }, onResult);
	}

	private static Dictionary<string, object> BuildingRequest(UserBuilding building)
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("b", building.id);
		return request;
	}

	/// <summary>
	/// The reply's buildings update the player's ones with their id (the objects stay, so screens
	/// holding them see the change) or join them; its resources replace the player's.
	/// An error key or a failure goes to onError.
	/// </summary>
	private void SendBuildingAction(string method, Dictionary<string, object> request, Action<RequestResult> onSuccess, Action<string> onError)
	{
		NetworkHelper.SendReceiveData<RequestResult>(method, JsonHelper.ToJson(request), delegate(RequestResult result, string data)
		{
			BuildingReply reply = JsonHelper.JsonTo<BuildingReply>(data);
			foreach (UserBuilding changed in reply.buildings)
			{
				UserBuilding building = userBuildings.Find(b => b.id == changed.id);
				if (building == null)
				{
					userBuildings.Add(changed);
					continue;
				}
				building.type = changed.type;
				building.level = changed.level;
				building.endTime = changed.endTime;
				building.collectTime = changed.collectTime;
				building.removable = changed.removable;
			}
			CurrentUser.money = reply.user.money;
			CurrentUser.gold = reply.user.gold;
			CurrentUser.details = reply.user.details;
			CurrentUser.workers = reply.user.workers;
			MoneyChanged();
			BuildingQueueChanged();
			onSuccess(result);
		}, delegate(RequestResult result) { onError(result.ErrorKey); }, onError);
	}
}
