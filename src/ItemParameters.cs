/// <summary>
/// What the screens show of an item.
/// </summary>
public class ItemParameters
{
	public ItemConfig itemConfig;
}
