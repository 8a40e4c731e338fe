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
			return string.Format("flag_{0:00}_02", side);
		}

		public static string GetSideFlag2(UnitSide side)
		{
			return GetSideFlag2((int)side);
		}
	}
}
