using UnityEngine;

/// <summary>
/// The art that the game downloads after install; here Resources hands back its placeholder.
/// </summary>
public static class DLCManager
{
	public static T GetData<T>(string name) where T : Object
	{
		return Resources.Load<T>(name);
	}
}
