/*
 * Opens a popup that renders a finished building from its UserBuilding's building data, and hands
 * the caller's callback to ProcessAction when OK is pressed.
 */
using System;
using Tanks;
using UnityEngine;

/// <summary>
/// A construction has finished: the building at its new level.
/// </summary>
public class BuildingCompletePopup : UIMenu
{
	public BuildingRenderer buildingRenderer;

	private Action onClose;

	public static void Show(UserBuilding building, Action onClose)
	{
		BuildingCompletePopup instance = Create<UIRoot, BuildingCompletePopup>("GUI/popups/buildings/BuildingCompletePopup", Vector4.zero, true).GetComponent<BuildingCompletePopup>();
		instance.buildingRenderer.SetData(building.GetBuilding(), true);
		instance.onClose = onClose;
		instance.Init();
	}

	public void OnBtnClickOk()
	{
		// The callback is processed before Close, while the popup still exists.
		ProcessAction(onClose);
		Close();
	}
}
