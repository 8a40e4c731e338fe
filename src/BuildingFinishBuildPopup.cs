/*
 * Shows a building under construction, with its remaining time, progress, finish price and
 * next-level bonuses, and lets the user finish it with gold, cancel it, or spend construction
 * speed-up items. SetData fills the normal view from the next-level building, and UpdateTime
 * recomputes time, progress and prices. Update calls UpdateTime every half second and closes the
 * popup once construction is over. OnShowSpeedBoostClick switches to a second container, where
 * SetSpeedUpData lists the user's construction items and preselects one. OnItemSelect stores that
 * item's config, which UpdateTime uses to draw the projected bonus bar and OnUseSpeedBoostClick
 * sends with the acceleration request.
 */
using System;
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class BuildingFinishBuildPopup : UIMenu
{
	private const int SPEED_UP_ITEMS_PER_PAGE = 6;
	/// <summary>
	/// The interval, in seconds, between timer refreshes in Update.
	/// </summary>
	private const float fxUpdateFrequency = .5f;

	public UILabel zoneNameLabel;
	public UILabel finishPriceLabel;
	public UILabel buildTimeLabel;
	public UILabel productionTypeLabel;
	public UISprite productionTypeIcon;
	public UIButton finishButton;
	public UIGrid buildingBonusGrid;
	public UIScrollView buildingBonusScroll;
	public UIWidget buildingRendererContainer;
	public ProgressBar buildProgressBar;
    public GameObject hintSpawnPoint;

	public GameObject buildingPrefab;
	public GameObject buildingBonusPrefab;

	public UIWidget normalContainer;
	public UIWidget speedUpContainer;
    public UIButton speedUpButton;
	public UILabel speedUpTimeDecreaseLabel;
	public UILabel speedUpRemainingTimeLabel;
	public ProgressBar speedUpProgressBar;
    public UISprite speedUpBonusProgress;
    public UIButton speedUpLeftArrow;
    public UIButton speedUpRightArrow;
    public UIGrid speedUpItemGrid;
    public UIScrollView speedUpItemScrollView;
    public UILabel speedUpFinishPriceLabel;
    public UIButton speedUpFinishButton;
    public UISprite speedUpUseItemButtonContainer;
	public UILabel noSpeedUpLabel;

    public GameObject itemPrefab;

	private BuildingRenderer buildingRenderer;
	private UserBuilding building;
	private System.Action refreshCallback;
	private HintMenu currentHint;
    private UserItem selectedItem;
    /// <summary>
    /// The config of the selected speed-up item. Its param is compared with times in minutes, and
    /// it stays null until an item is selected.
    /// </summary>
    private ItemConfig selectedItemConfig;

    /// <summary>
    /// Time gathered since the last timer refresh, compared against fxUpdateFrequency.
    /// </summary>
    private float fxUpdateTime;
    private int index;

	public void Awake()
	{
		GameObject buildingObject = NGUITools.AddChild(buildingRendererContainer.gameObject, buildingPrefab);
		buildingRenderer = buildingObject.GetComponent<BuildingRenderer>();

        // The speed-up grid's centering event drives the visibility of the arrows. OnDestroy
        // removes the same handler.
        speedUpItemGrid.GetComponent<UICenterOnChildExt>().onIndexUpdate += OnIndexUpdateInTable;

        NGUIToolsExt.BringForwardInParent(buildingRendererContainer.gameObject, buildingRenderer.gameObject);
	}

    public void OnDestroy()
    {
        speedUpItemGrid.GetComponent<UICenterOnChildExt>().onIndexUpdate -= OnIndexUpdateInTable;
    }

	public static void Show(UserBuilding building, System.Action refreshCallback = null)
	{
		(FindObjectOfType(typeof(TopMenu)) as TopMenu).Show(false, false, true, true);

		GameObject popupObject = Create<UIRoot, BuildingFinishBuildPopup>("GUI/popups/buildings/BuildingFinishBuildPopup", Vector4.zero);
		BuildingFinishBuildPopup instance = popupObject.GetComponent<BuildingFinishBuildPopup>();
		instance.building = building;
		instance.refreshCallback = refreshCallback;
		instance.Init(instance.SetData);
	}

	private void SetData()
	{
		Building buildingCurLvl = building.GetBuilding();
		Building buildingNxtLvl = building.GetBuildingNextLevel();

        zoneNameLabel.text = 
            building.zone == 1 ? Localization.Get("worldMap.area1") : string.Format(Localization.Get("buildingPopup.district"), building.zone - 1); 

		// The renderer, icon and bonuses show the level being built rather than the current one.
		buildingRenderer.SetData(buildingNxtLvl, false);


		productionTypeIcon.spriteName = BuildingHelper.GetResourceImageByBuildingType(buildingNxtLvl.typeEnum);
		productionTypeLabel.text = Localization.Get("" + buildingCurLvl.typeEnum + "_shortDesc");


		AddBuildingBonuses();

		UpdateTime();
	}

	private void AddBuildingBonuses()
	{
		UIUtility.ClearUIGridOrTable(buildingBonusGrid.transform);

		List<PairValue<string, int>> bonusList =
			BuildingHelper.GetBuildingBonusList(building.GetBuildingNextLevel());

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

	private void Update()
	{
		if(building == null)
			return;

		fxUpdateTime += Time.deltaTime;

		if(fxUpdateTime >= fxUpdateFrequency)
		{
            // Closes the popup once the building is no longer under construction or its time has
            // run out, so the popup never shows a finished build.
            if (!building.IsUnderConstruction() || building.SecondsLeftToNextLevel() <= 0)
            {
			    Close();
                return;
            }

            // Subtracts the interval instead of resetting to zero, so refreshes stay on a
            // half-second cadence even when frames are uneven.
            fxUpdateTime -= fxUpdateFrequency;

			UpdateTime();
		}
	}

	private void UpdateTime()
	{
		double remainingTime = building.SecondsLeftToNextLevel();
		// buildingTime is in minutes, so it is multiplied by 60 to match the remaining seconds:
		// with 10 minutes and 150 seconds left, progress is 1 - 150/600 = 0.75.
		float progress = 1 - (float)(remainingTime) / (float)(building.GetBuildingNextLevel().buildingTime * 60);

		speedUpRemainingTimeLabel.text = buildTimeLabel.text = BuildingHelper.FormatTime(remainingTime * 1000);

		buildProgressBar.UpdateProgress(progress);

		speedUpProgressBar.UpdateProgress(progress);
		speedUpFinishPriceLabel.text = finishPriceLabel.text = "" + building.GetAccelerationPrice();

        if (selectedItemConfig != null)
        {
		    // Both values are in minutes, so the item's share of the whole build is param /
		    // buildingTime. With a 5-minute item on a 10-minute build, the share is 0.5, which is
		    // then clamped to 1 - 0.75 = 0.25 so the bar ends at full.
		    float bonusInPercentage = selectedItemConfig.param / (float)building.GetBuildingNextLevel().buildingTime;
            speedUpBonusProgress.transform.localScale = new Vector3(Mathf.Clamp(bonusInPercentage, 0, 1 - progress), 1, 1);
        }
        else
        {
            speedUpBonusProgress.transform.localScale = new Vector3(0, 1, 1);            
        }

        // A timer that reaches exactly zero closes the popup right away rather than waiting for
        // Update's next check.
        if (remainingTime == 0)
        {
            Close();
        }
	}

	public void OnInstantFinishClick()
	{
	    // Sends the acceleration request only if the user has enough gold. Otherwise it opens the
	    // purchase menu instead.
	    if (Query.instance.CurrentUser.gold >= building.GetAccelerationPrice())
	        Query.instance.Accelerate(building, OnFinishResult);
	    else
	        PurchaseMenu.Show(true);
	}

	public void Close()
	{
		(FindObjectOfType(typeof(TopMenu)) as TopMenu).Show(false, false, false);
        base.Close();
	}

	public void OnFinishResult(string result)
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

	public void OnInfoClick()
	{
		if(currentHint != null)
			currentHint.Close();

		currentHint = HintMenu.Show(hintSpawnPoint, Localization.Get("" + building.GetBuilding().typeEnum), Localization.Get("" + building.GetBuilding().typeEnum + "desc"));
	}

	public void OnCancelClick()
	{
		string text = Localization.Get("cancelBuildPopup.text");
		// Cancelling refunds half of the next-level price, so the warning is added when that
		// refund would go over the money limit. With a price of 1000, money of 9800 and a limit of
		// 10000, 500 + 9800 > 10000, so the warning is shown.
		if(building.GetBuildingNextLevel().buildingPrice * 0.5 + Query.instance.CurrentUser.GetMoney() > Query.instance.LimitMoney)
			text += "\n\n" + Localization.Get("cancelBuildPopup.limitWarning");
		// Declining the dialog reopens a fresh popup for the same building. Confirming sends the
		// cancel request.
		Action onCancelCallback = () => Show(building, refreshCallback);
		DialogScreen.Show(text, Localization.Get("cancelBuildPopup.title"), () => Query.instance.CancelBuilding(building, OnCancelResult), onCancelCallback);
		
		// This popup closes while the dialog is shown, which is why OnCancelResult does not close
		// anything.
		Close();
	}

	public void OnCancelResult(string result)
	{
		if(result != null)
		{
			WarningMenu.Show(Localization.Get(result), string.Empty, "Ok");
			return;
		}

		if(refreshCallback != null)
			refreshCallback();
	}

    public void OnShowSpeedBoostClick()
    {
        normalContainer.gameObject.SetActive(false);
        speedUpContainer.gameObject.SetActive(true);
        SetSpeedUpData();
    }

    private void SetSpeedUpData()
    {
        UIUtility.ClearUIGridOrTable(speedUpItemGrid.transform);
        Dictionary<int, UserItem> userItems = ItemService.Instance.ListUserUserItems();
        Dictionary<UserItem, ItemParameters> speedUpItems = new Dictionary<UserItem, ItemParameters>();
        // Keeps only items of the Construction type, looking up each item's parameters by its id.
        foreach (UserItem item in userItems.Values)
        {
            ItemParameters currentParameters;
            ItemService.Instance.GetItemParametersByItemId(item.itemId, out currentParameters);
            if (currentParameters.type != UserItem.Type.Construction)
                continue;
            speedUpItems.Add(item, currentParameters);
        }
        // With no usable items, the popup hides the arrows and the use button and shows the empty
        // label instead.
        if (speedUpItems.Count == 0)
        {
            noSpeedUpLabel.gameObject.SetActive(true);
            speedUpLeftArrow.gameObject.SetActive(false);
            speedUpRightArrow.gameObject.SetActive(false);
            speedUpUseItemButtonContainer.gameObject.SetActive(false);
            return;
        }
        speedUpUseItemButtonContainer.gameObject.SetActive(true);
        noSpeedUpLabel.gameObject.SetActive(false);
        GameObject itemObject;
        bool selected = false;
        GameObject selectedObject = null;
        int index = 0;
        int selectedIndex = 0;
        foreach (UserItem item in speedUpItems.Keys)
        {
            UserItem localItem = item;
            ItemParameters itemParameters = speedUpItems[item];
            itemObject = NGUITools.AddChild(speedUpItemGrid.gameObject, itemPrefab);
            itemObject.GetComponent<ItemRenderer>().SetData(item.itemId, item.amount, () => OnItemSelect(localItem));
            // Each item becomes the provisional choice until one whose duration covers the
            // remaining time is found. With 900 seconds left, items of 5 and 20 minutes pick the
            // 20-minute item, since 1200 ≥ 900. If no item is long enough, the last one listed
            // stays selected.
            if (!selected)
            {
                if (itemParameters.itemConfig.param * 60 >= building.SecondsLeftToNextLevel())
                    selected = true;
                selectedObject = itemObject;
                selectedItem = localItem;
                selectedIndex = index;
            }
            index++;
        }
        if (selectedObject != null)
        {
            // Checks the chosen item's toggle and applies it through OnItemSelect, which sets
            // selectedItemConfig and redraws the bonus bar.
            selectedObject.GetComponent<UIToggle>().Set(true);
            OnItemSelect(selectedItem);
        }
        speedUpItemGrid.Reposition();
        speedUpItemScrollView.ResetPosition();
        // Centers on the first entry, then steps right once per index to bring the preselected
        // item to the center.
        speedUpItemGrid.GetComponent<UICenterOnChildExt>().CenterOn(0, false);
        for (int i = 0; i < selectedIndex; i++)
        {
            speedUpItemGrid.GetComponent<UICenterOnChildExt>().ScrollRight();
        }
		speedUpFinishButton.gameObject.SetActive(selectedItem != null);
    }

    public void OnBackClick()
    {
        normalContainer.gameObject.SetActive(true);
		speedUpContainer.gameObject.SetActive(false);
    }

    public void OnUseSpeedBoostClick()
    {
        Query.instance.AccelerateByItem(selectedItem, building, selectedItemConfig.param, null, OnAccelerate, OnError);
    }

    void OnAccelerate(RequestResult rr)
    {
        // An item at or above the instant threshold finishes the build, so the completion popup is
        // opened.
        if (selectedItemConfig.param >= ItemHelper.InstantConstruction)
            BuildingCompletePopup.Show(building, null);

        // Rebuilds the item list so the amounts and the choice reflect the item just used.
        SetSpeedUpData();

        if (refreshCallback != null)
            refreshCallback();
    }

    void OnError(RequestResult rr)
    {
        WarningMenu.Show(Localization.Get(rr.ErrorKey), string.Empty, "Ok");
    }

    private void OnItemSelect(UserItem item)
    {
        selectedItem = item;
        ItemParameters currentParameters;
        ItemService.Instance.GetItemParametersByItemId(item.itemId, out currentParameters);
        selectedItemConfig = currentParameters.itemConfig;
        speedUpUseItemButtonContainer.gameObject.SetActive(true);

        // Durations below the instant threshold are shown as a time reduction. Anything at or
        // above it is shown as an instant build.
        speedUpTimeDecreaseLabel.text = selectedItemConfig.param < ItemHelper.InstantConstruction
                                            ? BuildingHelper.FormatTimeSpeedUp(selectedItemConfig.param)
                                            : Localization.Get("instantFinishPopup.instantBuild");
        // Redraws the timer and the projected bonus bar for the newly selected item.
        UpdateTime();
    }

    public void OnLeftClick()
    {
        speedUpItemGrid.GetComponent<UICenterOnChildExt>().ScrollLeft();
    }

    public void OnRightClick()
    {
        speedUpItemGrid.GetComponent<UICenterOnChildExt>().ScrollRight();
    }

    private void OnIndexUpdateInTable(int index, int size)
    {
		UICenterOnChildExt centerOnChild = speedUpItemGrid.GetComponent<UICenterOnChildExt>();
		// The last index that can be centered, after the right constraint: with 5 items and a
		// right constraint of 2, it is 2. At index 1 the right arrow shows, and at index 2 it
		// hides.
		int rightLimit = speedUpItemGrid.GetChildList().Count - 1 - centerOnChild.rightConstraint;
		speedUpLeftArrow.gameObject.SetActive(index > centerOnChild.leftConstraint);
        speedUpRightArrow.gameObject.SetActive(index < rightLimit && rightLimit > 1);
    }
}
