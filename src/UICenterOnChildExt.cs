using System;
using UnityEngine;

/// <summary>
/// Centres the grid's children and tells which one is centred: onIndexUpdate(index, count).
/// </summary>
public class UICenterOnChildExt : UICenterOnChild
{
	public Action<int, int> onIndexUpdate;

	public override void CenterOn(Transform target)
	{
		base.CenterOn(target);
		UIGrid grid = GetComponent<UIGrid>();
		if (target != null && grid != null && onIndexUpdate != null)
		{
			onIndexUpdate(grid.GetChildList().IndexOf(target), grid.GetChildList().Count);
		}
	}
}
