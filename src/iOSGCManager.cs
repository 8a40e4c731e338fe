// Stand-in for the game's Game Center achievements: there is no Game Center here, so the achievements reported are recorded and logged.
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public static class iOSGCManager
{
	public static readonly List<string> achievements = new List<string>();

	public static void GoldenReinforcement()
	{
		Report("golden_reinforcement");
	}

	public static void BuyTank(DefaultUnit unit)
	{
		Report("buy_tank_" + unit.id);
	}

	public static void BuyNewCrew()
	{
		Report("buy_crew");
	}

	private static void Report(string achievement)
	{
		achievements.Add(achievement);
		Debug.Log("Game Center: " + achievement);
	}
}
