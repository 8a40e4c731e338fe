using System;
using Tanks;
using UnityEngine;

/// <summary>
/// A tank of the hangar: its picture, name, tier, level and power, and the crew in it.
/// </summary>
public class HangarTankRenderer : MonoBehaviour
{
	/// <summary>
	/// The colour of each modification of a tank, from the first.
	/// </summary>
	public static readonly Color[] MODIFICATION_COLORS = EvolveMenu.ModificationColors;

	public UITexture icon;
	public UILabel labelName;
	public UILabel labelTier;
	public UILabel labelLevel;
	public UILabel labelPower;
	public GameObject crewStatusContainer;
	public UILabel labelCrew;

	private Action onClick;

	public void SetTank(HangarUnit tank, Action onClick)
	{
		this.onClick = onClick;
		icon.mainTexture = Resources.Load<Texture>("Textures/Tanks/" + tank.unit.GetIcon());
		labelName.text = tank.GetName();
		labelTier.text = Heap.romanTierSymbols[tank.unit.tier];
		labelLevel.text = string.Format(Localization.Get("PLAYER_LVL_PARAM"), tank.GetUpgradesSet() + 1);
		labelPower.text = tank.power.ToString();
		labelCrew.text = tank.crew != null ? Localization.Get(tank.crew.name) : Localization.Get("hangar.noCrew");
	}

	private void OnClick()
	{
		if (onClick != null)
		{
			onClick();
		}
	}
}
