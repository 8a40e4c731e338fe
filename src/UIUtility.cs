using UnityEngine;

public static class UIUtility
{
	/// <summary>
	/// Takes the children out of the grid or table at once and destroys them, so that the grid can be
	/// filled again in the same frame.
	/// </summary>
	public static void ClearUIGridOrTable(Transform transform)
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
