using System.Linq;
using UnityEngine;

public static class UIUtility
{
	/// <summary>
	/// Takes every child out of the grid or table at once and destroys it, so that a refill and
	/// its Reposition see only the new children.
	/// </summary>
	public static void ClearUIGridOrTable(this Transform transform)
	{
		foreach (Transform child in transform.Cast<Transform>().ToList())
		{
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}
}
