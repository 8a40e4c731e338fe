/*
 * Shows a popup for one user building with its zone, its bonuses, the next level's requirement,
 * price and time, its live stored production, and buttons to collect, inspect, upgrade or
 * demolish. Show changes the top menu, creates the popup, stores the building and callbacks, and
 * hands SetData to Init; Close changes the top menu back. SetData picks the max-level or the
 * upgrade layout from whether a next level exists, and Update refreshes the production label and
 * bar every half second. Collecting is gated by collectLock, which is set when the request starts
 * and cleared in OnResult, while a successful upgrade runs the refresh callback and closes.
 */
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class BuildingUpgradePopup : UIMenu
{
	/// <summary>
	/// Created in Awake from buildingPrefab under the container, so it exists before SetData draws
	/// the current level into it.
	/// </summary>
	private BuildingRenderer buildingRenderer;
	public UIWidget buildingRendererContainer;
	public UIScrollView buildingBonusScroll;
	public UIGrid buildingBonusGrid;
	public UIWidget notMaxLevelContainer;
	public UILabel zoneNameLabel;
	public UILabel requirementLabel;
	public UILabel upgradePriceLabel;
	public UILabel upgradeTimeLabel;
	public UILabel productionTypeLabel;
	public UISprite productionTypeIcon;
	public ProgressBar productionProgressBar;
	public UILabel maxLevelLabel;
	public UILabel currLevelLabel;
	public UILabel nextLevelLabel;
	public UIButton upgradeButton;
	public UISprite upgradeButtonContainer;
	public UISprite infoButtonContainer;
	public UISprite collectButtonContainer;
	public UISprite demolishButtonContainer;
	public GameObject hintSpawnPoint;
	public GameObject buildingPrefab;
	public GameObject buildingDoubleBonusPrefab;
	public GameObject buildingBonusPrefab;
	/// <summary>
	/// Assigned by Show right after creation; Update skips all work while it is null.
	/// </summary>
	private Tanks.UserBuilding building;
	private System.Action refreshCallback;
	private System.Action onBeginnerPackClick;
	private HintMenu currentHint;
	/// <summary>
	/// Seconds between production refreshes driven by Update.
	/// </summary>
	private const float fxUpdateFrequency = 0.5f;
	/// <summary>
	/// Accumulated frame time; subtracting the period instead of zeroing keeps the remainder, e.g.
	/// 0.55 leaves 0.05 toward the next refresh.
	/// </summary>
	private float fxUpdateTime;
	/// <summary>
	/// True from the moment a collect request starts until its result arrives, so repeated taps
	/// send no second request.
	/// </summary>
	private bool collectLock;

	public void Awake()
	{
		// The preview is instantiated once per popup and reused by SetData.
		GameObject buildingObject = NGUITools.AddChild(buildingRendererContainer.gameObject, buildingPrefab);
		buildingRenderer = buildingObject.GetComponent<BuildingRenderer>();
		NGUIToolsExt.BringForwardInParent(buildingRendererContainer.gameObject, buildingRenderer.gameObject);
	}

	public static void Show(Tanks.UserBuilding building, System.Action refreshCallback, System.Action onBeginnerPackClick = null)
	{
		(FindObjectOfType(typeof(TopMenu)) as TopMenu).Show(false, false, true, true);
		GameObject popupObject = Create<UIRoot, BuildingUpgradePopup>("GUI/popups/buildings/BuildingUpgradePopup", Vector4.zero);
		BuildingUpgradePopup instance = popupObject.GetComponent<BuildingUpgradePopup>();
		instance.building = building;
		instance.refreshCallback = refreshCallback;
		instance.onBeginnerPackClick = onBeginnerPackClick;
		// Fields are assigned before Init so SetData, passed as the init callback, can read them.
		instance.Init(instance.SetData);
	}

	private void SetData()
	{
		Tanks.Building currentLevel = this.building.GetBuilding();
		// A null next level means the building is at max level, which selects the layout below.
		Tanks.Building nextLevel = this.building.GetBuildingNextLevel();
		collectLock = false;
		// Zone 1 uses the first-area name, and any other zone is shown as district zone minus one,
		// e.g. zone 3 reads as district 2.
		zoneNameLabel.text = ((this.building.zone != 1) ? string.Format(Localization.Get("buildingPopup.district"), this.building.zone - 1) : Localization.Get("worldMap.area1"));
		buildingRenderer.SetData(currentLevel, true);
		if (nextLevel == null)
		{
			AddBuildingBonuses();
			notMaxLevelContainer.gameObject.SetActive(false);
			maxLevelLabel.gameObject.SetActive(true);
			upgradeButtonContainer.gameObject.SetActive(false);
			currLevelLabel.gameObject.SetActive(false);
			nextLevelLabel.gameObject.SetActive(false);
		}
		else
		{
			AddDoubleBuildingBonuses();
			notMaxLevelContainer.gameObject.SetActive(true);
			maxLevelLabel.gameObject.SetActive(false);
			currLevelLabel.gameObject.SetActive(true);
			nextLevelLabel.gameObject.SetActive(true);
			// The requirement turns red when the next level needs a higher HQ level than
			// GetHqLevel reports.
			requirementLabel.color = ((nextLevel.HQLevelReq > GetHqLevel()) ? new Color32(253, 37, 37, 255) : new Color32(202, 213, 156, 255));
			requirementLabel.text = string.Format(Localization.Get("buildingUpgradePopup.hqReq"), nextLevel.HQLevelReq);
			// The build time is scaled by 60000 before formatting, e.g. 5 becomes 300000.
			upgradeTimeLabel.text = BuildingHelper.FormatTime(nextLevel.buildingTime * 60000.0);
			upgradePriceLabel.text = nextLevel.buildingPrice.ToString();
			upgradeButton.gameObject.SetActive(true);
		}
		productionTypeIcon.spriteName = BuildingHelper.GetResourceImageByBuildingType(this.building.type);
		// Collect is offered only for a building that produces something and is not the HQ.
		if (currentLevel.productionInSeconds > 0.0 && this.building.type != BuildingType.HeadQuarters)
		{
			collectButtonContainer.gameObject.SetActive(true);
		}
		else
		{
			collectButtonContainer.gameObject.SetActive(false);
		}
		// Without a demolish button the info button moves further left, from x -160 to x -240.
		if (this.building.removable)
		{
			demolishButtonContainer.gameObject.SetActive(true);
			infoButtonContainer.transform.localPosition = new Vector3(-160f, -1f);
		}
		else
		{
			demolishButtonContainer.gameObject.SetActive(false);
			infoButtonContainer.transform.localPosition = new Vector3(-240f, -1f);
		}
		// Non-producing buildings and the HQ get a short description and an empty bar;
		// UpdateProduction never overwrites these, so the text stays.
		if (this.building.GetProductionRatePerHour() <= 0 || this.building.type == BuildingType.HeadQuarters)
		{
			productionTypeLabel.text = Localization.Get(this.building.type + "_shortDesc");
			productionProgressBar.UpdateProgress(0f, null);
		}
		// Producing buildings get their label and bar filled now instead of on the first Update
		// tick.
		UpdateProduction();
	}

	/// <summary>
	/// Upgrade layout: each entry carries a text and two numbers and is drawn with the double-bonus
	/// prefab. The grid is cleared first so rows never stack, then repositioned and the scroll
	/// reset so it fits the new rows.
	/// </summary>
	private void AddDoubleBuildingBonuses()
	{
		UIUtility.ClearUIGridOrTable(buildingBonusGrid.transform);
		List<PairValue<string, PairValue<int, int>>> buildingBonusList = BuildingHelper.GetBuildingBonusList(building);
		foreach (PairValue<string, PairValue<int, int>> item in buildingBonusList)
		{
			AddDoubleBuildingBonus(item.Value1, item.Value2.Value1, item.Value2.Value2);
		}
		buildingBonusGrid.Reposition();
		buildingBonusScroll.ResetPosition();
	}

	private void AddDoubleBuildingBonus(string text, int value, int value2)
	{
		GameObject bonus = NGUITools.AddChild(buildingBonusGrid.gameObject, buildingDoubleBonusPrefab);
		bonus.GetComponent<BuildingPopupDoubleBonusRenderer>().SetData(text, value, value2);
	}

	/// <summary>
	/// Max-level layout: one number per bonus, taken from the current level only.
	/// </summary>
	private void AddBuildingBonuses()
	{
		UIUtility.ClearUIGridOrTable(buildingBonusGrid.transform);
		List<PairValue<string, int>> buildingBonusList = BuildingHelper.GetBuildingBonusList(building.GetBuilding());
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
	}

	public void Update()
	{
		if (building != null)
		{
			fxUpdateTime += Time.deltaTime;
			if (fxUpdateTime >= fxUpdateFrequency)
			{
				fxUpdateTime -= fxUpdateFrequency;
				UpdateProduction();
			}
		}
	}

	/// <summary>
	/// Shows collectable[0] against storageSize and fills the bar with their ratio, e.g. 250 of
	/// 1000 gives 0.25. The guard matches the cases SetData leaves to this method.
	/// </summary>
	private void UpdateProduction()
	{
		if (building != null && building.GetProductionRatePerHour() > 0 && building.type != BuildingType.HeadQuarters)
		{
			productionTypeLabel.text = string.Format(Localization.Get("buildingPanel.capacityFrom"), building.CollectableResourses()[0], building.GetBuilding().storageSize);
			productionProgressBar.UpdateProgress((float)building.CollectableResourses()[0] / building.GetBuilding().storageSize, null);
		}
	}

	public void OnCollectResources()
	{
		if (!collectLock)
		{
			// Index 0 is compared with index 1 to warn about full storage, and index 1 alone
			// decides whether a request is sent; with index 1 at zero or below nothing is
			// collected.
			int[] collectable = building.CollectableResourses();
			// The storage-full notice is only informational. Collection still goes ahead whenever
			// collectable[1] is positive.
			if (collectable[0] > collectable[1])
			{
				FastPopup.Show(Localization.Get("STORAGE_IS_FULL"), string.Empty, null, null, null, 0.5f);
			}
			if (collectable[1] > 0)
			{
				// OnStartCollect sets the lock when the request starts; the result lambda leads to
				// OnResult, which clears it.
				Query.instance.Collect(building, OnStartCollect, delegate(string result)
				{
					// The amount reported is collectable[1] as captured at tap time, not a value
					// returned by the server.
					OnResult(result, collectable[1]);
				});
			}
		}
	}

	/// <summary>
	/// A null result means success; any other value is a localization key for the warning. The lock
	/// is cleared in both cases.
	/// </summary>
	private void OnResult(string result, int collectedResources)
	{
		collectLock = false;
		if (result == null)
		{
			// After success the label and bar are refreshed at once instead of waiting for Update.
			FastPopup.Show(Localization.Get("COLLECTED") + " " + collectedResources + " " + Localization.Get(BuildingHelper.GetBuildingBonusByBuildingType(building.type).ToString()), string.Empty, null, null, null, 0.5f);
			UpdateProduction();
		}
		else
		{
			WarningMenu.Show(Localization.Get(result), string.Empty, "Ok", null);
		}
	}

	/// <summary>
	/// Start callback for Query.Collect; it is what blocks further collect taps.
	/// </summary>
	private void OnStartCollect()
	{
		collectLock = true;
	}

	public void Close()
	{
		(FindObjectOfType(typeof(TopMenu)) as TopMenu).Show(false, false, false, false);
		base.Close();
	}

	/// <summary>
	/// The checks run in this order: the HQ level, the money limit, the construction queue, then
	/// gold top-up versus a normal build; the first that fails ends it.
	/// </summary>
	public void OnUpgradeClick()
	{
		List<Tanks.UserBuilding> constructingUserBuildings = Query.instance.GetConstructingUserBuildings();
		User currentUser = Query.instance.CurrentUser;
		// The sale counts as active while the beginner pack flag is unset and seconds remain;
		// BuildingAddWorkerPopup receives the negation.
		bool isBeginnerPackSaleActive = !currentUser.FlagIsSet(Flags.BeginnerPack) && currentUser.GetBeginnerSecondsLeft() > 0;
		// A worker can still be added only while the queue limit is below 3.
		bool canAddWorker = Query.instance.GetBuildingQueueLimit() < 3;
		if (building.GetBuildingNextLevel().HQLevelReq > GetHqLevel())
		{
			FastPopup.Show(Localization.Get("ERRHQLEVEL"), string.Empty, null, null, null, 0.5f);
		}
		else if (building.GetBuildingNextLevel().buildingPrice > Query.instance.LimitMoney)
		{
			Message.Show(Localization.Get("buildingsCommon.priceGreaterThenLimitInfo"), null, true);
		}
		else if (constructingUserBuildings.Count >= Query.instance.GetBuildingQueueLimit())
		{
			// Queue full: offer a worker when possible and stop there.
			if (canAddWorker)
			{
				BuildingAddWorkerPopup.Show(!isBeginnerPackSaleActive, null, onBeginnerPackClick);
				return;
			}
			// Otherwise the construction with the lowest acceleration price is picked; the
			// comparison is strict, so the earliest one wins ties.
			Tanks.UserBuilding userBuilding = constructingUserBuildings[0];
			foreach (Tanks.UserBuilding item in constructingUserBuildings)
			{
				if (item.GetAccelerationPrice() < userBuilding.GetAccelerationPrice())
				{
					userBuilding = item;
				}
			}
			ConstructionQueuePopup.Show(userBuilding);
		}
		else if (building.GetBuildingNextLevel().buildingPrice > Query.instance.CurrentUser.GetMoney())
		{
			// Only the shortfall is passed, e.g. price 1200 with 900 money gives 300; OnGoldBuild
			// runs on confirmation.
			BuildingActionForGoldPopup.Show(building.GetBuildingNextLevel().buildingPrice - Query.instance.CurrentUser.GetMoney(), "buildingsCommon.build", OnGoldBuild);
		}
		else
		{
			// Enough money and a free queue slot: build directly, and OnUpgrade handles the
			// result.
			Query.instance.Build(building, building.type, OnUpgrade);
		}
	}

	/// <summary>
	/// Same build as the normal path, with the extra true argument used for the gold route.
	/// </summary>
	private void OnGoldBuild()
	{
		Query.instance.Build(building, building.type, OnUpgrade, true);
	}

	/// <summary>
	/// Reads the HQ level from zone 0 buildings, returning the first HQ found, or 0 when none
	/// exists, so any requirement above 0 then fails.
	/// </summary>
	private int GetHqLevel()
	{
		List<Tanks.UserBuilding> userBuildingsByZone = Query.instance.GetUserBuildingsByZone(0);
		foreach (Tanks.UserBuilding item in userBuildingsByZone)
		{
			if (item.type == BuildingType.HeadQuarters)
			{
				return item.GetLevel();
			}
		}
		return 0;
	}

	/// <summary>
	/// Both branches close the popup; only success runs refreshCallback.
	/// </summary>
	public void OnUpgrade(string result)
	{
		if (result != null)
		{
			WarningMenu.Show(Localization.Get(result), string.Empty, "Ok", null);
			Close();
		}
		else
		{
			if (refreshCallback != null)
			{
				refreshCallback();
			}
			Close();
		}
	}

	public void OnInfoClick()
	{
		// Any open hint is closed first so only one is shown at a time.
		if (currentHint != null)
		{
			currentHint.Close();
		}
		currentHint = HintMenu.Show(hintSpawnPoint, Localization.Get(building.type.ToString()), Localization.Get(building.type + "desc"), null, null, 406);
	}

	public void OnDemolishClick()
	{
		// The demolish popup gets the same callbacks, and this popup closes behind it.
		BuildingDemolishPopup.Show(building, refreshCallback, onBeginnerPackClick);
		Close();
	}
}
