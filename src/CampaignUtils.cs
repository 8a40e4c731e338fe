using System.Collections.Generic;
using System.Linq;
using Tanks;

/// <summary>
/// The districts' unlock rules: a district opens for gold after those before it, or by playing its
/// campaign once the campaign before it is finished; the player's progress in the campaigns of the
/// zones, whose missions are played in order.
/// </summary>
public static class CampaignUtils
{
	/// <summary>
	/// The zone's campaign cannot be played yet: the one before it is not finished.
	/// </summary>
	public static bool IsLockedByCampaignProgress(int zoneId)
	{
		return Query.instance.GetCampaignIdByZoneId(zoneId) > Query.instance.zones.Count(z => IsZoneCampaignFinished(z.id)) + 1;
	}

	/// <summary>
	/// The zones still locked up to this one, in order: each is bought before the next.
	/// </summary>
	public static List<int> GetRequiredZonesList(int zoneId)
	{
		List<int> list = new List<int>();
		foreach (Zone zone in Query.instance.zones)
		{
			if (zone.id <= zoneId && Query.instance.GetUserBuildingsByZone(zone.id).Count == 0)
			{
				list.Add(zone.id);
			}
		}
		return list;
	}

	/// <summary>
	/// The gold of all the zones that open with this one.
	/// </summary>
	public static int GetUnlockPrice(int zoneId)
	{
		int price = 0;
		foreach (int id in GetRequiredZonesList(zoneId))
		{
			price += Query.instance.GetZone(id).gold;
		}
		return price;
	}

	public static bool IsZoneCampaignFinished(int zoneId)
	{
		return FinishedMissions(zoneId) >= Query.instance.zones.Find(z => z.id == zoneId).missions;
	}

	public static bool IsZoneCampaignMissionFinished(int zoneId, int mission)
	{
		return FinishedMissions(zoneId) >= mission;
	}

	private static int FinishedMissions(int zoneId)
	{
		int[] campaign = Query.instance.CurrentUser.campaign;
		return zoneId <= campaign.Length ? campaign[zoneId - 1] : 0;
	}
}
