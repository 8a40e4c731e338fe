using UnityEngine;

/// <summary>
/// Which tutorials the player has done, kept in PlayerPrefs by tutorial id.
/// </summary>
public static class TutorialManager
{
	public enum TutorialStatus
	{
		NOT_STARTED,
		DONE
	}

	public static bool IsTutorialFinished(string id)
	{
		return PlayerPrefs.GetInt("Tutorial#" + id) == (int)TutorialStatus.DONE;
	}

	public static void SaveTutorialStatus(string id, TutorialStatus status)
	{
		PlayerPrefs.SetInt("Tutorial#" + id, (int)status);
	}
}
