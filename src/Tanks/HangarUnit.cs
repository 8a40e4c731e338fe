namespace Tanks
{
	/// <summary>
	/// A tank in the player's hangar, with its catalogue tank and crew looked up.
	/// </summary>
	public class HangarUnit
	{
		public int id;
		public DefaultUnit unit;
		public string name;
		public UserCrew crew;
		public int[] upgradesSet;
		public int power;

		/// <summary>
		/// The parts that the stat's next upgrade level costs.
		/// </summary>
		public int GetParamNextPrice(UpgradeType type)
		{
			return (int)Query.instance.UpgradeGet((int)unit.type, unit.tier).prices[upgradesSet[(int)type]];
		}

		public int shell_num;

		/// <summary>
		/// The name the player gave it, else the catalogue tank's.
		/// </summary>
		public string GetName()
		{
			return string.IsNullOrEmpty(name) ? Localization.Get(unit.GetLocaleName()) : name;
		}

		/// <summary>
		/// The upgrade levels set, summed.
		/// </summary>
		public int GetUpgradesSet()
		{
			int sum = 0;
			foreach (int level in upgradesSet)
			{
				sum += level;
			}
			return sum;
		}
	}
}
