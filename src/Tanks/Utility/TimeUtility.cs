using System;

namespace Tanks.Utility
{
	public static class TimeUtility
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>Milliseconds since 1970 by this device's clock.</summary>
		public static double GetMs()
		{
			return (DateTime.UtcNow - Epoch).TotalMilliseconds;
		}

		/// <summary>Whether a server time stamp (ms) falls on an earlier server day than now.</summary>
		public static bool IsNewDay(double serverStamp)
		{
			double now = Query.LocalTimeToServer(GetMs());
			return Epoch.AddMilliseconds(serverStamp).Date < Epoch.AddMilliseconds(now).Date;
		}

		/// <summary>A duration in its largest whole unit: 90 seconds is "1m", 7200 is "2h".</summary>
		public static string FormatSingleTime(float seconds)
		{
			if (seconds >= 86400f)
			{
				return (int)(seconds / 86400f) + "d";
			}
			if (seconds >= 3600f)
			{
				return (int)(seconds / 3600f) + "h";
			}
			if (seconds >= 60f)
			{
				return (int)(seconds / 60f) + "m";
			}
			return (int)seconds + "s";
		}
	}
}
