/// <summary>
/// The amount of a catalogue item (itemId) the player has.
/// </summary>
public class UserItem
{
	/// <summary>
	/// The kinds of item, by the server's code.
	/// </summary>
	public enum Type
	{
		None = 0,
		Construction = 1,
		EvolvePart = 2,
		ShopItem = 3
	}

	public int id;
	public int itemId;
	public int userId;
	public int amount;

	public UserItem()
	{
	}

	public UserItem(int userId, int id, int itemId, int amount)
	{
		this.userId = userId;
		this.id = id;
		this.itemId = itemId;
		this.amount = amount;
	}
}
