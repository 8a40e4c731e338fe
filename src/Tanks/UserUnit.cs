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
		public int extra_shell_num;
	}
}
