using System;

/// <summary>
/// A tank's stats as the screens show them.
/// </summary>
public static class TankStats
{
	/// <summary>
	/// The hit chance in percent from the mean of the aiming spreads: its square over 4.5216, at most
	/// 100, floored to a tenth (15 gives 49.7); the range is not part of the formula.
	/// </summary>
	public static float GetAccuracy(float range, float min, float max)
	{
		float middle = (min + max) / 2f;
		return (float)(Math.Floor(Math.Min(100f, middle * middle / 4.5216f) * 10f) / 10f);
	}
}
