using System;

namespace Tanks
{
	/// <summary>
	/// A building of the player in a zone. While endTime (server time in ms) is set, the next level
	/// is under construction; resources made since collectTime wait to be collected.
	/// </summary>
	public class UserBuilding
	{
		public int id;
		public int zone;
		public int slot;
		public BuildingType type;
		public int level;
		public double endTime;
		public double collectTime;

		public Building GetBuilding()
		{
			return Query.instance.GetBuildingByLevel(level, type);
		}

		/// <summary>
		/// True until the server has finished the construction, even when no time is left.
		/// </summary>
		public bool IsUnderConstruction()
		{
			return endTime > 0d;
		}

		public double SecondsLeftToNextLevel()
		{
			return Math.Max(0d, (Query.ServerTimeToLocal(endTime) - Query.GetTimeNow()) / 1000d);
		}

		public int GetProductionRatePerHour()
		{
			Building building = GetBuilding();
			return building == null ? 0 : (int)(building.productionInSeconds * 3600d);
		}

		/// <summary>
		/// What is ready to collect, at most the storage size: 0.5 per second for 100 seconds gives 50.
		/// </summary>
		public int[] CollectableResourses()
		{
			Building building = GetBuilding();
			if (building == null)
			{
				return new int[1];
			}
			double seconds = (Query.LocalTimeToServer(Query.GetTimeNow()) - collectTime) / 1000d;
			return new int[] { (int)Math.Min(building.storageSize, building.productionInSeconds * Math.Max(0d, seconds)) };
		}
	}
}
