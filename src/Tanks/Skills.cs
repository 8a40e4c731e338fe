namespace Tanks
{
	/// <summary>
	/// A crew skill of the catalogue.
	/// </summary>
	public class Skills
	{
		public int id;
		public string name;
		public int type;
		public double value1;
		public double value2;
	}
}
