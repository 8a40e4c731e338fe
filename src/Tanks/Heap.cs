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
		/// Tiers (and modifications counted from 1) as shown; index 0 is no tier.
		/// </summary>
		public static string[] romanTierSymbols = { "", "I", "II", "III", "IV", "V", "VI" };
	}
}
