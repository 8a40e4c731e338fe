/*
 * Shows a bonus row with two values: the base SetData fills the first value and bonusValueLabel2
 * gets the second.
 */
using UnityEngine;

public class BuildingPopupDoubleBonusRenderer : BuildingPopupBonusRenderer
{
	public UILabel bonusValueLabel2;

	public void SetData(string type, int value, int value2)
	{
		SetData(type, value);
		bonusValueLabel2.text = value2.ToString();
	}
}
