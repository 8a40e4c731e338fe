using System;

namespace Tanks
{
	/// <summary>
	/// A building of the player in a zone. While endTime (server time in ms) is set, the next level
	/// is under construction; resources made since collectTime wait to be collected. Level -1 is a
	/// locked plot, level 0 open ground; removable ones may be demolished.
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
		public bool removable;

		public int GetLevel()
		{
			return level;
		}

		public Building GetBuilding()
		{
			return Query.instance.GetBuildingByLevel(level, type);
		}

		/// <summary>
		/// Null at the top level.
		/// </summary>
		public Building GetBuildingNextLevel()
		{
			return Query.instance.GetBuildingByLevel(level + 1, type);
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

		/// <summary>
		/// The gold that finishes the construction, secondsFromNow ahead: one a minute left, a started
		/// minute counting whole (90 seconds cost 2).
		/// </summary>
		public int GetAccelerationPrice(int secondsFromNow = 0)
		{
			return (int)Math.Ceiling(Math.Max(0d, SecondsLeftToNextLevel() - secondsFromNow) / 60d);
		}

		public int GetProductionRatePerHour()
		{
			Building building = GetBuilding();
			return building == null ? 0 : (int)(building.productionInSeconds * 3600d);
		}

		/// <summary>
		/// What is ready to collect, at most the storage size (0.5 per second for 100 seconds gives 50),
		/// then what of it the player can take: money only up to Query.LimitMoney. secondsFromNow
		/// looks ahead.
		/// </summary>
		public int[] CollectableResourses(int secondsFromNow = 0)
		{
			Building building = GetBuilding();
			if (building == null)
			{
				return new int[2];
			}
			double seconds = (Query.LocalTimeToServer(Query.GetTimeNow()) - collectTime) / 1000d + secondsFromNow;
			int ready = (int)Math.Min(building.storageSize, building.productionInSeconds * Math.Max(0d, seconds));
			if (BuildingHelper.GetBuildingBonusByBuildingType(type) != BonusType.Money)
			{
				return new int[] { ready, ready };
			}
			return new int[] { ready, (int)Math.Min(ready, Math.Max(0d, Query.instance.LimitMoney - Query.instance.CurrentUser.GetMoney())) };
		}
	}
}
