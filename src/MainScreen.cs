using UnityEngine;

/// <summary>
/// The main scene's screen; the campaign map and the squad selection open over it.
/// </summary>
public class MainScreen : UIMenu
{
	public static MainScreen instance;

	public GameObject campaignMap;

	private void Awake()
	{
		instance = this;
		campaignMap.SetActive(false);
	}

	/// <summary>
	/// The main view: the map hidden and the popups over the screen closed.
	/// </summary>
	public void ShowMain()
	{
		campaignMap.SetActive(false);
		foreach (UIMenu menu in FindObjectsOfType<UIMenu>())
		{
			if (menu != this && !(menu is TopMenu))
			{
				menu.Close();
			}
		}
	}

	public void ShowCampaignMap()
	{
		campaignMap.SetActive(true);
	}

	/// <summary>
	/// The squad for the network battle chosen in Heap.currentMultiPlayerBattleType.
	/// </summary>
	public void StartSelectionUnits()
	{
		SelectionUnits.Show();
	}
}
