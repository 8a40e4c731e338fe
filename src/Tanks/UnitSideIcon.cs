namespace Tanks
{
	/// <summary>
	/// The flag sprites of the sides (nations), by the server's side code.
	/// </summary>
	public class UnitSideIcon
	{
		public static string GetSideFlag(int side)
		{
			return "flag_" + side;
		}

		/// <summary>
		/// The small flag of list rows.
		/// </summary>
		public static string GetSideFlag2(int side)
		{
			return "flag_small_" + side;
		}
	}
}
