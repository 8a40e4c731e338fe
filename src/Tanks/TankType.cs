namespace Tanks
{
	/// <summary>
	/// The server's tank class codes, as DefaultUnit.type holds them.
	/// </summary>
	public enum TankType
	{
		Medium = 1,
		Heavy = 2
	}

	public static class TankTypeExtensions
	{
		/// <summary>The class's localised name, key "tankType" and its code.</summary>
		public static string GetLabel(this TankType type)
		{
			return Localization.Get("tankType" + (int)type);
		}
	}
}
