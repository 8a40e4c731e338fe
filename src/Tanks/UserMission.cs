/*
 * Plain record of one mission entry for a user: map, money and gold amounts, difficulty, goal,
 * three power slots each with a count, a completion flag, and level and unit power values. The
 * goal is kept as a raw int rather than the Goal enum.
 */
namespace Tanks
{
	public class UserMission
	{
		public int id;
		public string name;
		public int mission;
		public int map;
		public float money;
		public float gold;
		public int difficulty;
		public int goal;
		public int power1;
		public int power1num;
		public int power2;
		public int power2num;
		public int power3;
		public int power3num;
		public bool complete;
		public int userLevel;
		public int unitPower;

		/// <summary>
		/// The parameter order differs from the field order: mission is the fifteenth argument,
		/// after complete, so callers must pass it there.
		/// </summary>
		public UserMission (int id, string name, int map, float money, float gold, int difficulty, int goal, int power1, int power1num, int power2, int power2num, int power3, int power3num, bool complete, int mission, int userLevel, int unitPower)
		{
			this.id = id;
			this.name = name;
			this.mission = mission;
			this.map = map;
			this.money = money;
			this.gold = gold;
			this.difficulty = difficulty;
			this.goal = goal;
			this.power1 = power1;
			this.power1num = power1num;
			this.power2 = power2;
			this.power2num = power2num;
			this.power3 = power3;
			this.power3num = power3num;
			this.complete = complete;
			this.userLevel = userLevel;
			this.unitPower = unitPower;
		}
	}
}
