using System;
using Tanks;
using UnityEngine;

/// <summary>
/// All workers are busy: the constructions running and the offer of one more worker, for gold or,
/// while the beginner pack is on sale, with the pack.
/// </summary>
public class BuildingAddWorkerPopup : UIMenu
{
	public UIGrid queueGrid;
	public GameObject rowPrefab;

	private bool addWorkerByGold;
	private Action onWorkerAdded;
	private Action onBeginnerPackClick;

	public static void Show(bool addWorkerByGold, Action onWorkerAdded = null, Action onBeginnerPackClick = null)
	{
		BuildingAddWorkerPopup instance = Create<UIRoot, BuildingAddWorkerPopup>("GUI/popups/buildings/BuildingAddWorkerPopup", Vector4.zero).GetComponent<BuildingAddWorkerPopup>();
		instance.addWorkerByGold = addWorkerByGold;
		instance.onWorkerAdded = onWorkerAdded;
		instance.onBeginnerPackClick = onBeginnerPackClick;
		instance.Init(instance.SetData);
	}

	private void SetData()
	{
		foreach (UserBuilding building in Query.instance.GetConstructingUserBuildings())
		{
			NGUITools.AddChild(queueGrid.gameObject, rowPrefab).GetComponent<ConstructionQueueRenderer>().SetData(building, Close);
		}
		NGUITools.AddChild(queueGrid.gameObject, rowPrefab).GetComponent<ConstructionQueueRenderer>().ShowWorkerOffer(addWorkerByGold, OnAddWorker);
		queueGrid.Reposition();
	}

	/// <summary>
	/// Without the gold the gold shop opens.
	/// </summary>
	private void OnAddWorker()
	{
		if (!addWorkerByGold)
		{
			ProcessAction(onBeginnerPackClick);
			Close();
		}
		else if (Query.instance.CurrentUser.gold < Settings.Get<int>(Def.QueueGold))
		{
			PurchaseMenu.Show(true);
		}
		else
		{
			Query.instance.BuyWorker(OnWorkerAdded);
		}
	}

	private void OnWorkerAdded(string result)
	{
		if (result != null)
		{
			WarningMenu.Show(Localization.Get(result), string.Empty, "Ok");
			return;
		}
		ProcessAction(onWorkerAdded);
		Close();
	}

	public void OnBtnClickClose()
	{
		Close();
	}
}
