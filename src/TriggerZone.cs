/*
 * Fires a scripted mission event when Execute is called, optionally after a countdown: unit
 * spawns, a win or loss, a dialog, or starting or advancing a scenario task. Execute checks the
 * run-once flag and defers through the EventTimer coroutine while time is positive. It then acts
 * only if the contacting unit's side fits onContact. The properties expose the inspector fields
 * through ITriggerZone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TriggerZone: MonoBehaviour, ITriggerZone{
	public TriggerClass.EventType eventType;
	public TriggerObject[] spawnUnits;
	public string[] speechId;
	//Scenario expands
	public ArrowPointer arrow;
	public GameObject scenarioExecute;
	public int taskID;
	public bool loop;
	public bool showTimer;
	public int time = 1;
	public TriggerClass.Side onContact = TriggerClass.Side.Player;

	/// <summary>
	/// runned is set only when a side and a handled event type both match; once set, a zone with
	/// loop off ignores every later Execute.
	/// </summary>
	private bool runned;
	/// <summary>
	/// Remembered on every call so the parameterless Execute and the delayed EventTimer reuse the
	/// latest unit, which may be null.
	/// </summary>
	private UnitTower cachedTower;
	
	public TriggerClass.Side OnContact{
		get {return onContact;} 
		set{ onContact = value;}
	}
	
	public TriggerClass.EventType EventType{
		get {return eventType;} 
		set{ eventType = value;}
	}
	
	public bool Loop{
		get {return loop;} 
		set{ loop = value;}
	}
	
	public bool ShowTimer{
		get {return showTimer;} 
		set{ showTimer = value;}
	}
	
	public int Time{
		get {return time;} 
		set{ time = value;}
	}
	
	public ITriggerObject[] SpawnUnits{
		get {return spawnUnits;} 
		// The cast throws if the assigned array is not actually a TriggerObject array.
		set{ spawnUnits = (TriggerObject[])value;}
	}
	
	public string[] SpeechId{
		get {return speechId;} 
		set{ speechId = value;}
	}
	
	public ArrowPointer Arrow{
		get {return arrow;} 
		set{ arrow = value;}
	}
	
	public GameObject ScenarioExecute{
		get {return scenarioExecute;} 
		set{ scenarioExecute = value;}
	}
	
	public int TaskID{
		get {return taskID;} 
		set{ taskID = value;}
	}

	public void Execute()
	{
		Execute(cachedTower);
	}

	public void Execute(UnitTower ut)
	{
		cachedTower = ut;

		if (runned && !loop)
			return;

		// A call with a positive time only shows the countdown and starts EventTimer; the event
		// fires when the timer calls back into Execute.
		if (time > 0)
		{
			EventExecutor.ShowTimer(time, showTimer);
			StartCoroutine("EventTimer");
			return;
		}

		// Player and Ally both match only SideA units; Enemy matches only SideB. With no contacting
		// unit (Execute without one), the zone acts for its own side.
		if (onContact == TriggerClass.Side.Player && (ut == null || ut.side == Tanks._PlayerSide.SideA)) {
			Debug.Log("OnContact!");
			if(eventType == TriggerClass.EventType.SpawnEvent){
				// One SpawnEvent call per entry; an empty spawnUnits still marks the zone as run.
				foreach (TriggerObject to in spawnUnits){
					var dictionary = new Dictionary<string, object>();
					dictionary.Add("tankToSpawn", to.unit.prefabName);
					dictionary.Add("transform", to.transform);
					dictionary.Add("side", to.side);
					dictionary.Add("changeRange", false);
					EventExecutor.SpawnEvent(dictionary);
				}
				runned = true;
			}
			
			if(eventType == TriggerClass.EventType.MissionWin){
				EventExecutor.WinLoseScenario(true);
				runned = true;
			}
			if(eventType == TriggerClass.EventType.MissionLose){
				EventExecutor.WinLoseScenario(false);
				runned = true;
			}
			if(eventType == TriggerClass.EventType.Text){
				// speechId and arrow are passed through unchanged, and runned is set as soon as
				// ShowDialog returns.
				EventExecutor.ShowDialog(speechId, arrow, 1);
				runned = true;
			}

			if(eventType == TriggerClass.EventType.ScenarioExecute){
				ExecuteScenario(taskID);
				runned = true;
			}
			if(eventType == TriggerClass.EventType.ResumeScenario){
				if(TriggerTutor.instance != null){
					TriggerTutor.instance.NextTask(taskID);
				}

				if(TriggerScenario.instance != null){
					Debug.Log("ResumeScenario");
					TriggerScenario.instance.NextTask(taskID);
				}
				runned = true;
				// Resuming advances both the tutorial and the scenario when both instances exist,
				// then raises the shared IsTriggered flag.
				IsTriggered.triggered = true;
			}
		}

		if (onContact == TriggerClass.Side.Ally && (ut == null || ut.side == Tanks._PlayerSide.SideA)) {
			if(eventType == TriggerClass.EventType.SpawnEvent){
				foreach (TriggerObject to in spawnUnits){
					var dictionary = new Dictionary<string, object>();
					dictionary.Add("tankToSpawn", to.unit.prefabName);
					dictionary.Add("transform", to.transform);
					dictionary.Add("side", to.side);
					dictionary.Add("changeRange", false);
					EventExecutor.SpawnEvent(dictionary);
				}
				runned = true;
			}

			if(eventType == TriggerClass.EventType.MissionWin){
				EventExecutor.WinLoseScenario(true);
				runned = true;
			}
			if(eventType == TriggerClass.EventType.MissionLose){
				EventExecutor.WinLoseScenario(false);
				runned = true;
			}
			if(eventType == TriggerClass.EventType.Text){
				EventExecutor.ShowDialog(speechId, arrow, 1);
				runned = true;
			}

			if(eventType == TriggerClass.EventType.ScenarioExecute){
				ExecuteScenario(taskID);
				runned = true;
			}

			if(eventType == TriggerClass.EventType.ResumeScenario){
				if(TriggerTutor.instance != null){
					TriggerTutor.instance.NextTask(taskID);
				}

				if(TriggerScenario.instance != null){
					TriggerScenario.instance.NextTask(taskID);
				}
				runned = true;
				IsTriggered.triggered = true;
			}

		}

		// A unit whose side does not fit leaves runned false, so the zone can still fire later for
		// a matching unit.
		if (onContact == TriggerClass.Side.Enemy && (ut == null || ut.side == Tanks._PlayerSide.SideB)) {

			if(eventType == TriggerClass.EventType.SpawnEvent){
				foreach (TriggerObject to in spawnUnits){
					var dictionary = new Dictionary<string, object>();
					dictionary.Add("tankToSpawn", to.unit.prefabName);
					dictionary.Add("transform", to.transform);
					dictionary.Add("side", to.side);
					dictionary.Add("changeRange", false);
					EventExecutor.SpawnEvent(dictionary);
				}
				runned = true;
			}
			
			if(eventType == TriggerClass.EventType.MissionWin){
				EventExecutor.WinLoseScenario(true);
				runned = true;
			}
			if(eventType == TriggerClass.EventType.MissionLose){
				EventExecutor.WinLoseScenario(false);
				runned = true;
			}
			if(eventType == TriggerClass.EventType.Text){
				EventExecutor.ShowDialog(speechId, arrow, 1);
				runned = true;
			}

			if(eventType == TriggerClass.EventType.ScenarioExecute){
				ExecuteScenario(taskID);
				runned = true;
			}

			if(eventType == TriggerClass.EventType.ResumeScenario){
				if(TriggerTutor.instance != null){
					TriggerTutor.instance.NextTask(taskID);
				}

				if(TriggerScenario.instance != null){
					TriggerScenario.instance.NextTask(taskID);
				}
				runned = true;
				IsTriggered.triggered = true;
			}
		}	
	}

	private IEnumerator EventTimer()
	{
		// WaitForSeconds counts the integer time in scaled seconds, so a zero Time.timeScale holds
		// the event back.
		yield return new WaitForSeconds(time);

		// Zeroing time makes the re-entry skip the countdown; it stays zero, so a looping zone
		// fires immediately on later calls.
		time = 0;

		Execute(cachedTower);
	}

	public void ExecuteScenario(int taskId){
		Debug.Log("Run Scenario!");
		// Without a TriggerScenario instance only the log line runs and the task is not started.
		if(TriggerScenario.instance!=null){
			TriggerScenario.instance.Execute(taskId);
		}

	}

}
