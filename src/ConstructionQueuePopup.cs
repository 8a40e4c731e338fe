/*
 * Popup listing every building under construction, with the one it was opened for moved to the
 * top, followed by one extra row for workers. Any row can close the popup through OnBtnClickClose.
 */
using System;
using System.Collections.Generic;
using Tanks;
using UnityEngine;

/// <summary>
/// The constructions running, the given one first, and the workers free; a row's click opens its
/// finish popup.
/// </summary>
public class ConstructionQueuePopup : UIMenu
{
	public UIGrid queueGrid;
	public GameObject rowPrefab;

	private UserBuilding building;
	private Action onClose;

	public static void Show(UserBuilding building, Action onClose = null)
	{
		ConstructionQueuePopup instance = Create<UIRoot, ConstructionQueuePopup>("GUI/popups/buildings/ConstructionQueuePopup", Vector4.zero).GetComponent<ConstructionQueuePopup>();
		instance.building = building;
		instance.onClose = onClose;
		instance.Init(instance.SetData);
	}

	private void SetData()
	{
		List<UserBuilding> buildings = Query.instance.GetConstructingUserBuildings();
		// Remove followed by Insert puts the given building first without a duplicate. If the
		// building was not in the list, Remove does nothing and it is still added at the front.
		buildings.Remove(building);
		buildings.Insert(0, building);
		foreach (UserBuilding queued in buildings)
		{
			NGUITools.AddChild(queueGrid.gameObject, rowPrefab).GetComponent<ConstructionQueueRenderer>().SetData(queued, OnBtnClickClose);
		}
		// The same row prefab, switched to its workers display, is always appended last.
		NGUITools.AddChild(queueGrid.gameObject, rowPrefab).GetComponent<ConstructionQueueRenderer>().ShowWorkersInfo();
		// Runs after all rows are added so that the grid lays out every new child.
		queueGrid.Reposition();
	}

	public void OnBtnClickClose()
	{
		ProcessAction(onClose);
		Close();
	}
}
