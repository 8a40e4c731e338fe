using System;
using System.Collections.Generic;
using System.Linq;
using Tanks;

/// <summary>
/// The battle as the HUD (RTMScreen) shows it: the tanks by side, the selection, the points, the
/// battle's times and its end. Times ending in S are the engine's (single battles), in M the
/// network's (PhotonNetwork.time).
/// </summary>
public static class RTMModel
{
	public static event Action onGameEndChanged;
	public static event Action onSelectedTankChanged;
	public static event Action onTanksListChanged;

	private static GameEndStatus endStatus;

	public static List<Tank> myTanks = new List<Tank>();
	public static List<Tank> allyTanks = new List<Tank>();
	public static List<Tank> enemyTanks = new List<Tank>();
	public static List<Tank> neutralTanks = new List<Tank>();
	public static List<Tank> SelectedTanks = new List<Tank>();
	public static UnitTower selectedTower;

	public static List<ControlPoint> controlPoints = new List<ControlPoint>();
	public static List<UnitTower> militaryBases = new List<UnitTower>();
	public static List<RTMPowerUpRenderer> powerUps = new List<RTMPowerUpRenderer>();

	public static int myCapturedPoints;
	public static int enemyCapturedPoints;
	public static int sideAPoints;
	public static int sideBPoints;
	public static int basesBySideADestroyed;
	public static int basesBySideBDestroyed;

	/// <summary>A single battle's length unless its type has its own.</summary>
	public static float configBattleTimeS = 300f;
	public static float totalBattleTimeS;
	public static float startBattleTimeS;
	public static double totalBattleTimeM;
	/// <summary>0 until the master's start time has come.</summary>
	public static double startBattleTimeM;

	/// <summary>
	/// Setting it tells the HUD, also when it goes back to None.
	/// </summary>
	public static GameEndStatus gameEndStatus
	{
		get { return endStatus; }
		set
		{
			endStatus = value;
			if (onGameEndChanged != null)
			{
				onGameEndChanged();
			}
		}
	}

	/// <summary>
	/// A new battle: no tanks, points or end, without telling anyone.
	/// </summary>
	public static void Clean()
	{
		endStatus = GameEndStatus.None;
		myTanks.Clear();
		allyTanks.Clear();
		enemyTanks.Clear();
		neutralTanks.Clear();
		SelectedTanks.Clear();
		selectedTower = null;
		controlPoints.Clear();
		militaryBases.Clear();
		powerUps.Clear();
		myCapturedPoints = enemyCapturedPoints = sideAPoints = sideBPoints = 0;
		basesBySideADestroyed = basesBySideBDestroyed = 0;
		startBattleTimeS = 0f;
		startBattleTimeM = 0.0;
	}

	public static void TanksListChanged()
	{
		if (onTanksListChanged != null)
		{
			onTanksListChanged();
		}
	}

	/// <summary>
	/// Selects the living ones of the tanks; the first is the selected tower.
	/// </summary>
	public static void SelectManyTanks(List<Tank> tanks)
	{
		SelectedTanks = tanks.Where(t => !t.tower.IsDead()).ToList();
		selectedTower = SelectedTanks.Count > 0 ? SelectedTanks[0].tower : null;
		SelectedChanged();
	}

	public static void CleanSelected()
	{
		SelectedTanks.Clear();
		selectedTower = null;
		SelectedChanged();
	}

	private static void SelectedChanged()
	{
		if (onSelectedTankChanged != null)
		{
			onSelectedTankChanged();
		}
	}

	/// <summary>
	/// The selected tanks stop where they are.
	/// </summary>
	public static void HoldSelected()
	{
		foreach (Tank tank in SelectedTanks)
		{
			tank.tower.Hold();
		}
	}

	/// <summary>
	/// The players in the battle's room.
	/// </summary>
	public static int GetNetPlayers()
	{
		return PhotonNetwork.room != null ? PhotonNetwork.room.playerCount : 0;
	}

	/// <summary>
	/// A power-up's button works while some is left.
	/// </summary>
	public static void CheckPowerUps()
	{
		foreach (RTMPowerUpRenderer powerUp in powerUps)
		{
			powerUp.button.isEnabled = powerUp.item.amount > 0;
		}
	}

	/// <summary>
	/// In base vs base a side's points are the other side's bases it has destroyed.
	/// </summary>
	public static void Base2BasePointsCalculate()
	{
		basesBySideADestroyed = militaryBases.Count(b => b.side == _PlayerSide.SideB && b.IsDead());
		basesBySideBDestroyed = militaryBases.Count(b => b.side == _PlayerSide.SideA && b.IsDead());
		sideAPoints = basesBySideADestroyed;
		sideBPoints = basesBySideBDestroyed;
	}
}
