// Stand-in for the purchase analytics service: the purchases are recorded here and logged instead of being sent.
using System.Collections.Generic;
using UnityEngine;

public static class TuneAnalitics
{
	public static readonly List<string> purchases = new List<string>();

	public static void NewPurchaseEvent(int amount, string item, string currency, string price, string receipt, string signature)
	{
		purchases.Add(item + " x" + amount);
		Debug.Log("Tune: purchase " + item + " x" + amount + " for " + price + " " + currency);
	}
}
