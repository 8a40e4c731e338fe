using System;
using Tanks;
using UnityEngine;

/// <summary>
/// A catalogue tank's ratings on a scale of 0 to 10, and the figures the shop shows.
/// </summary>
public static class TankStats
{
	/// <summary>Ranges are kept in cells; the longest gun reaches 10.</summary>
	private const float MaxRange = 10f;

	/// <summary>
	/// The shell's mean damage a second: damage 20 to 30 at 12 shots a minute gives 5.
	/// </summary>
	public static double GetAttackStat(DefaultUnit unit, ShellShop shell)
	{
		return (shell.mindamage + shell.maxdamage) / 2d * unit.rate / 60d;
	}

	/// <summary>
	/// Hit points a hundred and mean armour a ten, halved: 300 and 40 give 3.5.
	/// </summary>
	public static double GetDefenceStat(DefaultUnit unit)
	{
		return (unit.maxHP / 100d + (unit.front_armor + unit.side_armor + unit.back_armor) / 30d) / 2d;
	}

	/// <summary>
	/// Accuracy 0.3 to 0.8 gives 5.5.
	/// </summary>
	public static double GetAimingStat(DefaultUnit unit)
	{
		return (unit.min_accuracy + unit.max_accuracy) * 5d;
	}

	public static double GetManevStat(DefaultUnit unit)
	{
		return unit.speed * 4d;
	}

	/// <summary>
	/// Shots a minute, raised by the bonus (0.1 for 10 percent).
	/// </summary>
	public static float GetRate(DefaultUnit unit, ShellShop shell, float bonus)
	{
		return unit.rate * (1f + bonus);
	}

	/// <summary>
	/// The hit chance in percent at a distance in cells: max accuracy close by, min at MaxRange.
	/// </summary>
	public static float GetAccuracy(float distance, float minAccuracy, float maxAccuracy)
	{
		return Mathf.RoundToInt(Mathf.Lerp(maxAccuracy, minAccuracy, distance / MaxRange) * 100f);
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
