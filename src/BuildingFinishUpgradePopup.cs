/*
 * Shows a building that is under construction: its zone, the level being built, its bonuses, the
 * time left, build progress and stored production. From here the player can finish at once with
 * gold, cancel the build, collect resources, or open a speed-up panel and spend construction
 * items. Show creates the popup, stores the building and callback, and hands SetData to Init.
 * Update then refreshes the view every half second and closes the popup once construction has
 * ended. The speed-up panel shares selectedItem and selectedItemConfig with
 * UpdateTimeAndProduction, which draws the selected item's effect on the progress bar.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingFinishUpgradePopup : UIMenu {
	/// <summary>
	/// Seconds between refreshes in Update.
	/// </summary>
	const float fxUpdateFrequency = 0.5f;
	
	public UILabel zoneNameLabel;
	public UILabel finishPriceLabel;
	public UILabel buildTimeLabel;
	public UILabel productionTypeLabel;
	public UISprite productionTypeIcon;
	public UIButton finishButton;
	public UISprite finishButtonContainer;
	public UISprite collectButtonContainer;
	public UIGrid buildingBonusGrid;
	public UIScrollView buildingBonusScroll;
	public UIWidget buildingRendererContainer;
	public ProgressBar buildProgressBar;
	public ProgressBar productionProgressBar;
	public GameObject hintSpawnPoint;
	public GameObject buildingPrefab;
	public GameObject buildingDoubleBonusPrefab;
	
	public UIWidget normalContainer;
	public UIWidget speedUpContainer;
	public UIButton speedUpButton;

	public UILabel	speedUpTimeDecreaseLabel;
	public UILabel	speedUpRemainingTimeLabel;
	public ProgressBar speedUpProgressBar;
	public UISprite speedUpBonusProgress;
	public UIButton speedUpLeftArrow;
	public UIButton speedUpRightArrow;
	public UIGrid speedUpItemGrid;
	public UIScrollView speedUpItemScrollView;
	public UILabel	speedUpFinishPriceLabel;
	public UIButton speedUpFinishButton;
	public UISprite	speedUpCollectButtonContainer;
	public UISprite	speedUpUseItemButtonContainer;

	public UILabel noSpeedUpLabel;
	public GameObject itemPrefab;

	BuildingRenderer buildingRenderer;

	Tanks.UserBuilding building;
	System.Action refreshCallback;
	HintMenu currentHint;
	/// <summary>
	/// Set by OnStartCollect when a collect request starts, and cleared by OnResult and SetData;
	/// while it is set, OnCollectResources does nothing.
	/// </summary>
	bool collectLock;
	float fxUpdateTime = 0;

	/// <summary>
	/// Filled by SetSpeedUpData and OnItemSelect; selectedItemConfig stays null until an item is
	/// chosen, and UpdateTimeAndProduction checks for that.
	/// </summary>
	UserItem selectedItem;
	ItemConfig selectedItemConfig;
	
	public void Awake()
	{
		GameObject buildingObject = NGUITools.AddChild(buildingRendererContainer.gameObject, buildingPrefab);
		buildingRenderer = buildingObject.GetComponent<BuildingRenderer>();
		
		// The handler keeps the arrow buttons in step with the centred item; OnDestroy removes it
		// again.
		speedUpItemGrid.GetComponent<UICenterOnChildExt>().onIndexUpdate += this.OnIndexUpdateInTable;
		
		NGUIToolsExt.BringForwardInParent(buildingRendererContainer.gameObject, buildingRenderer.gameObject);
	}

	public void OnDestroy()
	{
		speedUpItemGrid.GetComponent<UICenterOnChildExt>().onIndexUpdate -= this.OnIndexUpdateInTable;
	}

	public static void Show(Tanks.UserBuilding building, System.Action refreshCallback = null)
	{
		(FindObjectOfType(typeof(TopMenu)) as TopMenu).Show(false, false, true, true);
		
		GameObject go = UIMenu.Create<UIRoot, BuildingFinishUpgradePopup>("GUI/popups/buildings/BuildingFinishUpgradePopup", Vector4.zero);
		BuildingFinishUpgradePopup script = go.GetComponent<BuildingFinishUpgradePopup>();
		
		script.building = building;
		script.refreshCallback = refreshCallback;
		// Init receives SetData as a callback, so building and refreshCallback must be assigned
		// before this call.
		script.Init(script.SetData);
	}

	void SetData()
	{
		Tanks.Building currentLevel = building.GetBuilding();
		Tanks.Building nextLevel = building.GetBuildingNextLevel();
		
		collectLock = false;
		
		// Zone 1 has its own area name, and later zones are shown as districts numbered one lower,
		// so zone 3 reads as district 2.
		zoneNameLabel.text = building.zone == 1 ? Localization.Get("worldMap.area1") : string.Format(Localization.Get("buildingPopup.district"), (building.zone-1));

		// The renderer shows the next level, which is the one under construction.
		buildingRenderer.SetData(nextLevel, true);

		productionTypeIcon.spriteName = BuildingHelper.GetResourceImageByBuildingType(nextLevel.typeEnum);
		// This text is replaced below for buildings that do not produce, and replaced in
		// UpdateTimeAndProduction for those that do.
		productionTypeLabel.text = Localization.Get(currentLevel.typeEnum + "_shortDesc");
		
		AddBuildingBonuses();

		// Both panels show the collect button only for non-headquarters buildings whose current
		// level produces something.
		if(currentLevel.productionInSeconds > 0 && building.type != Tanks.BuildingType.HeadQuarters)
		{
			collectButtonContainer.gameObject.SetActive(true);
			speedUpCollectButtonContainer.gameObject.SetActive(true);
		}
		else
		{
			collectButtonContainer.gameObject.SetActive(false);
			speedUpCollectButtonContainer.gameObject.SetActive(false);
		}
		
		if(building.GetProductionRatePerHour() <= 0 || building.type == Tanks.BuildingType.HeadQuarters)
		{
			productionTypeLabel.text = Localization.Get(building.type + "_shortDesc");
			productionProgressBar.UpdateProgress(0);
		}
		
		UpdateTimeAndProduction();
	}

	void AddBuildingBonuses()
	{
		// The grid is emptied first so that calling SetData again does not duplicate the rows.
		UIUtility.ClearUIGridOrTable(buildingBonusGrid.transform);
		List<PairValue<string, PairValue<int, int> > > bonusList = BuildingHelper.GetBuildingBonusList(building);
		
		foreach(PairValue<string, PairValue<int, int> > p in bonusList)
		{
			// Each entry is a label with two numbers, shown by one double-bonus row.
			AddBuildingBonus(p.Value1, p.Value2.Value1, p.Value2.Value2);
		}
		
		buildingBonusGrid.Reposition();
		buildingBonusScroll.ResetPosition();
	}

	void AddBuildingBonus(string text, int value, int value2)
	{
		GameObject go = NGUITools.AddChild(buildingBonusGrid.gameObject, buildingDoubleBonusPrefab);
		BuildingPopupDoubleBonusRenderer renderer = go.GetComponent<BuildingPopupDoubleBonusRenderer>();
		renderer.SetData(text, value, value2);
	}

	void Update()
	{
		if(building == null) return;
		
		fxUpdateTime += Time.deltaTime;
		if(fxUpdateTime >= fxUpdateFrequency)
		{
			// Subtracting the interval keeps the leftover time, so with a 0.6 s total, 0.1 s
			// carries over into the next interval.
			fxUpdateTime -= fxUpdateFrequency;
			
			// The popup closes once the building has stopped being under construction or its timer
			// has run out.
			if(!building.IsUnderConstruction() || building.SecondsLeftToNextLevel() <= 0)
			{
				Close();
				return;
			}
			
			UpdateTimeAndProduction();
		}

	}

	void UpdateTimeAndProduction()
	{
		if(building.IsUnderConstruction())
		{
			double secondsLeft = building.SecondsLeftToNextLevel();
			// buildingTime is in minutes, so 10 gives 600 s; with 150 s left, progress is 1 −
			// 150/600 = 0.75.
			float progress = 1f - (float)secondsLeft / (float)(building.GetBuildingNextLevel().buildingTime * 60d);
			
			// FormatTime takes milliseconds, hence the factor of 1000.
			buildTimeLabel.text = speedUpRemainingTimeLabel.text = BuildingHelper.FormatTime(secondsLeft * 1000);
			
			buildProgressBar.UpdateProgress(progress);
			speedUpProgressBar.UpdateProgress(progress);
			
			finishPriceLabel.text = speedUpFinishPriceLabel.text = string.Empty + building.GetAccelerationPrice(0);

			if(selectedItemConfig != null)
			{
				// The item's minutes are taken as a share of the whole build time, capped at the
				// share still left. With a 10-minute build, a 5-minute item and progress 0.75, the
				// share is 0.5, which is clamped to 0.25.
				float scale = selectedItemConfig.param / (float)building.GetBuildingNextLevel().buildingTime;
				speedUpBonusProgress.transform.localScale = new Vector3(Mathf.Clamp(scale, 0, 1 - progress), 1, 1);
			}
			else
			{
				speedUpBonusProgress.transform.localScale = new Vector3(0, 1, 1);
			}
			
			// This exact-zero check runs alongside the <= 0 check in Update.
			if(secondsLeft == 0)
			{
				Close();
			}
		}

		// The label shows the first collectable value against storage size, and the bar shows the
		// same ratio.
		if(building.GetProductionRatePerHour() > 0 && building.type != Tanks.BuildingType.HeadQuarters)
		{
			productionTypeLabel.text = string.Format(Localization.Get("buildingPanel.capacityFrom"), building.CollectableResourses(0)[0], building.GetBuilding().storageSize);
			productionProgressBar.UpdateProgress((float)building.CollectableResourses(0)[0] / building.GetBuilding().storageSize);
		}
	}

	public void OnInstantFinishClick()
	{
		// Gold is checked here before the request is sent; without enough gold, the purchase menu
		// opens instead.
		if(Query.instance.CurrentUser.gold >= building.GetAccelerationPrice(0))
		{
			Query.instance.Accelerate(building, OnFinish);
		}
		else
		{
			PurchaseMenu.Show(true, null);
		}
	}

	public void Close()
	{
		(FindObjectOfType(typeof(TopMenu)) as TopMenu).Show(false, false, false, false);
		
		base.Close();
	}

	public void OnFinish(string result)
	{
		// A non-null result is a localization key for an error; the popup closes either way, but
		// only success calls refreshCallback.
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
		// Only one hint is kept open, so the previous one is closed before a new one is shown.
		if(currentHint != null)
			currentHint.Close();
		
		currentHint = HintMenu.Show(hintSpawnPoint, 
			                        Localization.Get(building.GetBuilding().typeEnum.ToString()),
			                        Localization.Get(building.GetBuilding().typeEnum + "desc"));
	}

	public void OnCollectResources()
	{
		if(collectLock) return;
		
		int[] cr = building.CollectableResourses(0);
		
		// A notice appears when the first entry exceeds the second, but collection still goes
		// ahead when the second entry is positive.
		if (cr[0] > cr[1])
		{
			FastPopup.Show(Localization.Get("STORAGE_IS_FULL"), string.Empty);
		}
		
		if(cr[1] > 0)
		{
			// The lambda captures cr[1], so the success message reports the amount computed at the
			// moment of the click.
			Query.instance.Collect(building, OnStartCollect, (result => OnResult(result, cr[1])));
		}
	}
	
	private void OnResult(string result, int collectedResources)
	{
		// The lock is released whether the request succeeded or failed.
		collectLock = false;
		
		if(result == null)
		{
			FastPopup.Show(Localization.Get("COLLECTED")
			               + " " + collectedResources.ToString() 
			               + " " + Localization.Get(BuildingHelper.GetBuildingBonusByBuildingType(building.type).ToString()));
			
			UpdateTimeAndProduction();
		}
		else
		{
			WarningMenu.Show(Localization.Get(result), string.Empty, "Ok");
		}
	}

	private void OnStartCollect()
	{
		collectLock = true;
	}


	public void OnCancelClick()
	{
		string cancelText = Localization.Get("cancelBuildPopup.text");

		// The warning is added when half the next level's price plus current money goes over the
		// limit; for example, 1000 × 0.5 + 9800 = 10300 exceeds a limit of 10000.
		if (building.GetBuildingNextLevel().buildingPrice * 0.5 + Query.instance.CurrentUser.GetMoney() > Query.instance.LimitMoney)
		{
			cancelText += "\n" + Localization.Get("cancelBuildPopup.limitWarning");
		}

		// Declining the cancel dialog reopens this popup for the same building, since this
		// popup closes right after the dialog opens.
		System.Action onDecline = delegate {
			Show(building, refreshCallback);
		};
		DialogScreen.Show(cancelText, Localization.Get("cancelBuildPopup.title"), () => {
			// Confirming sends the cancel request, and OnCancelResult handles the reply.
			Query.instance.CancelBuilding(building, OnCancelResult);
		}, onDecline);

		Close();
	}

	/// <summary>
	/// This runs after Close was already called in OnCancelClick, so it only reports errors or
	/// calls refreshCallback.
	/// </summary>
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
		// Switches to the speed-up panel; OnBackClick switches back.
		normalContainer.gameObject.SetActive(false);
		speedUpContainer.gameObject.SetActive(true);

		SetSpeedUpData();
	}

	void SetSpeedUpData()
	{
		UIUtility.ClearUIGridOrTable(speedUpItemGrid.transform);

		// Only items whose parameters are of the Construction type are kept.
		Dictionary<int, UserItem> itemDict = ItemService.Instance.ListUserUserItems();
		Dictionary<UserItem, ItemParameters> itemUpDict = new Dictionary<UserItem, ItemParameters>();
		foreach (UserItem item in itemDict.Values)
		{
			ItemParameters parameter;
			ItemService.Instance.GetItemParametersByItemId(item.itemId, out parameter);
			if (parameter.type != UserItem.Type.Construction)
				continue;

			itemUpDict.Add(item, parameter);
		}

		// With no usable items, the message is shown and the arrows and use button are hidden. The
		// early return leaves selectedItem and the finish button as they were.
		if (itemUpDict.Count == 0)
		{
			noSpeedUpLabel.gameObject.SetActive(true);
			speedUpLeftArrow.gameObject.SetActive(false);
			speedUpRightArrow.gameObject.SetActive(false);
			speedUpUseItemButtonContainer.gameObject.SetActive(false);
			return;
		}
		else
		{
			speedUpUseItemButtonContainer.gameObject.SetActive(true);
		}

		noSpeedUpLabel.gameObject.SetActive(false);

		// Items are walked in dictionary order, and each one becomes the selection until one is
		// found whose minutes × 60 cover the seconds left; that one stays selected. With 1800 s
		// left and items of 10, 60 and 120 minutes, the 60-minute item at index 1 is chosen. If no
		// item covers the time, the last one is selected.
		int i = 0;
		GameObject goItemBest = null;
		int bestIdx = 0;
		bool bestFounded = false;
		foreach(UserItem localItem in itemUpDict.Keys)
		{
			ItemParameters parameter = itemUpDict[localItem];

			GameObject goItem = NGUITools.AddChild(speedUpItemGrid.gameObject, itemPrefab);
			// Clicking a rendered item makes it the selection through OnItemSelect.
			goItem.GetComponent<ItemRenderer>().SetData(localItem.itemId, localItem.amount,
				delegate()
				{
					OnItemSelect(localItem);
				} );

			if (!bestFounded)
			{
				if (parameter.itemConfig.param*60 >= building.SecondsLeftToNextLevel())
				{
					bestFounded = true;
				}

				goItemBest = goItem;
				selectedItem = localItem;
				bestIdx = i;
			}

			++i;
		}

		if (goItemBest != null)
		{
			// Sets the toggle on screen, then loads the item's config and label through
			// OnItemSelect.
			goItemBest.GetComponent<UIToggle>().Set(true);
			OnItemSelect(selectedItem);
		}

		speedUpItemGrid.Reposition();
		speedUpItemScrollView.ResetPosition();
		// Centring on the first item and then scrolling right bestIdx times brings the chosen item
		// into view.
		speedUpItemGrid.GetComponent<UICenterOnChildExt>().CenterOn(0);
		for (int idx = 0; idx < bestIdx; ++idx)
			speedUpItemGrid.GetComponent<UICenterOnChildExt>().ScrollRight();


		speedUpFinishButton.gameObject.SetActive(selectedItem != null);
	}

	public void OnBackClick()
	{
		normalContainer.gameObject.SetActive(true);
		speedUpContainer.gameObject.SetActive(false);
	}

	public void OnUseSpeedBoostClick()
	{
		// Relies on selectedItemConfig being set, which happens whenever an item has been
		// selected.
		Query.instance.AccelerateByItem(selectedItem, building, selectedItemConfig.param, null,
		                                OnAccelerate, OnError);
	}

	private void OnAccelerate(RequestResult rr)
	{
		// Items at or above the InstantConstruction value finish the building, so the completion
		// popup opens; the list is then rebuilt to reflect the used item.
		if (selectedItemConfig.param >= ItemHelper.InstantConstruction)
			BuildingCompletePopup.Show(building, null);

		SetSpeedUpData();

		if(refreshCallback != null)
			refreshCallback();
	}

	private void OnError(RequestResult rr)
	{
		WarningMenu.Show( Localization.Get(rr.ErrorKey), string.Empty, "Ok");
	}

	private void OnItemSelect(UserItem item)
	{
		selectedItem = item;

		ItemParameters parameter;
		ItemService.Instance.GetItemParametersByItemId(item.itemId, out parameter);
		selectedItemConfig = parameter.itemConfig;

		// Below the instant threshold the label shows the time removed; at or above it, it shows
		// the instant-build text.
		speedUpTimeDecreaseLabel.text = selectedItemConfig.param < ItemHelper.InstantConstruction 
			? BuildingHelper.FormatTimeSpeedUp(selectedItemConfig.param)
			: Localization.Get("instantFinishPopup.instantBuild");

		UpdateTimeAndProduction();
	}

	public void OnLeftClick()
	{
		speedUpItemGrid.GetComponent<UICenterOnChildExt>().ScrollLeft();
	}
	
	public void OnRightClick()
	{
		speedUpItemGrid.GetComponent<UICenterOnChildExt>().ScrollRight();
	}
	
	void OnIndexUpdateInTable(int index, int size)
	{
		UICenterOnChildExt center = speedUpItemGrid.GetComponent<UICenterOnChildExt>();
		
		// With 5 children and rightConstraint 1, rightLimit is 3, so the right arrow hides at
		// index 3 and stays hidden whenever rightLimit is 1 or less.
		int rightLimit = speedUpItemGrid.GetChildList().Count - 1 - center.rightConstraint;
		speedUpLeftArrow.gameObject.SetActive(index > center.leftConstraint);
		speedUpRightArrow.gameObject.SetActive(index < rightLimit && rightLimit > 1);
	}
}
