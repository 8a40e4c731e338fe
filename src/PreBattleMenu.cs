/*
 * Keeps the open pre-battle popup in one static instance so other code can reach it without a
 * reference: Show builds and fills it, SetTimeLeft updates the countdown, and Close shuts it and
 * clears the instance, so both do nothing before Show or after Close.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Shown over the battle until it starts: the battle's type, the seconds left and, for a battle
/// between players, who plays.
/// </summary>
public class PreBattleMenu : UIMenu
{
	private static PreBattleMenu instance;

	public UILabel typeLabel;
	public UILabel timeLabel;
	public UILabel playersLabel;

	public static void Show(BattleType type, bool showPlayers)
	{
		GameObject go = Create<UIRoot, PreBattleMenu>("GUI/popups/battle/PreBattleMenu", Vector4.zero, true);
		instance = go.GetComponent<PreBattleMenu>();
		instance.typeLabel.text = Localization.Get("battleType." + type);
		instance.timeLabel.text = string.Empty;
		instance.playersLabel.gameObject.SetActive(showPlayers);
		// Users with ID 0 are left out; each other user gets one line with name and level.
		instance.playersLabel.text = string.Join("\n", Query.instance.usersResult.Where(u => u.user.ID != 0)
			.Select(u => string.Format(Localization.Get("preBattle.player"), u.user.Name, u.user.Level)).ToArray());
		instance.Init();
	}

	public static void SetTimeLeft(int seconds)
	{
		if (instance != null)
		{
			instance.timeLabel.text = string.Format(Localization.Get("preBattle.timeLeft"), seconds);
		}
	}

	public static new void Close()
	{
		if (instance != null)
		{
			((UIMenu)instance).Close();
			instance = null;
		}
	}
}
