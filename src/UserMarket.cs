/// <summary>
/// An item the component shop sells: count of it for its gold or money price.
/// </summary>
public class UserMarket
{
	public int itemId;
	public int count;
	public int gold;
	public int money;
}
