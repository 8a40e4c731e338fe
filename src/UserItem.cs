/// <summary>
/// The amount of a catalogue item (itemId) the player has.
/// </summary>
public class UserItem
{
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
