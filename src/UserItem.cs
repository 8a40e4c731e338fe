/// <summary>
/// The amount of a catalogue item (itemId) the player has.
/// </summary>
public class UserItem
{
	public int id;
	public int itemId;
	public int userId;
	public float amount;
}
