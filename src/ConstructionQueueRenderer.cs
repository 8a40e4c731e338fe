/*
 * A construction queue slot that shows one of three views: a building under construction with its
 * countdown and progress, an offer to add a worker, or the count of free workers. SetData,
 * ShowWorkerOffer and ShowWorkersInfo each switch the containers to their view. While a building
 * is set, Update refreshes the timer once per second and clears the slot when construction ends.
 * Clicking the slot opens the finish-upgrade or finish-build popup.
 */
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class ConstructionQueueRenderer : MonoBehaviour
{
	/// <summary>
	/// Seconds between timer and progress refreshes in Update.
	/// </summary>
	private const float fxUpdateFrequency = 1f;

	public GameObject defaultContainer;

	public GameObject addWorkerContainer;

	public GameObject addWorkerByGoldContainer;

	public GameObject addWorkerByPackContainer;

	public GameObject infoContainer;

	public UISprite buildingIcon;

	public UILabel labelTitle;

	public UILabel labelTime;

	public ProgressBar progress;

	public UILabel levelLabel;

	public UILabel labelAddWorkerPrice;

	public UILabel infoWorkerCountLabel;

	private UserBuilding building;

	private float fxUpdateTime;

	private System.Action onClickAddWorker;

	private System.Action onClick;

	public void SetData(UserBuilding building, System.Action onClick = null)
	{
		this.building = building;
		this.onClick = onClick;
		// A null building hides the slot, and Update relies on this when it calls SetData(null)
		// after construction ends.
		base.gameObject.SetActive(building != null);
		defaultContainer.SetActive(true);
		addWorkerContainer.SetActive(false);
		infoContainer.SetActive(false);
		if (building != null)
		{
			buildingIcon.spriteName = building.type + "_building_01";
			labelTitle.text = Localization.Get(building.type.ToString());
			labelTime.text = BuildingHelper.FormatTime(building.SecondsLeftToNextLevel() * 1000.0);
			levelLabel.text = building.GetBuildingNextLevel().bLevel.ToString();
			// Progress is 1 - secondsLeft / (buildingTime * 60). For example, with buildingTime 10
			// the total is 600, and 150 seconds left gives 0.75.
			progress.UpdateProgress(1f - (float)building.SecondsLeftToNextLevel() / (float)(building.GetBuildingNextLevel().buildingTime * 60.0));
		}
	}

	public void ShowWorkerOffer(bool addWorkerByGold = false, System.Action onClickAddWorker = null)
	{
		this.onClickAddWorker = onClickAddWorker;
		base.gameObject.SetActive(true);
		defaultContainer.SetActive(false);
		addWorkerContainer.SetActive(true);
		addWorkerByGoldContainer.SetActive(addWorkerByGold);
		addWorkerByPackContainer.SetActive(!addWorkerByGold);
		infoContainer.SetActive(false);
		// The price is the QueueGold setting's number, cast to int.
		labelAddWorkerPrice.text = string.Empty + (int)Settings.Get<JSONObject>(Def.QueueGold).n;
	}

	public void ShowWorkersInfo()
	{
		int buildingQueueLimit = Query.instance.GetBuildingQueueLimit();
		List<UserBuilding> constructing = Query.instance.GetConstructingUserBuildings();
		// Free workers are the limit minus the buildings under construction. For example, a limit
		// of 3 with 2 constructing shows 1 of 3.
		infoWorkerCountLabel.text = string.Format(Localization.Get("buildingAddWorkerPopup.workerInfo"), buildingQueueLimit - constructing.Count, buildingQueueLimit);
		base.gameObject.SetActive(true);
		defaultContainer.SetActive(false);
		addWorkerContainer.SetActive(false);
		infoContainer.SetActive(true);
	}

	public void Update()
	{
		fxUpdateTime += Time.deltaTime;
		if (building != null && fxUpdateTime >= fxUpdateFrequency)
		{
			// Subtracting the interval instead of resetting to zero carries over the leftover
			// time, so refreshes stay about one second apart.
			fxUpdateTime -= fxUpdateFrequency;
			if (!building.IsUnderConstruction())
			{
				// Clearing the building hides the slot and stops further refreshes.
				SetData(null);
				return;
			}
			labelTime.text = BuildingHelper.FormatTime(building.SecondsLeftToNextLevel() * 1000.0);
			progress.UpdateProgress(1f - (float)building.SecondsLeftToNextLevel() / (float)(building.GetBuildingNextLevel().buildingTime * 60.0));
		}
	}

	public void OnClick()
	{
		if (onClick != null)
		{
			onClick();
		}
		// A next level above 1 means an upgrade is in progress, and level 1 means a first build.
		if (building.GetBuildingNextLevel().bLevel > 1)
		{
			BuildingFinishUpgradePopup.Show(building);
		}
		else
		{
			BuildingFinishBuildPopup.Show(building);
		}
	}

	public void OnBtnClickAddWorker()
	{
		if (onClickAddWorker != null)
		{
			onClickAddWorker();
		}
	}
}
