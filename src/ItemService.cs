/// <summary>
/// The catalogue's items and the player's amounts of them.
/// </summary>
public class ItemService : AbstractService
{
	private static ItemService instance;

	public static ItemService Instance
	{
		get { return instance ?? (instance = new ItemService()); }
	}

	protected ItemService()
	{
	}

	/// <summary>
	/// Null when the player has none of the item.
	/// </summary>
	public UserItem GetUserItemByItemId(int itemId)
	{
		return Query.instance.userItems.Find(i => i.itemId == itemId);
	}

	public bool GetItemParametersByItemId(int itemId, out ItemParameters parameters)
	{
		ItemConfig config = Query.instance.items.Find(i => i.id == itemId);
		parameters = config == null ? null : new ItemParameters { itemConfig = config };
		return parameters != null;
	}
}
