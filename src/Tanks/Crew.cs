namespace Tanks
{
	/// <summary>
	/// A crew of the catalogue.
	/// </summary>
	public class Crew
	{
		public int id;
		public string name;
		public int tier;
		public int side;
		public int gold;
		public int money;
		/// <summary>Its skills: the first opens at tier 1, the next at tier 2...</summary>
		public int[] skills;
	}
}
