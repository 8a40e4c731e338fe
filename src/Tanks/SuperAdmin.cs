namespace Tanks
{
	/// <summary>
	/// The developer's switches.
	/// </summary>
	public class SuperAdmin
	{
		public static bool show_log;

		/// <summary>The battle's statistics for developers, kept while the window is open.</summary>
		public static bool statsWindow;
		public static string battleStats = string.Empty;

		public static void ShowStatsWindow()
		{
			statsWindow = true;
		}

		public static void UpdateRTM()
		{
			if (statsWindow)
			{
				battleStats = "mine " + RTMModel.myTanks.Count + ", allies " + RTMModel.allyTanks.Count + ", enemies " + RTMModel.enemyTanks.Count;
			}
		}
	}
}
