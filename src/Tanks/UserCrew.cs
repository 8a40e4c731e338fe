using System.Collections.Generic;

namespace Tanks
{
	/// <summary>
	/// A crew the player has hired (read by UserCrewConverter); crewId is its catalogue crew.
	/// </summary>
	public class UserCrew
	{
		public int id;
		public int crewId;
		public string name;
		public int level;
		public int tier;
		public int side;
		/// <summary>Of the way to the next level, 0 to 1.</summary>
		public float levelProgress;
		public List<BattleWound> wounds = new List<BattleWound>();

		/// <summary>
		/// Ten levels to a tier: a tier 2 crew runs from level 11 to 20.
		/// </summary>
		public bool IsMaxLevel()
		{
			return level >= tier * 10;
		}

		/// <summary>
		/// The money that promoting the crew to the next tier costs.
		/// </summary>
		public int GetEvolvePrice()
		{
			return tier * Settings.Get<int>(Def.CrewEvolvePrice);
		}
	}
}
