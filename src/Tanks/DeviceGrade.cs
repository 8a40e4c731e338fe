/*
 * Data record of one device grade: its power, gold and money prices, required level, and the
 * combat stats it sets, such as armor, HP, speed, aiming, reload, piercing, accuracy, visibility
 * and range.
 */
namespace Tanks
{
	public class DeviceGrade
	{
		public int id;
		public int power;
		public int grade;
		public float gold;
		public float money;
		public int requiredLevel;
		public float frontArmor;
		public float rearArmor;
		public float sideArmor;
		public float maxHP;
		public float speed;
		public float turnSpeed;
		public float aimingTime;
		public float reloadTime;
		public float piercing;
		public float minAccuracy;
		public float maxAccuracy;
		public float visibilityRadius;
		public float range;
		
		/// <summary>
		/// The int armor, HP and range arguments widen to floats.
		/// </summary>
		public DeviceGrade(int id, int power, int grade, int frontArmor, int backArmor, int sideArmor, int maxHP, float speed, 
			float turnSpeed, float aimingTime, float reloadTime, float piercing, float minAccuracy, float maxAccuracy, float visibilityRadius, 
			int range, 
			float gold, 
			float money, 
			int requiredLevel)
		{
			// The constructor's arguments are not in field order. Gold, money and requiredLevel
			// come last, after range, so positional callers must follow the constructor.
			this.id = id;
			this.power = power;
			this.grade = grade;
			this.frontArmor = frontArmor;
			// The backArmor argument is stored as rearArmor.
			this.rearArmor = backArmor;
			this.sideArmor = sideArmor;
			this.maxHP = maxHP;
			this.speed = speed;
			this.turnSpeed = turnSpeed;
			this.aimingTime = aimingTime;
			this.reloadTime = reloadTime;
			this.piercing = piercing;
			this.minAccuracy = minAccuracy;
			this.maxAccuracy = maxAccuracy;
			this.visibilityRadius = visibilityRadius;
			this.range = range;
			this.gold = gold;
			this.money = money;
			this.requiredLevel = requiredLevel;
		}
	}
}
