// Plain stand-ins for the battle simulation: the game state, spawning the squads' tanks, the fog of war and the object pool.
using System.Collections.Generic;
using System.Linq;
using Tanks;
using UnityEngine;

public enum _GameState
{
	Idle,
	Started,
	Ended
}

public class GameControl
{
	public static _GameState gameState;
	public static readonly GameControl gameControl = new GameControl();

	/// <summary>Lines the tanks up beside the first, 5 apart.</summary>
	public void MakeLineFormation(List<Tank> tanks)
	{
		for (int i = 1; i < tanks.Count; i++)
		{
			tanks[i].tower.transform.position = tanks[0].tower.transform.position + new Vector3(5f * i, 0f, 0f);
		}
	}
}

public class BuildManager
{
	public static readonly BuildManager buildManager = new BuildManager();

	/// <summary>The scene events raised so far.</summary>
	public readonly List<TriggerClass.EventCondition> sceneEvents = new List<TriggerClass.EventCondition>();

	public void GenerateSceneEvent(TriggerClass.EventCondition condition)
	{
		sceneEvents.Add(condition);
	}

	/// <summary>The other players' tanks, as their room properties list them.</summary>
	public void InstantiateNetworkObjects()
	{
		foreach (NetworkPlayer player in NetworkMenu.instance.GetNetworkPlayers().Where(p => p.id > 0 && p.id != Query.instance.CurrentUser.id))
		{
			foreach (NetworkTank networkTank in player.tanks.Where(t => t.unit != null))
			{
				Tank tank = Spawn(new HangarUnit { unit = networkTank.unit }, player.side, player.id, false);
				tank.tower.HP = networkTank.HP;
			}
		}
		RTMModel.TanksListChanged();
	}

	public static void SpawnSelectedPlayerUnits()
	{
		foreach (int id in Heap.selectedUnits.Where(id => id != 0))
		{
			Spawn(Query.instance.GetHangarUnitByID(id), Heap.side, Query.instance.CurrentUser.id, false);
		}
		RTMModel.TanksListChanged();
	}

	public static void SpawnNetBotUnits()
	{
		foreach (HangarUnit unit in Heap.enemyUnits)
		{
			Tank tank = Spawn(unit, Heap.side == _PlayerSide.SideA ? _PlayerSide.SideB : _PlayerSide.SideA, 0, true);
			tank.tower.isMine = PhotonNetwork.isMasterClient;
			AddBotAIMemoryItems(tank.tower, 0);
		}
		RTMModel.TanksListChanged();
	}

	public static void AddBotAIMemoryItems(UnitTower tower, int level)
	{
		tower.vn.mem = new AIMemoryItem { mode = AI.AIBehavior.Idle };
	}

	/// <summary>A tank of the side in the model's list: the player's own when theirs (ownerId), a bot's when bot.</summary>
	private static Tank Spawn(HangarUnit unit, _PlayerSide side, int ownerId, bool bot)
	{
		GameObject go = new GameObject(unit.unit.name, typeof(PhotonView), typeof(UnitTower), typeof(VehicleNetwork));
		Tank tank = new Tank { tower = go.GetComponent<UnitTower>(), vehicle = go.GetComponent<VehicleNetwork>(), unit = unit };
		tank.tower.side = side;
		tank.tower.vn = tank.vehicle;
		tank.tower.HP = unit.GetHp();
		bool mine = !bot && ownerId == Query.instance.CurrentUser.id;
		tank.tower.isMine = mine;
		tank.vehicle.ownerId = ownerId;
		tank.tower.runtimeInstatiated = true;
		tank.vehicle.multiplayerBot = bot;
		FogOfWar.revealers.Add(go.transform);
		FogOfWar.affectors.Add(tank.tower);
		(side != Heap.side ? RTMModel.enemyTanks : mine ? RTMModel.myTanks : RTMModel.allyTanks).Add(tank);
		return tank;
	}
}

public static class FogOfWar
{
	public static readonly List<Transform> revealers = new List<Transform>();
	public static readonly List<UnitTower> affectors = new List<UnitTower>();

	public static void RemoveRevealer(Transform t)
	{
		revealers.Remove(t);
	}

	public static void RemoveAffector(UnitTower tower)
	{
		affectors.Remove(tower);
	}
}

public static class ObjectPoolManager
{
	public static readonly List<Transform> pool = new List<Transform>();

	public static void Unspawn(Transform t)
	{
		t.gameObject.SetActive(false);
		pool.Add(t);
	}
}
