/*
 * Map record: its id, map name, two player counts, and map type. The empty constructor allows
 * filling it field by field.
 */
using Pathfinding.Serialization.JsonFx;

namespace Tanks
{
	public class Maps
	{	
		public int id;
		public string map;
		public int playersA;
		public int playersB;
		public int mapType;
		
		public Maps() { }
		
		public Maps(int id, string map, int playersA, int playersB, int mapType)
		{
			this.id = id;
			this.map = map;
			this.playersA = playersA;
			this.playersB = playersB;
			this.mapType = mapType;
		}
	}
}
