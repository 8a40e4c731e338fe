/// <summary>
/// A catalogue item: its kind, its settings and what it stands for.
/// </summary>
public class ItemParameters
{
	public UserItem.Type type;
	public ItemConfig itemConfig;
	/// <summary>The id of what the item stands for, such as the power-up of a power-up item.</summary>
	public int customId;
}
