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

		/// <summary>The name of the tank's picture under Textures/Tanks.</summary>
		public string GetIcon()
		{
			return "tank" + id;
		}
		public float range;
		public float min_accuracy;
		public float max_accuracy;
	}
}
