using UnityEngine;

public static class TutorialUtils
{
	/// <summary>
	/// The active object marked with the id, or null.
	/// </summary>
	public static GameObject getTutorialElementById(string id)
	{
		foreach (TutorialElement element in Object.FindObjectsOfType<TutorialElement>())
		{
			if (element.id == id)
			{
				return element.gameObject;
			}
		}
		return null;
	}
}
