using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Centres its grid's children by index, keeping leftConstraint children at the start and
/// rightConstraint at the end from being centred; onIndexUpdate gets the centred index and the
/// number of children.
/// </summary>
public class UICenterOnChildExt : UICenterOnChild
{
	public int leftConstraint;
	public int rightConstraint;
	public Action<int, int> onIndexUpdate;

	[NonSerialized] int index;

	/// <summary>
	/// The scroll view moves at once, so animate changes nothing.
	/// </summary>
	public void CenterOn(int index, bool animate = true)
	{
		List<Transform> children = GetComponent<UIGrid>().GetChildList();
		if (children.Count == 0)
		{
			return;
		}
		CenterOn(children[Mathf.Clamp(index, leftConstraint, Mathf.Max(leftConstraint, children.Count - 1 - rightConstraint))]);
	}

	public override void CenterOn(Transform target)
	{
		base.CenterOn(target);
		UIGrid grid = GetComponent<UIGrid>();
		if (target != null && grid != null)
		{
			List<Transform> children = grid.GetChildList();
			index = children.IndexOf(target);
			if (onIndexUpdate != null)
			{
				onIndexUpdate(index, children.Count);
			}
		}
	}

	public void Recenter(bool animate)
	{
		CenterOn(index, animate);
	}

	public void ScrollLeft()
	{
		if (index > leftConstraint)
		{
			CenterOn(index - 1);
		}
	}

	public void ScrollRight()
	{
		if (index < GetComponent<UIGrid>().GetChildList().Count - 1 - rightConstraint)
		{
			CenterOn(index + 1);
		}
	}
}
