/*
 * Finds the first of Units whose id matches the given one.
 */
using Tanks;

public partial class Query
{
	public HangarUnit GetHangarUnitByID(int id)
	{
		return Units.Find(u => u.id == id);
	}
}
