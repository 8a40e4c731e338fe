namespace Tanks
{
	/// <summary>
	/// The server's tank class codes, as DefaultUnit.type holds them.
	/// </summary>
	public enum TankType
	{
	}

	public static class TankTypeExtension
	{
		/// <summary>
		/// The class's name, localised by its code: "TANK_TYPE_2".
		/// </summary>
		public static string GetLabel(this TankType type)
		{
			return Localization.Get("TANK_TYPE_" + (int)type);
		}
	}
}
