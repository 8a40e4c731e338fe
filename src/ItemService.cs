using System.Collections.Generic;

/// <summary>
/// The catalogue's items, loaded with the catalogue, and the player's amounts of them.
/// </summary>
public class ItemService
{
	private static ItemService instance;

	public static ItemService Instance
	{
		get
		{
			return instance ?? (instance = new ItemService());
		}
	}

	public List<ItemParameters> items = new List<ItemParameters>();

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
		ItemParameters item = items.Find(i => i.id == itemId);
		return item == null ? 0 : item.customId;
	}
}
