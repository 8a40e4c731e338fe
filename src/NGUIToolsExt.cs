using System.Linq;
using UnityEngine;

public static class NGUIToolsExt
{
	/// <summary>
	/// Draws the child's widgets above the parent's other widgets, keeping their order.
	/// </summary>
	public static void BringForwardInParent(this GameObject parent, GameObject child)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>(true);
		if (widgets.Length == 0)
		{
			return;
		}
		int top = parent.GetComponentsInChildren<UIWidget>(true).Where(w => !widgets.Contains(w)).Select(w => w.depth).DefaultIfEmpty(0).Max();
		int low = widgets.Min(w => w.depth);
		foreach (UIWidget w in widgets)
		{
			w.depth = top + 1 + w.depth - low;
		}
	}
}
