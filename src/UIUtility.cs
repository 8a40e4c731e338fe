using System.Linq;
using UnityEngine;

public static class UIUtility
{
	/// <summary>
	/// Takes the children out of the grid or table at once and destroys them, so that new children can
	/// be added and placed in the same frame.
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
