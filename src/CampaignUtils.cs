/// <summary>
/// The player's progress in the campaigns of the zones, whose missions are played in order.
/// </summary>
public static class CampaignUtils
{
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
