using System;
using System.Collections.Generic;
using Tanks;

/// <summary>
/// Texts, images and bonus lists of buildings for the popups and the base map, and the buildings
/// the player has.
/// </summary>
public static class BuildingHelper
{
	private static readonly HashSet<int> constructing = new HashSet<int>();

	/// <summary>
	/// A finished building on the map; one that the map showed under construction before has just
	/// been completed, so the completion popup opens.
	/// </summary>
	public static void AddKnownBuilding(int id)
	{
		if (constructing.Remove(id))
		{
			BuildingCompletePopup.Show(Query.instance.userBuildings.Find(b => b.id == id), null);
		}
	}

	public static void RemoveKnownBuilding(int id)
	{
		constructing.Add(id);
	}

	/// <summary>
	/// The largest units of a duration in ms: "1h 05m", "9m 30s", "45s".
	/// </summary>
	public static string FormatTime(double ms)
	{
		TimeSpan time = TimeSpan.FromMilliseconds(Math.Max(0d, ms));
		if (time.TotalHours >= 1d)
		{
			return string.Format("{0}h {1:00}m", (int)time.TotalHours, time.Minutes);
		}
		if (time.Minutes > 0)
		{
			return string.Format("{0}m {1:00}s", time.Minutes, time.Seconds);
		}
		return time.Seconds + "s";
	}

	/// <summary>
	/// The time a speed-up item of the given minutes takes off: "-30m 00s".
	/// </summary>
	public static string FormatTimeSpeedUp(float minutes)
	{
		return "-" + FormatTime(minutes * 60000d);
	}

	/// <summary>
	/// What a building makes: factories parts, the others money (the headquarters holds it).
	/// </summary>
	public static BonusType GetBuildingBonusByBuildingType(BuildingType type)
	{
		return type == BuildingType.Factory ? BonusType.Parts : BonusType.Money;
	}

	public static string GetResourceImageByBuildingType(BuildingType type)
	{
		return Bonus.GetBonusImage(GetBuildingBonusByBuildingType(type));
	}

	/// <summary>
	/// The level's bonuses as localisation keys with values: production an hour and storage (the
	/// money limit for the headquarters).
	/// </summary>
	public static List<PairValue<string, int>> GetBuildingBonusList(Building building)
	{
		List<PairValue<string, int>> list = new List<PairValue<string, int>>();
		if (building.productionInSeconds > 0d)
		{
			list.Add(new PairValue<string, int>("buildingBonus.production", (int)(building.productionInSeconds * 3600d)));
		}
		if (building.storageSize > 0f)
		{
			list.Add(new PairValue<string, int>(building.typeEnum == BuildingType.HeadQuarters ? "buildingBonus.moneyLimit" : "buildingBonus.storage", (int)building.storageSize));
		}
		return list;
	}

	/// <summary>
	/// The next level's bonuses, each with the value now and the value at the next level.
	/// </summary>
	public static List<PairValue<string, PairValue<int, int>>> GetBuildingBonusList(UserBuilding building)
	{
		Building current = building.GetBuilding();
		List<PairValue<string, int>> now = current == null ? new List<PairValue<string, int>>() : GetBuildingBonusList(current);
		List<PairValue<string, PairValue<int, int>>> list = new List<PairValue<string, PairValue<int, int>>>();
		foreach (PairValue<string, int> next in GetBuildingBonusList(building.GetBuildingNextLevel()))
		{
			PairValue<string, int> value = now.Find(b => b.Value1 == next.Value1);
			list.Add(new PairValue<string, PairValue<int, int>>(next.Value1, new PairValue<int, int>(value == null ? 0 : value.Value2, next.Value2)));
		}
		return list;
	}

	/// <summary>
	/// The radar that finds opponents is the battle arena.
	/// </summary>
	public static bool HasRadar()
	{
		return HasBuildingByType(BuildingType.BattleArena);
	}

	/// <summary>
	/// Built at least to level 1, in any zone.
	/// </summary>
	public static bool HasBuildingByType(BuildingType type)
	{
		return Query.instance.userBuildings.Exists(b => b.type == type && b.level > 0);
	}

	/// <summary>
	/// Being built or raised to its next level, in any zone.
	/// </summary>
	public static bool isConstructingBuilding(BuildingType type)
	{
		return Query.instance.userBuildings.Exists(b => b.type == type && b.IsUnderConstruction());
	}
}
