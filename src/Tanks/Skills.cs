namespace Tanks
{
	/// <summary>
	/// A crew skill of the catalogue at one of its levels: an active skill's values fill its
	/// description, a passive skill adds value1 to param1 and value2 to param2.
	/// </summary>
	public class Skills
	{
		public enum SkillType
		{
			Passive = 0,
			Active = 1
		}

		public enum ParamType
		{
			None = 0,
			Damage = 1,
			Armor = 2,
			Accuracy = 3,
			Speed = 4
		}

		public int id;
		public int level;
		public string name;
		public SkillType type;
		public ParamType param1;
		public ParamType param2;
		public double value1;
		public double value2;
		public double value3;
		public double value4;
		public double value5;
		public double value6;
	}
}
