/*
 * Fills a table with the user's defence history. Each UserBattleLog adds a line naming the
 * attacker and how long ago the attack was, with the place added when the defence was lost, and
 * then one tier row per unit in the attacking squad. An empty list leaves only the empty label
 * visible.
 */
using System.Collections.Generic;
using Tanks;
using UnityEngine;

/// <summary>
/// The battle log of the player's defenders: a line for each attack, then a tier row for each of the
/// attacker's tanks.
/// </summary>
public class LogMenu : UIMenu
{
	public UITable logTable;
	public UILabel labelPrefab;
	public LogMenuTierRenderer tierPrefab;
	public UILabel emptyLabel;

	public static void Show(List<UserBattleLog> logs)
	{
		GameObject go = Create<UIRoot, LogMenu>("GUI/rating/LogMenu", Vector4.zero, true);
		LogMenu instance = go.GetComponent<LogMenu>();
		instance.Init(() => instance.SetData(logs));
	}

	private void SetData(List<UserBattleLog> logs)
	{
		// now is converted to server time so that it can be compared with log.time; the difference
		// is divided by 1000 before formatting, so 90000 becomes 90.
		double now = Query.LocalTimeToServer(Query.GetTimeNow());
		foreach (UserBattleLog log in logs)
		{
			string ago = Tanks.Utility.TimeUtility.FormatSingleTime((float)((now - log.time) / 1000d));
			UILabel label = NGUITools.AddChild(logTable.gameObject, labelPrefab.gameObject).GetComponent<UILabel>();
			label.text = log.win
				? string.Format(Localization.Get("logMenu.defenceWon"), log.userProfile.name, ago)
				: string.Format(Localization.Get("logMenu.defenceLost"), log.userProfile.name, ago, log.place);
			foreach (UserUnit unit in log.squadUnits)
			{
				DefaultUnit tank = Query.instance.GetDefaultUnit(unit.unit);
				LogMenuTierRenderer tier = NGUITools.AddChild(logTable.gameObject, tierPrefab.gameObject).GetComponent<LogMenuTierRenderer>();
				// The tier row is looked up from the default unit of each squad entry, not from
				// the entry itself.
				tier.SetData((TankType)tank.type, tank.tier, tank.premium);
			}
		}
		// Shown only when there are no logs, so it never sits beside real rows.
		emptyLabel.gameObject.SetActive(logs.Count == 0);
		logTable.Reposition();
	}
}
