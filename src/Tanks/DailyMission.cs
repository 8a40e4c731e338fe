/*
 * Data record of one daily mission: its map, difficulty and goal, whether it is complete, five
 * reward slots each made of a type, an amount and an item number, and level and power figures.
 */
using Photon;

namespace Tanks
{
	public class DailyMission
	{
		public int id;
		public int mission;
		public string name;
		public int map;
		public Tanks.Difficulty difficulty;
		public Goal goal;
		public bool complete;
		
		public BonusType reward1Type;
		public int       reward1Num;
		public int       reward1Item;
		public BonusType reward2Type;
		public int       reward2Num;
		public int       reward2Item;
		public BonusType reward3Type;
		public int       reward3Num;
		public int       reward3Item;
		public BonusType reward4Type;
		public int       reward4Num;
		public int       reward4Item;
		public BonusType reward5Type;
		public int       reward5Num;
		public int       reward5Item;
		
		public int userLevel;
		public int unitPower;
		public int sumPower;
		public int sumBasePower;
	}
}
