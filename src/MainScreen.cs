using UnityEngine;

/// <summary>
/// The game's main screen, under every popup; the popups reach it through instance.
/// </summary>
public class MainScreen : UIMenu
{
	public static MainScreen instance;

	public static MainScreen Show()
	{
		MainScreen menu = Create<UIRoot, MainScreen>("GUI/MainScreen", Vector4.zero).GetComponent<MainScreen>();
		menu.Init();
		return menu;
	}

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The gold shop.
	/// </summary>
	public void ShowGold()
	{
		PurchaseMenu.Show(true);
	}

	/// <summary>
	/// The money shop, for resources.
	/// </summary>
	public void ShowResource()
	{
		PurchaseMenu.Show(false);
	}

	public void ShowMain()
	{
		Debug.Log("MainScreen: main view");
	}

	public void ShowRatingMenu()
	{
		Debug.Log("MainScreen: arena rating");
	}

	public void ShowCampaignMap()
	{
		Debug.Log("MainScreen: campaign map");
	}

	public void ShowCampaignMapAndSwitchToZone(int zoneId)
	{
		Debug.Log("MainScreen: campaign map, zone " + zoneId);
	}

	public void StartSelectionUnits()
	{
		Debug.Log("MainScreen: squad selection");
	}
}
