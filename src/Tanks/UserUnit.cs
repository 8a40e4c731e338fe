namespace Tanks
{
	/// <summary>
	/// A tank as the server sends it (read by UserUnitConverter): the ids of its catalogue tank and crew.
	/// </summary>
	public class UserUnit
	{
		public int id;
		public int unit;
		public string name;
		public int[] upgrades;
		public int power;
		public int crew;

		/// <summary>The level that all of the tank's upgrades have reached.</summary>
		public int GetUpgradesSet()
		{
			return upgrades.Length == 0 ? 0 : System.Linq.Enumerable.Min(upgrades);
		}
		public int shell;
		public int extraShell;
		public int extra_shell_num;
	}
}
