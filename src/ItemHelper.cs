/// <summary>
/// Item rules shared by the screens.
/// </summary>
public static class ItemHelper
{
	/// <summary>
	/// Speed-ups of this many minutes or more finish any construction at once.
	/// </summary>
	public const float InstantConstruction = 10000f;

	/// <summary>
	/// The item's picture: "item_" and its name.
	/// </summary>
	public static string GetImage(ItemParameters parameters)
	{
		return "item_" + parameters.itemConfig.name;
	}
}
