/// <summary>
/// An item of the catalogue: param is the item's figure, a construction item's minutes or the item
/// a shop item stands for.
/// </summary>
public class ItemConfig
{
	public int id;
	public string name;
	public UserItem.Type type;
	public float param;
	public int tier;
}
