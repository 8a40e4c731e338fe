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

	public enum MissionType
	{
		Campaign
	}

	public static void EnterPVP(int level, bool withFriend, BattleType type)
	{
		Record("EnterPVP " + level + " " + withFriend + " " + type);
	}

	public static void StartPVPWithBot()
	{
		Record("StartPVPWithBot");
	}

	public static void StartPVPbattle(int mode)
	{
		Record("StartPVPbattle " + mode);
	}

	public static void ArenaBattleStart(int level, int power)
	{
		Record("ArenaBattleStart " + level + " " + power);
	}

	public static void MissionFirstRun(string mission, MissionType type)
	{
		Record("MissionFirstRun " + mission + " " + type);
	}

	public static void EpisodeStart(int campaign, string episode)
	{
		Record("EpisodeStart " + campaign + " " + episode);
	}

	private static void Record(string name)
	{
		events.Add(name);
		Debug.Log("Analytics: " + name);
	}
}
