// Stand-in for the analytics service: the events are recorded here and logged instead of being sent.
using System.Collections.Generic;
using UnityEngine;

public static class AnaliticsManager
{
	/// <summary>
	/// Holds every recorded event string in call order. Nothing in this class ever clears it.
	/// </summary>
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

	/// <summary>What was sold: Sell's first argument.</summary>
	public enum _TypeOfGoods
	{
		crew
	}

	/// <summary>isSale: 0 bought for money, 1 for gold, 2 at an offer's price.</summary>
	public static void BuyNewReinforcement(int isSale, int tier, int price, string ident)
	{
		// The event lists ident first and then isSale and price, so ident "x", isSale 1 and price
		// 50 record "BuyNewReinforcement x 1 50".
		Record("BuyNewReinforcement " + ident + " " + isSale + " " + price);
	}

	public static void BuyCrew(int isSale, bool withTank, int todayAttempts, int price, string ident)
	{
		Record("BuyCrew " + ident + " " + isSale + " " + price);
	}

	public static void ResCrewSpecialBuy(string ident, int price)
	{
		Record("ResCrewSpecialBuy " + ident + " " + price);
	}

	/// <summary>
	/// type is written by its enum name, so Sell(_TypeOfGoods.crew, "a", 5) records "Sell crew a
	/// 5".
	/// </summary>
	public static void Sell(_TypeOfGoods type, string item, int price)
	{
		Record("Sell " + type + " " + item + " " + price);
	}

	public enum MissionType
	{
		Campaign
	}

	public static void EnterPVP(int level, bool withFriend, BattleType type)
	{
		// BattleType is written by its enum name and withFriend as True or False.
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

	/// <summary>
	/// Every public method ends here: the name is appended to events and also written to the Unity
	/// console with an "Analytics: " prefix.
	/// </summary>
	private static void Record(string name)
	{
		events.Add(name);
		Debug.Log("Analytics: " + name);
	}
}
