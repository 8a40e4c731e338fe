/// <summary>
/// The items of the catalogue and those the player holds.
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
	/// False, with no parameters, for an id the catalogue does not have.
	/// </summary>
	public bool GetItemParametersByItemId(int itemId, out ItemParameters parameters)
	{
		ItemConfig config = Query.instance.itemConfigs.Find(i => i.id == itemId);
		parameters = config == null ? null : new ItemParameters { itemConfig = config, type = config.type };
		return config != null;
	}

	public UserItem GetUserItemByItemId(int itemId)
	{
		return Query.instance.userItems.Find(i => i.itemId == itemId);
	}
}
