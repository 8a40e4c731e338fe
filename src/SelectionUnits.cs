using System;
using System.Collections.Generic;
using System.Linq;
using Tanks;
using UnityEngine;

/// <summary>
/// The choice of tanks from the hangar; ShowDefenders opens it for the arena's defenders.
/// </summary>
public class SelectionUnits : UIMenu
{
	public static SelectionUnits instance;

	public UIGrid unitsGrid;
	public UIToggle unitPrefab;

	private Action<int[]> onSelect;
	private Action onCancel;

	/// <summary>
	/// A toggle for each tank of the hangar, named by its id and on for those of the squad; OK hands on
	/// the ids of the tanks that are on.
	/// </summary>
	public static void ShowDefenders(Action<int[]> onSetDefenders, IEnumerable<int> squad, Action onCancelDefenders)
	{
		GameObject go = Create<UIRoot, SelectionUnits>("GUI/SelectionUnits", Vector4.zero, true);
		instance = go.GetComponent<SelectionUnits>();
		instance.onSelect = onSetDefenders;
		instance.onCancel = onCancelDefenders;
		foreach (HangarUnit unit in Query.instance.Units)
		{
			GameObject item = NGUITools.AddChild(instance.unitsGrid.gameObject, instance.unitPrefab.gameObject);
			item.name = unit.id.ToString();
			item.GetComponent<UIToggle>().value = squad.Contains(unit.id);
			item.GetComponent<UILabel>().text = (string.IsNullOrEmpty(unit.name) ? unit.unit.name : unit.name) + " " + unit.power;
		}
		instance.unitsGrid.Reposition();
		instance.Init();
	}

	public void OnBtnClickOk()
	{
		int[] selected = unitsGrid.GetChildList().Where(t => t.GetComponent<UIToggle>().value).Select(t => int.Parse(t.name)).ToArray();
		Close();
		if (onSelect != null)
		{
			onSelect(selected);
		}
	}

	public void OnBtnClickCancel()
	{
		Close();
		ProcessAction(onCancel);
	}
}
