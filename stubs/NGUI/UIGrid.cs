// Stand-in for the NGUI library: layout of children (UIGrid, UITable), scroll views and centring on a child.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>What a grid and a table share: their children in order, placed at Start and, when asked, on the next Update.</summary>
public abstract class UILayout : MonoBehaviour
{
	public delegate void OnReposition();

	public UIGrid.Sorting sorting = UIGrid.Sorting.None;
	public bool hideInactive = true;
	public OnReposition onReposition;

	[NonSerialized] bool mReposition;

	/// <summary>Repositions on the next Update.</summary>
	public bool repositionNow
	{
		set
		{
			if (value)
			{
				mReposition = true;
				enabled = true;
			}
		}
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (mReposition)
		{
			Reposition();
		}
	}

	/// <summary>The children in the sorting's order (stable: equal ones keep hierarchy order); with hideInactive, only the active ones (none while inactive).</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform)
		{
			if (!hideInactive || t.gameObject.activeInHierarchy)
			{
				list.Add(t);
			}
		}
		switch (sorting)
		{
			case UIGrid.Sorting.Alphabetic:
				return list.OrderBy(t => t.name, StringComparer.Ordinal).ToList();
			case UIGrid.Sorting.Horizontal:
				return list.OrderBy(t => t.localPosition.x).ToList();
			case UIGrid.Sorting.Vertical:
				return list.OrderByDescending(t => t.localPosition.y).ToList();
			default:
				return list;
		}
	}

	public void Reposition()
	{
		mReposition = false;
		Place(GetChildList());
		if (onReposition != null)
		{
			onReposition();
		}
	}

	protected abstract void Place(List<Transform> children);
}

/// <summary>Places its children in cells of cellWidth by cellHeight, maxPerLine to a line (0: one line), in hierarchy or sorted order.</summary>
public class UIGrid : UILayout
{
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	protected override void Place(List<Transform> children)
	{
		int x = 0;
		int y = 0;
		foreach (Transform t in children)
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				y++;
			}
		}
	}
}

/// <summary>Places its children in rows and columns sized by their widgets' bounds, columns to a row (0: one row), padding around each.</summary>
public class UITable : UILayout
{
	public enum Direction
	{
		Down,
		Up
	}

	public int columns;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;

	protected override void Place(List<Transform> children)
	{
		int perRow = columns > 0 ? columns : Math.Max(1, children.Count);
		Bounds[] bounds = children.Select(t => NGUIMath.CalculateRelativeWidgetBounds(t)).ToArray();
		int rows = (children.Count + perRow - 1) / perRow;
		float[] colWidth = new float[perRow];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < children.Count; i++)
		{
			colWidth[i % perRow] = Mathf.Max(colWidth[i % perRow], bounds[i].size.x);
			rowHeight[i / perRow] = Mathf.Max(rowHeight[i / perRow], bounds[i].size.y);
		}
		float y = 0f;
		for (int row = 0; row < rows; row++)
		{
			float x = 0f;
			for (int col = 0; col < perRow && row * perRow + col < children.Count; col++)
			{
				int i = row * perRow + col;
				Transform t = children[i];
				Vector3 pos = t.localPosition;
				pos.x = x + padding.x - bounds[i].min.x;
				pos.y = direction == Direction.Down ? -(y + padding.y) - bounds[i].max.y : y + padding.y - bounds[i].min.y;
				t.localPosition = pos;
				x += colWidth[col] + padding.x * 2f;
			}
			y += rowHeight[row] + padding.y * 2f;
		}
	}
}

/// <summary>A panel that scrolls: moving it shifts the panel's clip area the other way, so the content moves under a fixed window.</summary>
public class UIScrollView : MonoBehaviour
{
	[NonSerialized] Vector3 mMomentum;
	[NonSerialized] bool mHasStart;
	[NonSerialized] Vector3 mStartPosition;
	[NonSerialized] Vector4 mStartClip;

	/// <summary>The distance still to glide; LateUpdate moves the view along it, slowing down.</summary>
	public Vector3 currentMomentum
	{
		get { return mMomentum; }
		set { mMomentum = value; }
	}

	/// <summary>The start of the content is where the view was when it first moved or reset.</summary>
	void RememberStart()
	{
		if (mHasStart)
		{
			return;
		}
		mHasStart = true;
		mStartPosition = transform.localPosition;
		UIPanel panel = GetComponent<UIPanel>();
		mStartClip = panel != null ? panel.clipRange : Vector4.zero;
	}

	void LateUpdate()
	{
		if (mMomentum.sqrMagnitude < 0.0001f)
		{
			mMomentum = Vector3.zero;
			return;
		}
		Vector3 offset = mMomentum * Mathf.Min(1f, 9f * Time.unscaledDeltaTime);
		mMomentum -= offset;
		MoveRelative(offset);
	}

	/// <summary>Moves the content by the offset, as a drag does.</summary>
	public void MoveRelative(Vector3 offset)
	{
		RememberStart();
		transform.localPosition += offset;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 clip = panel.clipRange;
			clip.x -= offset.x;
			clip.y -= offset.y;
			panel.clipRange = clip;
		}
	}

	/// <summary>Scrolls back to the start of the content and stops.</summary>
	public void ResetPosition()
	{
		RememberStart();
		mMomentum = Vector3.zero;
		transform.localPosition = mStartPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 clip = panel.clipRange;
			clip.x = mStartClip.x;
			clip.y = mStartClip.y;
			panel.clipRange = clip;
		}
	}
}

/// <summary>Lets dragging its object scroll the scroll view above it.</summary>
public class UIDragScrollView : MonoBehaviour
{
	// Not a serialized field: NGUI finds the scroll view above when none is set, and a prefab description should not get a child for it.
	[NonSerialized] UIScrollView mScrollView;

	public UIScrollView scrollView
	{
		get
		{
			if (mScrollView == null)
			{
				mScrollView = GetComponentInParent<UIScrollView>();
			}
			return mScrollView;
		}
		set { mScrollView = value; }
	}
}

/// <summary>Scrolls the scroll view above so that the child nearest the centre of its panel is centred.</summary>
public class UICenterOnChild : MonoBehaviour
{
	[NonSerialized] GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	void Start()
	{
		Recenter();
	}

	public virtual void Recenter()
	{
		UIScrollView view = GetComponentInParent<UIScrollView>();
		if (view == null)
		{
			return;
		}
		Vector3 center = PanelCenter(view);
		Transform closest = null;
		float best = float.MaxValue;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				continue;
			}
			float distance = (t.position - center).sqrMagnitude;
			if (distance < best)
			{
				best = distance;
				closest = t;
			}
		}
		if (closest != null)
		{
			CenterOn(closest);
		}
	}

	public virtual void CenterOn(Transform target)
	{
		UIScrollView view = GetComponentInParent<UIScrollView>();
		if (view == null || target == null)
		{
			return;
		}
		mCenteredObject = target.gameObject;
		Vector3 scale = view.transform.parent != null ? view.transform.parent.lossyScale : Vector3.one;
		Vector3 offset = target.position - PanelCenter(view);
		view.MoveRelative(new Vector3(scale.x == 0f ? 0f : -offset.x / scale.x, scale.y == 0f ? 0f : -offset.y / scale.y, 0f));
	}

	static Vector3 PanelCenter(UIScrollView view)
	{
		UIPanel panel = view.GetComponent<UIPanel>();
		Vector4 clip = panel != null ? panel.clipRange : Vector4.zero;
		return view.transform.position + Vector3.Scale(view.transform.lossyScale, new Vector3(clip.x, clip.y, 0f));
	}
}
