/*
 * A popup for one locked zone that lists its buildings, shows the bonuses of the selected one, and
 * offers to unlock the zone for gold or by finishing a campaign. Show creates the popup from its
 * prefab, stores the zone id and refresh callback, and hands SetData to Init. SetData fills the
 * building list and preselects the first building, and each selection rebuilds the bonus grid
 * through AddBuildingBonuses. Unlocking buys the required zones one at a time: UnlockZone buys the
 * head of zonesToUnlock, and OnResult drops that head and calls UnlockZone again until the list is
 * empty or a purchase fails.
 */
using System;
using System.Collections.Generic;
using Tanks;
using UnityEngine;
using Object = UnityEngine.Object;

public class BuildingUnlockSlotPopup : UIMenu
{
	public UILabel zoneNameLabel;

	public UILabel zoneNumLabel;

	public UITable buildingListTable;

	public UIScrollView buildingListScrollView;

	public UIGrid buildingBonusGrid;

	public UIScrollView buildingBonusScroll;

	public GameObject hintSpawnPoint;

	public UISprite selectionSprite;

	public UILabel ORlabel;

	public UIButton unlockForGoldButton;

	public UISprite completeCampaignButton;

	public UILabel unlockPriceLabel;

	public UILabel unlockLevelLabel;

	public UILabel unlockCampaignLabel;

	public GameObject buildingBonusPrefab;

	public GameObject buildingListPrefab;

	public GameObject plusSprite;

	/// <summary>
	/// The building whose bonuses are listed and whose hint OnInfoClick opens. It is set to the
	/// first list item in SetData and replaced by the clicked item.
	/// </summary>
	private Building selectedBuilding;

	private Action refreshCallback;

	private HintMenu currentHint;

	private int zoneId;

	/// <summary>
	/// Zone ids still to buy, in order. OnResult sets it to null after an error, which ends the
	/// purchase chain.
	/// </summary>
	private List<int> zonesToUnlock;

	public void Awake()
	{
	}

	public void OnDestroy()
	{
	}

	public static void Show(int zoneId, Action refreshCallback)
	{
		(Object.FindObjectOfType(typeof(TopMenu)) as TopMenu).Show(false, false, true, true);
		GameObject popupObject = UIMenu.Create<UIRoot, BuildingUnlockSlotPopup>("GUI/popups/buildings/BuildingUnlockSlotPopup", Vector4.zero);
		BuildingUnlockSlotPopup instance = popupObject.GetComponent<BuildingUnlockSlotPopup>();
		// Both fields are set before Init is given SetData, so they are already in place whenever
		// SetData runs.
		instance.zoneId = zoneId;
		instance.refreshCallback = refreshCallback;
		instance.Init(instance.SetData);
	}

	private void SetData()
	{
		int campaignIdByZoneId = Query.instance.GetCampaignIdByZoneId(zoneId);
		// Zone 1 gets the area title, and any other zone gets a district title numbered zoneId -
		// 1. For example, zoneId 3 shows district 2.
		zoneNameLabel.text = ((zoneId != 1) ? string.Format(Localization.Get("buildingPopup.district"), zoneId - 1) : Localization.Get("worldMap.area1"));
		zoneNumLabel.text = (zoneId - 1).ToString();
		UIUtility.ClearUIGridOrTable(buildingListTable.transform);
		int buildingCount = 0;
		Zone zone = Query.instance.GetZone(zoneId);
		// The levels come from config entry 1 and are indexed with the same i as zone.buildingIds,
		// so the two arrays are read as parallel. A level of 0 or less falls back to level 1
		// below.
		int[] buildingLevels = Query.instance.GetZoneConfig(zoneId)[1].buildingIds;
		for (int i = 0; i < zone.buildingIds.Length; i++)
		{
			// Buildings of type id 14 are not listed and do not count toward buildingCount.
			if (zone.buildingIds[i] == 14)
			{
				continue;
			}
			// A plus sprite goes before every listed building except the first, so three buildings
			// render as building + building + building.
			if (buildingCount != 0)
			{
				GameObject plus = NGUITools.AddChild(buildingListTable.gameObject, plusSprite);
				plus.SetActive(true);
			}
			Building buildingByLevel = Query.instance.GetBuildingByLevel((buildingLevels[i] > 0) ? buildingLevels[i] : 1, (BuildingType)zone.buildingIds[i]);
			GameObject listItem = NGUITools.AddChild(buildingListTable.gameObject, buildingListPrefab);
			// Clicking moves the selection sprite under the clicked item, closes any open hint and
			// rebuilds the bonus grid for that building.
			UIEventListener.Get(listItem).onClick += delegate(GameObject g)
			{
				selectionSprite.transform.position = g.transform.position;
				selectionSprite.transform.localPosition = new Vector3(selectionSprite.transform.localPosition.x, selectionSprite.transform.localPosition.y - 12f, selectionSprite.transform.localPosition.z);
				if (currentHint != null)
				{
					currentHint.Close();
				}
				selectedBuilding = g.GetComponent<BuildingRenderer>().GetBuilding();
				AddBuildingBonuses();
			};
			listItem.GetComponent<BuildingRenderer>().SetData(buildingByLevel);
			buildingCount++;
		}
		buildingListTable.GetComponent<UICenterOnChild>().Recenter();
		buildingListTable.Reposition();
		// Child 0 is always a building item because plus sprites only go between items, so the
		// first building is preselected.
		if (buildingListTable.transform.childCount > 0)
		{
			selectionSprite.transform.position = buildingListTable.transform.GetChild(0).position;
			selectionSprite.transform.localPosition = new Vector3(selectionSprite.transform.localPosition.x, selectionSprite.transform.localPosition.y - 13f, selectionSprite.transform.localPosition.z);
			selectedBuilding = buildingListTable.transform.GetChild(0).GetComponent<BuildingRenderer>().GetBuilding();
			AddBuildingBonuses();
		}
		unlockLevelLabel.text = zone.forLevel.ToString();
		// The OR label and the campaign button appear only when the zone is not locked by campaign
		// progress and has a campaign id above 0.
		ORlabel.gameObject.SetActive(!CampaignUtils.IsLockedByCampaignProgress(zoneId) && campaignIdByZoneId > 0);
		completeCampaignButton.gameObject.SetActive(!CampaignUtils.IsLockedByCampaignProgress(zoneId) && campaignIdByZoneId > 0);
		unlockCampaignLabel.text = campaignIdByZoneId.ToString();
		int unlockPrice = CampaignUtils.GetUnlockPrice(zoneId);
		unlockPriceLabel.text = unlockPrice.ToString();
		// The gold button is disabled when gold is below the price. For example, a price of 500
		// with 499 gold leaves it disabled.
		unlockForGoldButton.isEnabled = Query.instance.CurrentUser.gold >= unlockPrice;
	}

	private void AddBuildingBonuses()
	{
		// Old bonus rows are removed first. Afterwards the grid is repositioned and the scroll
		// view reset, so the list starts at the top for every selection.
		UIUtility.ClearUIGridOrTable(buildingBonusGrid.transform);
		List<PairValue<string, int>> buildingBonusList = BuildingHelper.GetBuildingBonusList(selectedBuilding);
		foreach (PairValue<string, int> item in buildingBonusList)
		{
			AddBuildingBonus(item.Value1, item.Value2);
		}
		buildingBonusGrid.Reposition();
		buildingBonusScroll.ResetPosition();
	}

	private void AddBuildingBonus(string text, int value)
	{
		GameObject bonus = NGUITools.AddChild(buildingBonusGrid.gameObject, buildingBonusPrefab);
		bonus.GetComponent<BuildingPopupBonusRenderer>().SetData(text, value);
		// The anchors stretch each row across the scroll view's width, with the right edge pulled
		// in by 2 units.
		bonus.GetComponent<UIWidget>().rightAnchor.Set(buildingBonusScroll.transform, 1f, -2f);
		bonus.GetComponent<UIWidget>().leftAnchor.Set(buildingBonusScroll.transform, 0f, 0f);
	}

	/// <summary>
	/// This hides UIMenu.Close rather than overriding it, so only calls made through a
	/// BuildingUnlockSlotPopup reference reach this TopMenu call.
	/// </summary>
	public new void Close()
	{
		(Object.FindObjectOfType(typeof(TopMenu)) as TopMenu).Show(false, false, false, false);
		base.Close();
	}

	public void OnInfoClick()
	{
		if (currentHint != null)
		{
			currentHint.Close();
		}
		// The hint title is the localized building type name, and the description uses the same
		// key with "desc" appended.
		currentHint = HintMenu.Show(hintSpawnPoint, Localization.Get(selectedBuilding.typeEnum.ToString()), Localization.Get(selectedBuilding.typeEnum + "desc"), null);
	}

	public void UnlockButtonClick()
	{
		// The wait screen goes up before the first purchase, and the popup closes right away.
		// Later purchases continue through OnResult.
		zonesToUnlock = CampaignUtils.GetRequiredZonesList(zoneId);
		ActionScreen.Show(Localization.Get("WAIT"), string.Empty);
		UnlockZone();
		Close();
	}

	private void UnlockZone()
	{
		// When the list is null or empty the chain ends and the wait screen is hidden.
		if (zonesToUnlock == null || zonesToUnlock.Count == 0)
		{
			ActionScreen.Hide();
		}
		else
		{
			// Only the head of the list is bought per call. Its result arrives in OnResult.
			Query.instance.BuyZone(Query.instance.GetZone(zonesToUnlock[0]), OnResult);
		}
	}

	public void CompleteCampaignButtonClick()
	{
		MainScreen.instance.ShowCampaignMapAndSwitchToZone(zoneId);
		Close();
	}

	private void OnResult(string result)
	{
		// On an error a warning is shown and the list is cleared, so the next UnlockZone call only
		// hides the wait screen. refreshCallback runs after every result, success or failure. For
		// example, with [4, 5]: zone 4 is bought and removed, zone 5 is bought and removed, then
		// the empty list ends the chain.
		if (result != null)
		{
			WarningMenu.Show(Localization.Get(result), string.Empty, "Ok");
			zonesToUnlock = null;
		}
		if (refreshCallback != null)
		{
			refreshCallback();
		}
		if (zonesToUnlock != null && zonesToUnlock.Count > 0)
		{
			zonesToUnlock.RemoveAt(0);
		}
		UnlockZone();
	}
}
