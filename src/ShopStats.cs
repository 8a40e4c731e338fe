/*
 * Fills the stat labels of a unit panel. SetUnit writes the unit's base figures and then calls
 * SetAmmo with the default shell, which fills damage, piercing and range from that shell. SetAmmo
 * reads the stored unit for the range, so it relies on SetUnit having run first.
 */
using System;
using UnityEngine;

public class ShopStats : MonoBehaviour
{
	public const string SPACES = "     ";

	public UILabel labelDurability;

	public UILabel labelArmor;

	public UILabel labelViewRange;

	public UILabel labelSpeed;

	public UILabel labelCapacity;

	public UILabel labelCalibre;

	public UILabel labelRateOfFire;

	public UILabel labelAccuracy;

	public UILabel labelDamage;

	public UILabel labelPircieng;

	public UILabel labelRange;

	private Tanks.DefaultUnit unit;

	public void SetUnit(Tanks.DefaultUnit unit)
	{
		this.unit = unit;
		// A null unit is stored but leaves every label unchanged.
		if (unit == null)
		{
			return;
		}
		float min_accuracy = unit.min_accuracy;
		float max_accuracy = unit.max_accuracy;
		float visiblityRadius = unit.visiblityRadius;
		float speed = unit.speed;
		float front_armor = unit.front_armor;
		float side_armor = unit.side_armor;
		float back_armor = unit.back_armor;
		labelDurability.text = $"{unit.maxHP}";
		labelArmor.text = $"{front_armor} / {side_armor} / {back_armor}";
		// View range and speed are both multiplied by 30; speed is also rounded, so a speed of 0.5
		// shows as 15.
		labelViewRange.text = $"{visiblityRadius * 30f}";
		labelSpeed.text = $"{Math.Round(speed * 30f)}";
		labelCapacity.text = $"{unit.ammoSize}";
		labelCalibre.text = $"{unit.caliber}";
		// N2 formats the rate with two decimals and group separators for the current culture.
		labelRateOfFire.text = $"{TankStats.GetRate(unit, null, 0f):N2}";
		labelAccuracy.text = $"{TankStats.GetAccuracy(unit.range, min_accuracy, max_accuracy)}";
		SetAmmo(Query.instance.GetDefaultShell(unit));
	}

	public void SetAmmo(Tanks.ShellShop shell)
	{
		// Each shell row ends with padding and a dash.
		labelDamage.text = $"{shell.mindamage}-{shell.maxdamage}{SPACES}-";
		labelPircieng.text = $"{shell.koef_piercing}-{shell.armor_piercing}{SPACES}-";
		labelRange.text = $"{TankStats.GetRange(unit, shell, 0f)}{SPACES}-";
	}
}
