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
		public TankType type;
		public int money;
		public int gold;
		public int min_level;

		public int premium;
		public int unit_side;
		/// <summary>The tank's power.</summary>
		public int cost;
		/// <summary>The catalogue shell it fires by default.</summary>
		public int shell;
		public int caliber;
		public int ammoSize;
		public int maxHP;
		public float front_armor;
		public float side_armor;
		public float back_armor;
		public float speed;
		public float visiblityRadius;
		public float range;
		public float min_accuracy;
		public float max_accuracy;
		/// <summary>Shots a minute.</summary>
		public float rate;
		public int hqLevel;
		public int maxUpgrades;
		public List<Bonus> requirements = new List<Bonus>();

		/// <summary>The name of the tank's picture under Textures/Tanks.</summary>
		public string GetIcon()
		{
			return "tank" + id;
		}

		public string GetLocaleName()
		{
			return "tank." + name;
		}

		public string GetTankType()
		{
			return type.GetLabel();
		}
	}
}
