using UnityEngine;

public static class UIUtility
{
	/// <summary>
	/// Takes a grid's or table's children away at once, so that it repositions without them.
	/// </summary>
	public static void ClearUIGridOrTable(this Transform parent)
	{
		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			Transform child = parent.GetChild(i);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}
}
