/*
 * Declares enums for mission goals, multiplayer battle types and a four-state mode, with explicit
 * integer values on the first two.
 */
using UnityEngine;

//mission goal
public enum Goal
{
	DestroyEnemy = 0,
	DestroyAllEnemies = 1
}

namespace Tanks
{
	public enum MultiPlayerBattleType {
		None = 0,
		FastRandom = 1,
		DeathMatch = 2,
		ControlPoints = 3,
		BaseVSBase = 4,
	}
}

public enum Mode
{
	Normal,
	Waiting,
	NewObjective,
	PremiumSelect
}
