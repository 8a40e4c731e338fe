namespace Tanks
{
	/// <summary>
	/// A shell of the catalogue.
	/// </summary>
	public class ShellShop
	{
		public int id;
		public string name;
		public string icon;
		public float gold;
		public int money;
		public int mindamage;
		public int maxdamage;
		public float range;
		public float armor_piercing;
		public float koef_piercing;
		public int minpen;
		public int maxpen;
	}
}
