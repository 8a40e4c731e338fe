public static class ItemHelper
{
	/// <summary>
	/// The item's sprite: "item_" and its name.
	/// </summary>
	public static string GetImage(ItemParameters parameters)
	{
		return "item_" + parameters.itemConfig.name;
	}
}
