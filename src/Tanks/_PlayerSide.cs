namespace Tanks
{
	/// <summary>
	/// The team of a player or unit; the waiting screen's team grids are in this order.
	/// </summary>
	public enum _PlayerSide
	{
		SideA = 0,
		SideB = 1,
		Neutral = 2
	}
}
