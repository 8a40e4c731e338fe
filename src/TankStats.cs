using System;
using Tanks;
using UnityEngine;

/// <summary>
/// A tank's figures from its catalogue tank and shells; a player's tank's speed, range (a range
/// level's gain is in cells, 30 m each), view and accuracy with its upgrades. The four summary stats run from 0 to 100.
/// </summary>
public static class TankStats
{
	/// <summary>
	/// The shell's mean damage by shots per second.
	/// </summary>
	public static double GetAttackStat(DefaultUnit unit, ShellShop shell)
	{
		return shell == null ? 0d : Math.Min(100d, (shell.mindamage + shell.maxdamage) / 2d * unit.rate);
	}

	/// <summary>
	/// With no shell loaded, the default one.
	/// </summary>
	public static double GetAttackStat(HangarUnit tank)
	{
		return GetAttackStat(tank.unit, tank.shell_type ?? Query.instance.GetDefaultShell(tank.unit));
	}

	/// <summary>
	/// A tenth of the hit points and the mean armour: 300 hp and armour 60/40/20 give 70.
	/// </summary>
	public static double GetDefenceStat(DefaultUnit unit)
	{
		return Math.Min(100d, unit.maxHP / 10d + (unit.front_armor + unit.side_armor + unit.back_armor) / 3d);
	}

	public static double GetDefenceStat(HangarUnit tank)
	{
		return GetDefenceStat(tank.unit);
	}

	/// <summary>
	/// The chance to hit, in percent.
	/// </summary>
	public static double GetAimingStat(DefaultUnit unit)
	{
		return HangarTankStats.GetAccuracy(unit.min_accuracy, unit.max_accuracy);
	}

	public static double GetAimingStat(HangarUnit tank)
	{
		return HangarTankStats.GetAccuracy(GetMinAccuracy(tank), GetMaxAccuracy(tank));
	}

	/// <summary>
	/// Twice the speed.
	/// </summary>
	public static double GetManevStat(DefaultUnit unit)
	{
		return Math.Min(100d, unit.speed * 2d);
	}

	public static double GetManevStat(HangarUnit tank)
	{
		return Math.Min(100d, GetSpeed(tank) * 2d);
	}

	public static int GetMaxHP(HangarUnit tank)
	{
		return tank.unit.maxHP;
	}

	/// <summary>
	/// Shots per second.
	/// </summary>
	public static float GetRate(HangarUnit tank)
	{
		return tank.unit.rate;
	}

	/// <summary>
	/// The tank's upgrade levels of the stat times the stat's gain a level.
	/// </summary>
	private static float GetUpgradeGain(HangarUnit tank, UpgradeType type)
	{
		return tank.upgradesSet[(int)type] * Query.instance.UpgradeGet((int)tank.unit.type, tank.unit.tier).increments[(int)type];
	}

	public static float GetMinAccuracy(HangarUnit tank)
	{
		return tank.unit.min_accuracy + GetUpgradeGain(tank, UpgradeType.minAccuracy);
	}

	public static float GetMaxAccuracy(HangarUnit tank)
	{
		return tank.unit.max_accuracy + GetUpgradeGain(tank, UpgradeType.maxAccuracy);
	}

	public static float GetVisibilityRadius(HangarUnit tank)
	{
		return tank.unit.visiblityRadius + GetUpgradeGain(tank, UpgradeType.visibilityRadius);
	}

	public static float GetSpeed(HangarUnit tank)
	{
		return tank.unit.speed + GetUpgradeGain(tank, UpgradeType.speed);
	}

	public static float GetFrontArmor(HangarUnit tank)
	{
		return tank.unit.front_armor;
	}

	public static float GetSideArmor(HangarUnit tank)
	{
		return tank.unit.side_armor;
	}

	public static float GetBackArmor(HangarUnit tank)
	{
		return tank.unit.back_armor;
	}

	public static int GetPrimaryMinDamage(HangarUnit tank)
	{
		return tank.shell_type.mindamage;
	}

	public static int GetPrimaryMaxDamage(HangarUnit tank)
	{
		return tank.shell_type.maxdamage;
	}

	public static int GetSecondaryMinDamage(HangarUnit tank)
	{
		return tank.extra_shell_type.mindamage;
	}

	public static int GetSecondaryMaxDamage(HangarUnit tank)
	{
		return tank.extra_shell_type.maxdamage;
	}

	public static int GetPrimaryMinArmorPen(HangarUnit tank)
	{
		return tank.shell_type.minpen;
	}

	public static int GetPrimaryMaxArmorPen(HangarUnit tank)
	{
		return tank.shell_type.maxpen;
	}

	public static int GetSecondaryMinArmorPen(HangarUnit tank)
	{
		return tank.extra_shell_type.minpen;
	}

	public static int GetSecondaryMaxArmorPen(HangarUnit tank)
	{
		return tank.extra_shell_type.maxpen;
	}

	public static float GetPrimaryRange(HangarUnit tank)
	{
		return tank.shell_type.range + GetUpgradeGain(tank, UpgradeType.range) * 30f;
	}

	public static float GetSecondaryRange(HangarUnit tank)
	{
		return tank.extra_shell_type.range + GetUpgradeGain(tank, UpgradeType.range) * 30f;
	}

	/// <summary>
	/// Shots a minute, raised by the bonus (0.1 for 10 percent).
	/// </summary>
	public static float GetRate(DefaultUnit unit, ShellShop shell, float bonus)
	{
		return unit.rate * (1f + bonus);
	}

	/// <summary>
	/// The hit chance in percent, by the hangar's rule at any distance.
	/// </summary>
	public static float GetAccuracy(float distance, float minAccuracy, float maxAccuracy)
	{
		return HangarTankStats.GetAccuracy(minAccuracy, maxAccuracy);
	}

	/// <summary>
	/// How far the tank hits in metres (30 a cell): its gun's range or the shell's, the shorter,
	/// raised by the bonus.
	/// </summary>
	public static float GetRange(DefaultUnit unit, ShellShop shell, float bonus)
	{
		return Math.Min(unit.range * 30f, shell.range) * (1f + bonus);
	}
}
