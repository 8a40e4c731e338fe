using UnityEngine;

public static class UIUtility
{
	/// <summary>
	/// Takes the children out of a grid or table at once, so that it can be filled again in the same
	/// frame; they are destroyed at the end of the frame.
	/// </summary>
	public static void ClearUIGridOrTable(this Transform transform)
	{
		while (transform.childCount > 0)
		{
			Transform child = transform.GetChild(0);
			child.gameObject.SetActive(false);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}
}
