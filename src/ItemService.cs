using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The catalogue's items, loaded with the catalogue, and the player's stock of them.
/// </summary>
public class ItemService : AbstractService
{
	private static ItemService instance;

	public static ItemService Instance
	{
		get
		{
			return instance ?? (instance = new ItemService());
		}
	}

	/// <summary>
	/// By item id.
	/// </summary>
	public Dictionary<int, ItemParameters> items = new Dictionary<int, ItemParameters>();

	protected ItemService()
	{
	}

	/// <summary>
	/// The items the player has at least one of, by item id.
	/// </summary>
	public Dictionary<int, UserItem> ListUserUserItems()
	{
		return Query.instance.userItems.Where(i => i.amount > 0f).ToDictionary(i => i.itemId);
	}

	public bool GetItemParametersByItemId(int itemId, out ItemParameters parameters)
	{
		return items.TryGetValue(itemId, out parameters);
	}

	public UserItem GetUserItemByItemId(int itemId)
	{
		return Query.instance.userItems.Find(i => i.itemId == itemId);
	}

	/// <summary>
	/// The id of what the item stands for, such as the power-up of a power-up item; 0 for an item
	/// not in the catalogue.
	/// </summary>
	public int GetItemCustomIdByItemId(int itemId)
	{
		ItemParameters item;
		return items.TryGetValue(itemId, out item) ? item.customId : 0;
	}
}
