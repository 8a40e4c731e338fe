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
			return (int)Query.instance.UpgradeGet(unit.type, unit.tier).prices[upgradesSet[(int)type]];
		}
	}
}
