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
	public float amount;
}
