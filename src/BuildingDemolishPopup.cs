/*
 * Shows a built building with its level, bonuses and stored production, and lets the user demolish
 * it or return to the upgrade popup. Show stores the building and callbacks, and Init runs
 * SetData, which fills the labels and picks a single or current-versus-next bonus list depending
 * on whether a next level exists. Unity's per-frame Update then keeps the production capacity text
 * and bar current for buildings that produce. Demolition is sent as a build request for
 * BuildingType.Ground on the same slot, and OnDemolish refreshes the caller on success and closes
 * the popup either way.
 */
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class BuildingDemolishPopup : UIMenu
{
	public UILabel zoneNameLabel;
	public UILabel productionTypeLabel;
	public UISprite productionTypeIcon;
	public ProgressBar productionProgressBar;
	public UIGrid buildingBonusGrid;
	public UIScrollView buildingBonusScroll;
	public UIWidget buildingRendererContainer;

	public UILabel maxLevelLabel;
	public UILabel currLevelLabel;
	public UILabel nextLevelLabel;
    public GameObject hintSpawnPoint;

	public GameObject buildingPrefab;
	public GameObject buildingDoubleBonusPrefab;
	public GameObject buildingBonusPrefab;

	private BuildingRenderer buildingRenderer;
	private UserBuilding building;
    private int zoneId;
	private System.Action refreshCallback;
    private System.Action onBeginnerPackClick;
	private HintMenu currentHint;
	private bool collectLock = false;

	/// <summary>
	/// Creates a single BuildingRenderer inside the container when the popup is instantiated and
	/// moves it forward in its parent. SetData then only feeds it data.
	/// </summary>
	public void Awake()
	{
		GameObject buildingObject = NGUITools.AddChild(buildingRendererContainer.gameObject, buildingPrefab);
		buildingRenderer = buildingObject.GetComponent<BuildingRenderer>();

        NGUIToolsExt.BringForwardInParent(buildingRendererContainer.gameObject, buildingRenderer.gameObject);
    }

	public static void Show(UserBuilding building, System.Action refreshCallback, System.Action onBeginnerPackClick = null)
	{
		(FindObjectOfType(typeof(TopMenu)) as TopMenu).Show(false, false, true, true);

		GameObject popupObject = Create<UIRoot, BuildingDemolishPopup>("GUI/popups/buildings/BuildingDemolishPopup", Vector4.zero);
		BuildingDemolishPopup instance = popupObject.GetComponent<BuildingDemolishPopup>();
		instance.building = building;
		instance.refreshCallback = refreshCallback;
        instance.onBeginnerPackClick = onBeginnerPackClick;
		// Passes SetData as the Init callback, so the popup is filled only after it has been
		// initialized with the fields set above.
		instance.Init(instance.SetData);
	}

	private void SetData()
	{
		Building buildingCurLvl = building.GetBuilding();
		Building buildingNxtLvl = building.GetBuildingNextLevel();
		collectLock = false;

        zoneNameLabel.text = 
            building.zone == 1 ? Localization.Get("worldMap.area1") : string.Format(Localization.Get("buildingPopup.district"), building.zone - 1);

		buildingRenderer.SetData(buildingCurLvl, true);


		// Without a next level, the building is at its maximum: only its current bonuses are
		// listed and the max-level label is shown. Otherwise each bonus is shown with its current
		// and next values.
		if(buildingNxtLvl == null)
		{
			AddBuildingBonuses();
			maxLevelLabel.gameObject.SetActive(true);
		}
		else
		{
			AddDoubleBuildingBonuses();
			maxLevelLabel.gameObject.SetActive(false);
		}

		productionTypeIcon.spriteName = BuildingHelper.GetResourceImageByBuildingType(building.type);

		// Buildings that produce nothing, and the headquarters, get a static description and an
		// empty bar. Every other building has this label and bar filled by Update.
		if(buildingCurLvl.GetProductionRatePerHour() <= 0 || building.type == BuildingType.HeadQuarters)
		{
			productionTypeLabel.text = Localization.Get("" + building.type + "_shortDesc");
			productionProgressBar.UpdateProgress(0);
		}

		// Calls Update directly so the capacity text is filled at once rather than on the next
		// frame.
		Update();
	}

	private void AddDoubleBuildingBonuses()
	{
		UIUtility.ClearUIGridOrTable(buildingBonusGrid.transform);

		// This overload takes the UserBuilding and returns text with two ints per bonus, which the
		// double renderer shows side by side.
		List<PairValue<string, PairValue<int, int>>> bonusList = BuildingHelper.GetBuildingBonusList(building);

		foreach(PairValue<string, PairValue<int, int>> value in bonusList)
			AddDoubleBuildingBonus(value.Value1, value.Value2.Value1, value.Value2.Value2);

		buildingBonusGrid.Reposition();
		buildingBonusScroll.ResetPosition();
	}

	private void AddDoubleBuildingBonus(string text, int value, int value2)
	{
		GameObject target = NGUITools.AddChild(buildingBonusGrid.gameObject, buildingDoubleBonusPrefab);
		target.GetComponent<BuildingPopupDoubleBonusRenderer>().SetData(text, value, value2);
	}

	private void AddBuildingBonuses()
	{
		UIUtility.ClearUIGridOrTable(buildingBonusGrid.transform);

		List<PairValue<string, int>> bonusList =
			BuildingHelper.GetBuildingBonusList(building.GetBuilding());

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

	public void OnDemolishClick()
	{
		// Demolishing is expressed as building the Ground type over this building's slot.
		Query.instance.Build(building, BuildingType.Ground, OnDemolish);
	}

	public void OnBackClick()
	{
		// Reopens the upgrade popup with the same callbacks before closing this popup.
		BuildingUpgradePopup.Show(building, refreshCallback, onBeginnerPackClick);
		Close();
	}

	public void OnDemolish(string result)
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

        currentHint = HintMenu.Show(hintSpawnPoint, Localization.Get("" + building.type), Localization.Get("" + building.type + "desc"));
	}

	public void Close()
	{
		(FindObjectOfType(typeof(TopMenu)) as TopMenu).Show(false, false, false);
		base.Close();
	}

	public void Update()
	{
		// Skips the same buildings that SetData gave a static description, so their label is not
		// overwritten.
		if(building == null || building.GetProductionRatePerHour() <= 0 || building.type == BuildingType.HeadQuarters)
			return;

		productionTypeLabel.text = string.Format(Localization.Get("buildingPanel.capacityFrom"), building.CollectableResourses()[0],
                                                  building.GetBuilding().storageSize);
		// Shows the first collectable resource as a share of storage: 300 stored out of 1200 gives
		// 0.25.
		productionProgressBar.UpdateProgress((float)building.CollectableResourses()[0] / building.GetBuilding().storageSize);
	}
}
