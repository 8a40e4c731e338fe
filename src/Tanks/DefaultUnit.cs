using System.Collections.Generic;

namespace Tanks
{
	/// <summary>
	/// A tank of the catalogue. The modifications of one tank (premium 0 basic, 1 modified, 2 elite)
	/// share its name and tier; requirements are what a hangar tank must have spent to reach it.
	/// </summary>
	public class DefaultUnit
	{
		public int id;
		public string name;
		public int tier;
		public int type;
		public int money;
		public int gold;
		public int min_level;
		public int premium;
		public int cost;
		public int unit_side;
		public int caliber;
		public int ammoSize;
		public int maxHP;
		public float front_armor;
		public float side_armor;
		public float back_armor;
		public float speed;
		public float rate;
		public float visiblityRadius;
		public float min_accuracy;
		public float max_accuracy;
		public int hqLevel;
		public int maxUpgrades;
		public List<Bonus> requirements = new List<Bonus>();

		public string GetIcon()
		{
			return name;
		}

		public string GetLocaleName()
		{
			return "tank." + name;
		}

		public string GetTankType()
		{
			return ((TankType)type).GetLabel();
		}
	}
}
