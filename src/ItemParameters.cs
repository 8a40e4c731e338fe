/// <summary>
/// A catalogue item: its kind and its settings.
/// </summary>
public class ItemParameters
{
	public UserItem.Type type;
	public ItemConfig itemConfig;
}
