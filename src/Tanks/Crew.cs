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
	}
}
