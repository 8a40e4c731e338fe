/// <summary>
/// An item of the catalogue.
/// </summary>
public class ItemParameters
{
	public int id;
	/// <summary>The id of what the item stands for, such as the power-up of a power-up item.</summary>
	public int customId;
}
