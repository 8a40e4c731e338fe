using Tanks;

public static class BuildingHelper
{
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
