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
	}
}
