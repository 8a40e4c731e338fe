/// <summary>
/// An item's settings: param is a speed-up's minutes.
/// </summary>
public class ItemConfig
{
	public string name;
	public float param;
	public int tier;
}
