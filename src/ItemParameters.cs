/// <summary>
/// What an item id stands for: its catalogue item and kind.
/// </summary>
public class ItemParameters
{
	public ItemConfig itemConfig;
	public UserItem.Type type;
}
