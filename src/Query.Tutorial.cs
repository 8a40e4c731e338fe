using Tanks;

public partial class Query
{
	/// <summary>
	/// The player's tank of this catalogue name.
	/// </summary>
	public HangarUnit GetHangarUnitByName(string name)
	{
		return Units.Find(u => u.unit.name == name);
	}
}
