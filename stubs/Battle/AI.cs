// Plain stand-in for the battle's computer players: it only keeps whether they run and may move.
using UnityEngine;

public class AI : MonoBehaviour
{
	public enum AIBehavior
	{
		Idle,
		Seek
	}

	public static AI instance;
	public static bool allyAndEnemyCanMove;
	public static bool cpuCanMove;

	public int cpuLevel;
	public bool aiRunning;
	public bool botRunning;

	private void Awake()
	{
		instance = this;
	}

	public void CPUInit(int level)
	{
		cpuLevel = level;
	}

	public void RunAI()
	{
		aiRunning = true;
	}

	public void RunBot()
	{
		botRunning = true;
	}

	public static void CanMoveAllyAndEnemy(bool value)
	{
		allyAndEnemyCanMove = value;
	}

	public static void CanMoveCPU(bool value)
	{
		cpuCanMove = value;
	}
}

/// <summary>What the computer remembers for a unit it drives.</summary>
public class AIMemoryItem
{
	public AI.AIBehavior mode;
}
