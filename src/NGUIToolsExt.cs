using UnityEngine;

/// <summary>
/// Helpers beside NGUITools.
/// </summary>
public static class NGUIToolsExt
{
	/// <summary>
	/// Draws the child's widgets above the other widgets of the parent, keeping their order.
	/// </summary>
	public static void BringForwardInParent(GameObject parent, GameObject child)
	{
		int top = 0;
		foreach (UIWidget widget in parent.GetComponentsInChildren<UIWidget>(true))
		{
			if (!widget.transform.IsChildOf(child.transform))
			{
				top = Mathf.Max(top, widget.depth);
			}
		}
		foreach (UIWidget widget in child.GetComponentsInChildren<UIWidget>(true))
		{
			widget.depth += top + 1;
		}
	}
}
