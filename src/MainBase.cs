/// <summary>
/// The player's base on the map.
/// </summary>
public static class MainBase
{
	/// <summary>
	/// The share of its storage a building holds before the map shows its resource badge.
	/// </summary>
	public const float RESOURCE_THRESHOLD = 0.8f;
}
