using System;
using System.Collections;
using System.Collections.Generic;
using Tanks;
using UnityEngine;

/// <summary>
/// A hint listing tanks, each with its name and power and its tier row. It closes after the given
/// seconds when they are given; onClose runs when it goes.
/// </summary>
public class LogInfoMenu : UIMenu
{
	const int rowHeight = 40;

	public UISprite background;
	public UITable unitsTable;
	public UILabel labelPrefab;
	public LogMenuTierRenderer tierPrefab;

	protected Action onClose;

	/// <summary>
	/// Each entry holds a tank's power, its catalogue tank and its upgrade set; the background fits the rows.
	/// </summary>
	protected void SetData(List<PairValue<int, DefaultUnit, int>> units, float? seconds)
	{
		foreach (PairValue<int, DefaultUnit, int> unit in units)
		{
			UILabel label = NGUITools.AddChild(unitsTable.gameObject, labelPrefab.gameObject).GetComponent<UILabel>();
			label.text = string.Format(Localization.Get("logInfoMenu.unit"), unit.Value2.name, unit.Value1);
			LogMenuTierRenderer tier = NGUITools.AddChild(unitsTable.gameObject, tierPrefab.gameObject).GetComponent<LogMenuTierRenderer>();
			tier.SetData((TankType)unit.Value2.type, unit.Value2.tier, unit.Value2.premium);
		}
		unitsTable.Reposition();
		background.height = rowHeight * (units.Count + 1);
		if (seconds.HasValue)
		{
			StartCoroutine(CloseAfter(seconds.Value));
		}
	}

	private IEnumerator CloseAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Close();
	}

	private void OnDestroy()
	{
		ProcessAction(onClose);
	}
}
