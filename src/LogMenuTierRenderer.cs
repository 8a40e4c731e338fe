/*
 * Shows a tank's type label and tier numeral, and picks the icon and numeral colour by
 * modification: modification 0 uses sprite tier_01.
 */
using UnityEngine;
using Tanks;

public class LogMenuTierRenderer : MonoBehaviour
{
	public UILabel labelTier;
	public UILabel labelType;
	public UISprite icon;

	public void SetData (TankType type, int tier, int modification)
	{
		icon.spriteName = "tier_0" + (modification+1) + "";
		labelTier.text = Heap.romanTierSymbols[tier];
		labelTier.color = HangarTankRenderer.MODIFICATION_COLORS[modification];
		labelType.text = type.GetLabel ();
	}
};
