namespace Tanks
{
	/// <summary>
	/// The numbers are the server's building type codes; 0 is no building.
	/// </summary>
	public enum BuildingType
	{
		None = 0,
		HeadQuarters = 1,
		Factory = 2,
		Market = 3,
		BattleArena = 4,
		Ground = 5
	}
}
