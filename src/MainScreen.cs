using UnityEngine;

/// <summary>
/// The main screen: the base and the campaign map.
/// </summary>
public class MainScreen : MonoBehaviour
{
	public static MainScreen instance;

	/// <summary>
	/// The zone the campaign map shows.
	/// </summary>
	public int campaignZone;

	private void Awake()
	{
		instance = this;
	}

	public void ShowCampaignMapAndSwitchToZone(int zoneId)
	{
		campaignZone = zoneId;
	}
}
