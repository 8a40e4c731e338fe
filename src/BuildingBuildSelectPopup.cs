/*
 * Shows a popup for picking which building to construct on an empty slot, and starts that
 * construction. Show opens the popup, stores the slot and callbacks, and fills a centered,
 * scrollable list with one renderer per candidate building. When the centered entry changes, the
 * UICenterOnChildExt index event reads that entry's building and redraws the price, time,
 * production type and bonus panel. OnBuildClick checks the money limit, the construction queue and
 * the user's money, in that order, before sending the build request. OnBuild refreshes the caller
 * on success and closes the popup either way.
 */
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class BuildingBuildSelectPopup : UIMenu
{
	public UILabel zoneNameLabel;
	public UIGrid buildingListGrid;
	public UIScrollView buildingListScrollView;

	public UILabel buildPriceLabel;
	public UILabel buildTimeLabel;
	public UILabel productionTypeLabel;
	public UISprite productionTypeIcon;
	public UIButton buildButton;
	public UIGrid buildingBonusGrid;
	public UIScrollView buildingBonusScroll;
    public GameObject hintSpawnPoint;

	public GameObject buildingListPrefab;
	public GameObject buildingBonusPrefab;
    /// <summary>
    /// The building at the centered list entry; OnIndexUpdateInItemTable sets it and the build,
    /// gold-build and info actions read it.
    /// </summary>
    private Building selectedBuilding;
    private UserBuilding selectedSlot;
    private System.Action refreshCallback;
	private HintMenu currentHint;

    private System.Action onBeginnerPackClick;

	/// <summary>
	/// Subscribes to the grid's centering event; OnDestroy removes the same handler so the
	/// component does not keep a reference to a destroyed popup.
	/// </summary>
	public void Awake()
	{
		buildingListGrid.GetComponent<UICenterOnChildExt>().onIndexUpdate += OnIndexUpdateInItemTable;
	}

    public void OnDestroy()
    {
        buildingListGrid.GetComponent<UICenterOnChildExt>().onIndexUpdate -= OnIndexUpdateInItemTable;
    }

    public static void Show(List<Building> buildings, UserBuilding selectedSlot, System.Action refreshCallback, System.Action onBeginnerPackClick = null)
    {
        (FindObjectOfType(typeof(TopMenu)) as TopMenu).Show(false, false, true, true);

        // The fields must be assigned before Init runs its callback, because SetData and later
        // clicks read selectedSlot and the callbacks.
        GameObject popupObject = Create<UIRoot, BuildingBuildSelectPopup>("GUI/popups/buildings/BuildingBuildSelectPopup", Vector4.zero);
        BuildingBuildSelectPopup instance = popupObject.GetComponent<BuildingBuildSelectPopup>();
        instance.selectedSlot = selectedSlot;
        instance.refreshCallback = refreshCallback;
        instance.onBeginnerPackClick = onBeginnerPackClick;
        instance.Init(delegate ()
        {
            instance.SetData(buildings);
        });
    }

	private void SetData(List<Building> buildings)
	{
        // Zone 1 gets its own area name, and other zones get a district number one lower, so zone
        // 3 shows as district 2.
        zoneNameLabel.text = 
            selectedSlot.zone == 1 ? Localization.Get("worldMap.area1") : string.Format(Localization.Get("buildingPopup.district"), selectedSlot.zone - 1);

		UIUtility.ClearUIGridOrTable(buildingListGrid.transform);
		int index = 0;
		foreach(Building building in buildings)
		{
            // Copies the counter so each click handler centers on its own entry rather than on the
            // counter's final value.
            int localIndex = index;
            Building localBuilding = building;
			GameObject listItem = NGUITools.AddChild(buildingListGrid.gameObject, buildingListPrefab);

			UIEventListener.Get(listItem).onClick += delegate(GameObject g)
			{
				buildingListGrid.GetComponent<UICenterOnChildExt>().CenterOn(localIndex, true);
			};

			listItem.GetComponent<BuildingRenderer>().SetData(localBuilding, false);

			index++;
		}

		// Recenters on the rebuilt list so that one entry is centered and its details can be
		// shown.
		buildingListGrid.GetComponent<UICenterOnChildExt>().Recenter(false);
	}

	private void OnIndexUpdateInItemTable(int index, int count)
	{
		// Closes any open hint, because it describes the building that was centered before.
		if (currentHint != null)
			currentHint.Close();

		selectedBuilding = buildingListGrid.transform.GetChild(index).GetComponent<BuildingRenderer>().GetBuilding();

		buildTimeLabel.text = BuildingHelper.FormatTime(selectedBuilding.buildingTime * 60000d);
		buildPriceLabel.text = "" + selectedBuilding.buildingPrice;
		productionTypeIcon.spriteName = BuildingHelper.GetResourceImageByBuildingType(selectedBuilding.typeEnum);
		productionTypeLabel.text = Localization.Get("" + selectedBuilding.typeEnum + "_shortDesc");

		AddBuildingBonuses();
	}

	private void AddBuildingBonuses()
	{
		UIUtility.ClearUIGridOrTable(buildingBonusGrid.transform);

		List<PairValue<string, int>> bonusList = BuildingHelper.GetBuildingBonusList(selectedBuilding);

		foreach(PairValue<string, int> value in bonusList)
			AddBuildingBonus(value.Value1, value.Value2);

		buildingBonusGrid.Reposition();
		buildingBonusScroll.ResetPosition();
	}

	private void AddBuildingBonus(string text, int value)
	{
		GameObject target = NGUITools.AddChild(buildingBonusGrid.gameObject, buildingBonusPrefab);
		target.GetComponent<BuildingPopupBonusRenderer>().SetData(text, value);
	}

	public void OnBuildClick()
	{
		List<UserBuilding> constructing = Query.instance.GetConstructingUserBuildings();
	    User currentUser = Query.instance.CurrentUser;

	    bool isBeginnerPackSaleActive = !currentUser.FlagIsSet(Flags.BeginnerPack) && currentUser.GetBeginnerSecondsLeft() > 0;
	    // Extra workers can still be offered only while the queue limit is below 3.
	    bool canAddWorker = Query.instance.GetBuildingQueueLimit() < 3;

		// The checks run in priority order: a price above the money limit is refused outright, a
		// full queue comes next, and only then does a lack of money lead to the gold offer.
		if(selectedBuilding.buildingPrice > Query.instance.LimitMoney)
		{
			Message.Show(Localization.Get("buildingsCommon.priceGreaterThenLimitInfo"), null, true);
		}
		else if(constructing.Count >= Query.instance.GetBuildingQueueLimit())
		{
		    if (canAddWorker)
		    {
		        // The first argument is the negation of whether the beginner pack sale is active.
		        BuildingAddWorkerPopup.Show(!isBeginnerPackSaleActive, null, onBeginnerPackClick);
		    }
		    else
		    {
		        // With no worker left to add, the popup offers the cheapest construction to
		        // finish: with acceleration prices 40, 25 and 60, the one costing 25 is chosen.
		        UserBuilding cheapest = constructing[0];
		        foreach (UserBuilding building in constructing)
		        {
		            if (building.GetAccelerationPrice() < cheapest.GetAccelerationPrice())
		            {
		                cheapest = building;
		            }
		        }
		        ConstructionQueuePopup.Show(cheapest, null);
		    }
		}
        else if(selectedBuilding.buildingPrice > Query.instance.CurrentUser.GetMoney())
        {
            // Offers to cover only the missing money with gold: a price of 500 with 320 money
            // passes 180.
            BuildingActionForGoldPopup.Show(selectedBuilding.buildingPrice - Query.instance.CurrentUser.GetMoney(), "buildingsCommon.build", OnGoldBuild);
        }
        else
        {
            Query.instance.Build(selectedSlot, selectedBuilding.typeEnum, OnBuild);
        }
	}

    private void OnGoldBuild()
    {
        Query.instance.Build(selectedSlot, selectedBuilding.typeEnum, OnBuild, true);
    }

	/// <summary>
	/// A non-null result is a localization key for an error. The error path closes without calling
	/// refreshCallback, and the success path refreshes the caller first.
	/// </summary>
	public void OnBuild(string result)
	{
		if(result != null)
		{
			WarningMenu.Show(Localization.Get(result), string.Empty, "Ok");
            Close();
			return;
		}

		if(refreshCallback != null)
			refreshCallback();

		Close();
	}

	public void Close()
	{
		(FindObjectOfType(typeof(TopMenu)) as TopMenu).Show(false, false, false);
		base.Close();
	}

	public void OnInfoClick()
	{
		if(currentHint != null)
			currentHint.Close();

		currentHint = HintMenu.Show(hintSpawnPoint, Localization.Get("" + selectedBuilding.typeEnum), Localization.Get("" + selectedBuilding.typeEnum + "desc"));
	}

	public void OnLeftArrowClick()
	{
		buildingListGrid.GetComponent<UICenterOnChildExt>().ScrollLeft();
	}

	public void OnRightArrowClick()
	{
		buildingListGrid.GetComponent<UICenterOnChildExt>().ScrollRight();
	}
}
