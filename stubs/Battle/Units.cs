// Plain stand-ins for the battle simulation's units: a tank's body (UnitTower) and network part (VehicleNetwork), shells, control points.
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public enum _TowerType
{
	Tank,
	AirPlane,
	ArtilleryGun
}

/// <summary>A tank of the battle: its body and network part, and the hangar tank it is.</summary>
public class Tank
{
	public UnitTower tower;
	public VehicleNetwork vehicle;
	public HangarUnit unit;
}

public class UnitTower : MonoBehaviour
{
	public _PlayerSide side;
	public _TowerType type;
	public VehicleNetwork vn;
	public string prefabName;
	public int HP;
	public int currentShell;
	public bool isMine;
	public bool runtimeInstatiated;
	public bool running;
	public bool holding;

	public bool IsDead()
	{
		return HP <= 0;
	}

	public void SetCurrentShell(int index)
	{
		currentShell = index;
	}

	public void Run()
	{
		running = true;
		holding = false;
	}

	public void Hold()
	{
		holding = true;
	}

	public void RestartCoroutinesAfterInactive()
	{
		running = true;
	}

	public void RemoveActiveAbilityEffect(ActiveAbilityEffect effect)
	{
		Destroy(effect.gameObject);
	}
}

public class VehicleNetwork : MonoBehaviour
{
	public bool multiplayerBot;
	/// <summary>The id of the player whose tank it is; 0 for a bot.</summary>
	public int ownerId;
	public AIMemoryItem mem = new AIMemoryItem();
	public bool waitForReceiveStatsOnConnect;
	/// <summary>The players whose hits are waiting to be applied.</summary>
	public List<int> damageBuffer = new List<int>();

	public void ClearAttackAndDamageBuffersOfAgainConnectedUser(int userId)
	{
		damageBuffer.RemoveAll(id => id == userId);
	}
}

public class ShootObject : MonoBehaviour
{
	public void DisableObj()
	{
		gameObject.SetActive(false);
	}
}

public class ControlPoint : MonoBehaviour
{
	public int id;
	public _PlayerSide side = _PlayerSide.Neutral;
}
