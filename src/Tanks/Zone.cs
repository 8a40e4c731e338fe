namespace Tanks
{
	/// <summary>
	/// A zone of the map, open from a player level, with the catalogue buildings it allows.
	/// gold is its unlock price, campaign the campaign played in it (0 for none).
	/// </summary>
	public class Zone
	{
		public int id;
		public int forLevel;
		public int[] buildingIds;
		/// <summary>The missions of the zone's campaign.</summary>
		public int missions;
		public int gold;
		public int campaign;
	}
}
