namespace Tanks
{
	/// <summary>
	/// A power-up of the catalogue.
	/// </summary>
	public class PowerUp
	{
		public int id;
		public string name;
		public PowerUpType type;
		public string category;
		public int clas;
		public float gold;
		public int money;
		public bool forSale;

		/// <summary>
		/// The sprite, named after the power-up.
		/// </summary>
		public string GetIcon()
		{
			return name;
		}
	}
}
