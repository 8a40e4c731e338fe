// Plain stand-ins for the battle's scripted events: the trigger types, what a trigger does (EventExecutor) and the scenario runners, each keeping what it was asked.
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class TriggerClass
{
	public enum EventType
	{
		SpawnEvent,
		MissionWin,
		MissionLose,
		Text,
		ScenarioExecute,
		ResumeScenario
	}

	/// <summary>Whose contact fires a trigger: the player's or an ally's units (side A), or the enemy's (side B).</summary>
	public enum Side
	{
		Player,
		Ally,
		Enemy
	}

	public enum EventCondition
	{
		onStartScene,
		onStartBattle
	}
}

public interface ITriggerObject
{
}

public interface ITriggerZone
{
	TriggerClass.Side OnContact { get; set; }
	TriggerClass.EventType EventType { get; set; }
	bool Loop { get; set; }
	bool ShowTimer { get; set; }
	int Time { get; set; }
	ITriggerObject[] SpawnUnits { get; set; }
	string[] SpeechId { get; set; }
	ArrowPointer Arrow { get; set; }
	GameObject ScenarioExecute { get; set; }
	int TaskID { get; set; }
	void Execute();
	void Execute(UnitTower ut);
}

/// <summary>A unit a trigger spawns, where it stands.</summary>
public class TriggerObject : MonoBehaviour, ITriggerObject
{
	public UnitTower unit;
	public _PlayerSide side;
}

public class ArrowPointer : MonoBehaviour
{
}

public static class EventExecutor
{
	public static readonly List<Dictionary<string, object>> spawned = new List<Dictionary<string, object>>();
	public static string[] dialog;
	public static int timer;

	public static void ShowTimer(int seconds, bool show)
	{
		timer = show ? seconds : 0;
	}

	public static void SpawnEvent(Dictionary<string, object> info)
	{
		spawned.Add(info);
	}

	public static void WinLoseScenario(bool win)
	{
		RTMModel.gameEndStatus = win ? GameEndStatus.Win : GameEndStatus.Lose;
	}

	public static void ShowDialog(string[] speechId, ArrowPointer arrow, int count)
	{
		dialog = speechId;
	}
}

/// <summary>The mission's scenario: its tasks run by id.</summary>
public class TriggerScenario : MonoBehaviour
{
	public static TriggerScenario instance;
	public readonly List<int> executed = new List<int>();
	public int nextTask;

	private void Awake()
	{
		instance = this;
	}

	public void Execute(int taskId)
	{
		executed.Add(taskId);
	}

	public void NextTask(int taskId)
	{
		nextTask = taskId;
	}
}

/// <summary>The tutorial's scenario in a battle.</summary>
public class TriggerTutor : MonoBehaviour
{
	public static TriggerTutor instance;
	public int nextTask;

	private void Awake()
	{
		instance = this;
	}

	public void NextTask(int taskId)
	{
		nextTask = taskId;
	}
}

public static class IsTriggered
{
	public static bool triggered;
}
