using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The missions the server offers to the player for a limited time, loaded with the player.
/// </summary>
public class EventService : AbstractService
{
	public class MissionEvent
	{
		public int mission;
		/// <summary>Server time in ms.</summary>
		public double endTime;
	}

	private static EventService instance;

	public static EventService Instance
	{
		get
		{
			return instance ?? (instance = new EventService());
		}
	}

	public List<MissionEvent> events = new List<MissionEvent>();

	protected EventService()
	{
	}

	/// <summary>
	/// The events still running, by mission.
	/// </summary>
	public Dictionary<int, MissionEvent> ListUserMissionEvents()
	{
		double now = Query.LocalTimeToServer(Query.GetTimeNow());
		return events.Where(e => e.endTime > now).ToDictionary(e => e.mission);
	}

	public double GetMsLeft(MissionEvent missionEvent)
	{
		return Math.Max(0d, Query.ServerTimeToLocal(missionEvent.endTime) - Query.GetTimeNow());
	}
}
