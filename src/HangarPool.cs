/*
 * Holds a list of hangar units that starts empty.
 */
using System.Collections.Generic;

public class HangarPool
{
	public List<Tanks.HangarUnit> hangarUnits = new List<Tanks.HangarUnit>();
}
