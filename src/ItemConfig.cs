/// <summary>
/// An item of the catalogue (parts that evolving a tank asks for).
/// </summary>
public class ItemConfig
{
	public int id;
	public string name;
}
