using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Centres the scroll view on a child of its grid by index and reports the index with the count.
/// </summary>
public class UICenterOnChildExt : UICenterOnChild
{
	public Action<int, int> onIndexUpdate;

	private int index = -1;

	/// <summary>
	/// An index outside the grid centres nothing but is still reported.
	/// </summary>
	public void CenterOn(int index, bool animated)
	{
		List<Transform> children = GetComponent<UIGrid>().GetChildList();
		this.index = index;
		if (index >= 0 && index < children.Count)
		{
			CenterOn(children[index]);
		}
		if (onIndexUpdate != null)
		{
			onIndexUpdate(index, children.Count);
		}
	}

	public void ScrollLeft()
	{
		if (index > 0)
		{
			CenterOn(index - 1, true);
		}
	}

	public void ScrollRight()
	{
		if (index < GetComponent<UIGrid>().GetChildList().Count - 1)
		{
			CenterOn(index + 1, true);
		}
	}
}
