using System;
using System.Linq;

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

		/// <summary>
		/// The parts that the stat's next upgrade level costs.
		/// </summary>
		public int GetParamNextPrice(UpgradeType type)
		{
			return (int)Query.instance.UpgradeGet((int)unit.type, unit.tier).prices[upgradesSet[(int)type]];
		}

		public int shell_num;

		public ShellShop shell_type;
		public ShellShop extra_shell_type;
		/// <summary>Raised when the tank's catalogue tank or its equipment change.</summary>
		public Action onChanged;

		public bool IsRenamed()
		{
			return !string.IsNullOrEmpty(name);
		}

		/// <summary>
		/// The player's name for the tank, else defaultName, else the catalogue tank's localised name.
		/// </summary>
		public string GetName(string defaultName = null)
		{
			return IsRenamed() ? name : defaultName ?? Localization.Get(unit.GetLocaleName());
		}

		public int GetUpgradesSet()
		{
			return upgradesSet == null ? 0 : upgradesSet.Sum();
		}

		public int GetUpgradesAvailable()
		{
			return unit.maxUpgrades;
		}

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
