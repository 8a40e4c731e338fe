// Stand-in for the NGUI library: the helpers NGUITools, NGUIMath and NGUIText.
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class NGUITools
{
	public static Vector2 screenSize
	{
		get { return new Vector2(Screen.width, Screen.height); }
	}

	/// <summary>A copy of the prefab placed under the parent at the parent's origin, on its layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Outside the editor NGUI destroys at the end of the frame, as Object.Destroy does.</summary>
	public static void DestroyImmediate(UnityEngine.Object obj)
	{
		if (obj != null)
		{
			UnityEngine.Object.Destroy(obj);
		}
	}

	public static bool GetActive(this GameObject go)
	{
		return go && go.activeInHierarchy;
	}

	/// <summary>Widgets find their panel again after a panel was added or removed above them; nothing here caches it.</summary>
	public static void MarkParentAsChanged(GameObject go)
	{
	}

	/// <summary>Puts the object's panels above all other panels or, without panels, its widgets above all other widgets, keeping their order.</summary>
	public static void BringForward(GameObject go)
	{
		if (!BringForward<UIPanel>(go))
		{
			BringForward<UIWidget>(go);
		}
	}

	static bool BringForward<T>(GameObject go) where T : UIRect
	{
		T[] rects = go.GetComponentsInChildren<T>(true);
		if (rects.Length == 0)
		{
			return false;
		}
		int top = UnityEngine.Object.FindObjectsOfType<T>().Where(r => !rects.Contains(r)).Select(r => r.depth).DefaultIfEmpty(0).Max();
		int low = rects.Min(r => r.depth);
		foreach (T r in rects)
		{
			r.depth = top + 1 + r.depth - low;
		}
		return true;
	}
}

public static class NGUIMath
{
	/// <summary>The box around the active widgets at and below the transform, in its local space (widgets centred on their position, without rotation).</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo)
	{
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		bool any = false;
		foreach (UIWidget w in relativeTo.GetComponentsInChildren<UIWidget>(false))
		{
			if (!w.enabled)
			{
				continue;
			}
			Vector3 half = new Vector3(w.width * 0.5f, w.height * 0.5f, 0f);
			Vector3 a = -half;
			Vector3 b = half;
			for (Transform t = w.transform; t != relativeTo; t = t.parent)
			{
				a = t.localPosition + Vector3.Scale(t.localScale, a);
				b = t.localPosition + Vector3.Scale(t.localScale, b);
			}
			Vector3 lo = new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z));
			Vector3 hi = new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z));
			if (!any)
			{
				min = lo;
				max = hi;
				any = true;
			}
			else
			{
				min = new Vector3(Mathf.Min(min.x, lo.x), Mathf.Min(min.y, lo.y), Mathf.Min(min.z, lo.z));
				max = new Vector3(Mathf.Max(max.x, hi.x), Mathf.Max(max.y, hi.y), Mathf.Max(max.z, hi.z));
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}

public static class NGUIText
{
	/// <summary>The colour written as six hex digits (rrggbb) from the offset.</summary>
	public static Color ParseColor(string text, int offset = 0)
	{
		int r = int.Parse(text.Substring(offset, 2), NumberStyles.HexNumber);
		int g = int.Parse(text.Substring(offset + 2, 2), NumberStyles.HexNumber);
		int b = int.Parse(text.Substring(offset + 4, 2), NumberStyles.HexNumber);
		return new Color(r / 255f, g / 255f, b / 255f, 1f);
	}
}
