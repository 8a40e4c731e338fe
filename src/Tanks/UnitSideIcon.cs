namespace Tanks
{
	/// <summary>
	/// The flag sprites of the sides (UnitSide codes).
	/// </summary>
	public static class UnitSideIcon
	{
		/// <summary>
		/// The small flag of cards and panels: side 3 is "flag_03_02".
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
