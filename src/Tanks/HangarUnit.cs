namespace Tanks
{
	/// <summary>
	/// A tank in the player's hangar, with its catalogue tank and crew looked up.
	/// </summary>
	public class HangarUnit
	{
		public int id;
		public DefaultUnit unit;
		public string name;
		public UserCrew crew;
		public int[] upgradesSet;
		public int power;
		public ShellShop shell_type;
		public int shell_num;

		/// <summary>A tank goes to battle whole: its HP is its catalogue tank's.</summary>
		public int GetHp()
		{
			return unit.maxHP;
		}

		public int GetBaseMaxHp()
		{
			return unit.maxHP;
		}

		/// <summary>What a player's room properties say of the tank: {"i": catalogue tank, "h": HP, "m": max HP}.</summary>
		public string GetJSONStats()
		{
			return "{\"i\":" + unit.id + ",\"h\":" + GetHp() + ",\"m\":" + GetBaseMaxHp() + "}";
		}
	}
}
