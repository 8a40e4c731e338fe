/*
 * Popup that builds one chosen building type in one chosen slot. Show creates it from a prefab
 * path, stores the building, slot and callbacks, and passes SetData to Init, which fills the
 * labels, the renderer and the bonus list. The build button checks the money limit, then the
 * construction queue, then the player's money, in that order. It either opens another popup or
 * sends the build request. OnBuild closes the popup in every case, showing the error first if
 * there is one, otherwise running the refresh callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Tanks;

public class BuildingBuildPredefinedPopup : UIMenu
{
    public UILabel zoneNameLabel;
    public UILabel buildPriceLabel;
    public UILabel buildTimeLabel;
    public UILabel productionTypeLabel;
    public UISprite productionTypeIcon;
    public UIButton buildButton;

    public UIGrid buildingBonusGrid;
    public UIScrollView buildingBonusScroll;

    public UIWidget buildingRendererContainer;
    public GameObject hintSpawnPoint;

    public GameObject buildingPrefab;
    public GameObject buildingBonusPrefab;
    private BuildingRenderer buildingRenderer;
    private Building building;
    private UserBuilding selectedSlot;

    private Action refreshCallback;
    
    HintMenu currentHint = null;

    private Action onBeginnerPackClick;

    public void Awake()
    {
        // The renderer is created as a child of its container and brought forward within that
        // parent, so SetData can use it later.
        var buildingObject = NGUITools.AddChild(buildingRendererContainer.gameObject, buildingPrefab);
        buildingRenderer = buildingObject.GetComponent<BuildingRenderer>();
        NGUIToolsExt.BringForwardInParent(buildingRendererContainer.gameObject, buildingRenderer.gameObject);
    }

    public static void Show(Building building, UserBuilding selectedSlot, Action refreshCallback, Action onBeginnerPackClick = null)
    {
        GameObject popupObject = Create<UIRoot, BuildingBuildPredefinedPopup>("GUI/popups/buildings/BuildingBuildPredefinedPopup");
        var instance = popupObject.GetComponent<BuildingBuildPredefinedPopup>();
        instance.building = building;
        instance.selectedSlot = selectedSlot;
        instance.refreshCallback = refreshCallback;
        instance.onBeginnerPackClick = onBeginnerPackClick;
        instance.Init(instance.SetData);
    }

    private void SetData()
    {
        // Zone 1 shows the area name, and every other zone shows a district number one lower, so
        // zone 3 displays district 2.
        zoneNameLabel.text = (selectedSlot.zone == 1 ? Localization.Get("worldMap.area1") : string.Format(Localization.Get("buildingPopup.district"), selectedSlot.zone - 1));
        buildingRenderer.SetData(building, false);

        // buildingTime is scaled by 60 * 1000 before formatting, so a value of 5 is passed as
        // 300000.
        buildTimeLabel.text = BuildingHelper.FormatTime(building.buildingTime * 60 * 1000);
        buildPriceLabel.text = string.Empty + building.buildingPrice;
        productionTypeIcon.spriteName = BuildingHelper.GetResourceImageByBuildingType(building.typeEnum);
        productionTypeLabel.text = Localization.Get(building.typeEnum + "_shortDesc");

        AddBuildingBonuses();

        buildButton.isEnabled = true;
    }

    private void AddBuildingBonuses()
    {
        // Clearing first keeps a repeated SetData from stacking bonus rows. Reposition and
        // ResetPosition after the loop lay out the new rows and scroll back to the start.
        buildingBonusGrid.transform.ClearUIGridOrTable();

        var bonusList = BuildingHelper.GetBuildingBonusList(building);
        foreach (PairValue<string, int> bonus in bonusList)
        {
            AddBuildingBonus(bonus.Value1, bonus.Value2);
        }

        buildingBonusGrid.Reposition();
        buildingBonusScroll.ResetPosition();
    }

    private void AddBuildingBonus(string text, int value)
    {
        var buildingBonus = NGUITools.AddChild(buildingBonusGrid.gameObject, buildingBonusPrefab);
        var buildBonusRenderer = buildingBonus.GetComponent<BuildingPopupBonusRenderer>();
        buildBonusRenderer.SetData(text, value);
    }
    
    public void OnInfoClick()
    {
        // Any earlier hint is closed, so at most one hint from this popup stays open.
        if (currentHint != null)
        {
            currentHint.Close();
        }

        currentHint = HintMenu.Show(hintSpawnPoint, Localization.Get(building.typeEnum + ""), Localization.Get(building.typeEnum + "desc"));
    }

    public void OnBuildClick()
    {
        List<UserBuilding> constructing = Query.instance.GetConstructingUserBuildings();
        User user = Query.instance.CurrentUser;

        bool isBeginner = !user.FlagIsSet(Flags.BeginnerPack) && user.GetBeginnerSecondsLeft() > 0;
        // While the queue limit is below 3, a full queue offers the add-worker popup. At 3 or
        // more, it opens the queue popup for the building with the lowest acceleration price.
        bool openBuilderPopupAllowed = Query.instance.GetBuildingQueueLimit() < 3;

        // Because this check comes first, a price over LimitMoney is refused even when the queue
        // is also full.
        if (building.buildingPrice > Query.instance.LimitMoney)
        {
            Message.Show(Localization.Get("buildingsCommon.priceGreaterThenLimitInfo"));
        }
        else if (constructing.Count >= Query.instance.GetBuildingQueueLimit())
        {
            if (openBuilderPopupAllowed)
            {
                BuildingAddWorkerPopup.Show(!isBeginner, null, onBeginnerPackClick);
            }
            else
            {
                // This branch needs a limit of at least 3 and at least that many constructing
                // buildings, so constructing[0] exists.
                UserBuilding fastestBuilding = constructing[0];
                foreach (var queued in constructing)
                {
                    if (queued.GetAccelerationPrice(0) < fastestBuilding.GetAccelerationPrice(0))
                    {
                        fastestBuilding = queued;
                    }
                }

                ConstructionQueuePopup.Show(fastestBuilding);
            }
        }
        else if (building.buildingPrice > Query.instance.CurrentUser.GetMoney())
        {
            // The popup gets the shortfall: a price of 500 with 350 money passes 150. Confirming
            // calls OnGoldBuild, which repeats Build with the extra true argument.
            BuildingActionForGoldPopup.Show(building.buildingPrice - Query.instance.CurrentUser.GetMoney(), 
                "buildingsCommon.build", OnGoldBuild);
        }
        else
        {
            Query.instance.Build(selectedSlot, building.typeEnum, OnBuild);
        }         
    }

    private void OnGoldBuild()
    {
        Query.instance.Build(selectedSlot, building.typeEnum, OnBuild, true);
    }

    public void OnBuild(string result)
    {
        // A non-null result is used as a localization key for the warning, and the refresh
        // callback is skipped.
        if (result != null)
        {
            WarningMenu.Show(Localization.Get(result));
            Close();
            return;
        }
        
        if (refreshCallback != null)
        {
            refreshCallback.Invoke();
        }

        Close();
    }
}
