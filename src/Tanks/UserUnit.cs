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

		/// <summary>The upgrade levels the tank has taken in all, as HangarUnit counts them.</summary>
		public int GetUpgradesSet()
		{
			return System.Linq.Enumerable.Sum(upgrades);
		}
		public int shell;
		public int extraShell;
		public int extra_shell_num;
	}
}
