// Stand-in for the NGUI library's screen: the host's text view of the active user interface, and finding what to click.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// One line per active object that shows something, indented under the nearest shown ancestor:
/// [button name] (disabled), [x]/[ ] toggle, input name: "value", bar name: 0.50, "label text", (sprite), &lt;texture&gt;.
/// Objects under a widget or panel of alpha 0 are not shown.
/// </summary>
public static class UIPrinter
{
	/// <summary>Every active scene root that holds a UIRoot.</summary>
	public static string Print()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in Host.RootObjects())
		{
			if (root.activeInHierarchy && root.GetComponentsInChildren<UIRoot>().Length > 0)
			{
				Print(root, 0, sb);
			}
		}
		return sb.ToString();
	}

	public static string Print(GameObject root)
	{
		StringBuilder sb = new StringBuilder();
		if (root != null && root.activeInHierarchy)
		{
			Print(root, 0, sb);
		}
		return sb.ToString();
	}

	static void Print(GameObject go, int indent, StringBuilder sb)
	{
		foreach (UIRect rect in go.GetComponents<UIRect>())
		{
			if (rect.enabled && rect.alpha <= 0f)
			{
				return;
			}
		}
		string line = Describe(go);
		if (line.Length > 0)
		{
			sb.Append(' ', indent * 2).Append(line).Append('\n');
			indent++;
		}
		if (go.GetComponent<UIInput>() != null)
		{
			return;
		}
		foreach (Transform child in Children(go))
		{
			if (child.gameObject.activeInHierarchy)
			{
				Print(child.gameObject, indent, sb);
			}
		}
	}

	/// <summary>Children in the order a grid or table shows them, then the others in hierarchy order.</summary>
	static IEnumerable<Transform> Children(GameObject go)
	{
		List<Transform> all = go.transform.Cast<Transform>().ToList();
		UIGrid grid = go.GetComponent<UIGrid>();
		UITable table = go.GetComponent<UITable>();
		List<Transform> ordered = grid != null ? grid.GetChildList() : table != null ? table.GetChildList() : new List<Transform>();
		return ordered.Concat(all.Where(t => !ordered.Contains(t)));
	}

	static string Describe(GameObject go)
	{
		List<string> parts = new List<string>();
		UIButton button = go.GetComponent<UIButton>();
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (button != null)
		{
			parts.Add("[button " + go.name + "]" + (button.isEnabled ? string.Empty : " (disabled)"));
		}
		else if (listener != null && listener.onClick != null)
		{
			parts.Add("[button " + go.name + "]");
		}
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null)
		{
			parts.Add((toggle.value ? "[x] " : "[ ] ") + go.name);
		}
		UIInput input = go.GetComponent<UIInput>();
		if (input != null)
		{
			parts.Add("input " + go.name + ": " + Quote(input.value));
		}
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		if (bar != null && !(bar is UIScrollBar))
		{
			parts.Add("bar " + go.name + ": " + bar.value.ToString("0.00", CultureInfo.InvariantCulture));
		}
		foreach (UIWidget widget in go.GetComponents<UIWidget>())
		{
			if (!widget.enabled)
			{
				continue;
			}
			if (widget is UILabel)
			{
				string text = ((UILabel)widget).shownText;
				if (text.Length > 0)
				{
					parts.Add(Quote(text));
				}
			}
			else if (widget is UISprite)
			{
				string sprite = ((UISprite)widget).spriteName;
				if (!string.IsNullOrEmpty(sprite))
				{
					parts.Add("(" + sprite + ")");
				}
			}
			else if (widget is UITexture)
			{
				Texture texture = ((UITexture)widget).mainTexture;
				parts.Add("<" + (texture != null ? texture.name : "texture") + ">");
			}
		}
		return string.Join(" ", parts);
	}

	static string Quote(string text)
	{
		return "\"" + text.Replace("\r", string.Empty).Replace("\n", "\\n") + "\"";
	}

	/// <summary>The first active object below the root (or the root) with the name that has a button, else any active one with the name, else a button whose label shows that text.</summary>
	public static GameObject FindButton(GameObject root, string name)
	{
		List<GameObject> all = root.GetComponentsInChildren<Transform>().Select(t => t.gameObject).ToList();
		GameObject found = all.FirstOrDefault(go => go.name == name && (go.GetComponent<UIButton>() != null || go.GetComponent<UIEventListener>() != null));
		if (found == null)
		{
			found = all.FirstOrDefault(go => go.name == name);
		}
		if (found == null)
		{
			found = all.FirstOrDefault(go => go.GetComponent<UIButton>() != null && go.GetComponentsInChildren<UILabel>().Any(l => l.shownText == name));
		}
		return found;
	}

	/// <summary>The same search over every active scene root that holds a UIRoot, the latest root first (popups open on top).</summary>
	public static GameObject FindButton(string name)
	{
		foreach (GameObject root in Host.RootObjects().Reverse())
		{
			if (root.activeInHierarchy && root.GetComponentsInChildren<UIRoot>().Length > 0)
			{
				GameObject found = FindButton(root, name);
				if (found != null)
				{
					return found;
				}
			}
		}
		return null;
	}
}
