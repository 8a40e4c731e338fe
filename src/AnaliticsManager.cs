// Stand-in for the analytics service: the events are recorded here and logged instead of being sent.
using System.Collections.Generic;
using UnityEngine;

public static class AnaliticsManager
{
	public static readonly List<string> events = new List<string>();

	public static void StartSession()
	{
		Record("StartSession");
	}

	public static void StopSession()
	{
		Record("StopSession");
	}

	public static void GetPvPQuest(int level, int questId, int count)
	{
		Record("GetPvPQuest " + questId);
	}

	public static void CompletePvPQuest(int level, int questId, int count)
	{
		Record("CompletePvPQuest " + questId);
	}

	public static void CancelPvPQuest(int level, int questId, int count)
	{
		Record("CancelPvPQuest " + questId);
	}

	private static void Record(string name)
	{
		events.Add(name);
		Debug.Log("Analytics: " + name);
	}
}
