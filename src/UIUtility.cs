using System.Collections.Generic;
using UnityEngine;

public static class UIUtility
{
	/// <summary>
	/// Takes every child off the grid or table at once and destroys it, so a Reposition right after
	/// sees only the new children.
	/// </summary>
	public static void ClearUIGridOrTable(Transform container)
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in container)
		{
			children.Add(child);
		}
		foreach (Transform child in children)
		{
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}
}
