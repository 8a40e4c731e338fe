using System.Collections.Generic;
using UnityEngine;

namespace Tanks
{
	/// <summary>
	/// The game's static state.
	/// </summary>
	public static class Heap
	{
		/// <summary>
		/// A developer build: shows the log on screen when SuperAdmin.show_log is set.
		/// </summary>
		public static bool isDev;

		public static string version = Application.version;

		/// <summary>
		/// The player's choice of notices, 1 = on: tournament, resources, daily, event, buildings.
		/// </summary>
		public static int[] pushSettings = { 1, 1, 1, 1, 1 };

		/// <summary>
		/// The power-ups the player takes into the battle; null before a choice.
		/// </summary>
		public static List<UserItem> selectedPowerUps;

		/// <summary>
		/// The arena's battle log entries not yet seen.
		/// </summary>
		public static int newLogsCount;

		/// <summary>
		/// Tiers as roman numbers, indexed by tier.
		/// </summary>
		public static string[] romanTierSymbols = { "", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X" };
	}
}
