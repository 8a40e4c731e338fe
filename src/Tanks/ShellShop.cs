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
		public int mindamage;
		public int maxdamage;
		public float range;
		public int minpen;
		public int maxpen;
	}
}
