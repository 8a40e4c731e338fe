namespace Tanks
{
	/// <summary>
	/// A tank of the catalogue.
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
		public int maxHP;
	}
}
