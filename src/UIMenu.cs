using System;
using UnityEngine;

/// <summary>
/// The base of every popup: Create puts its prefab under the scene's root, Init sets it up on its
/// first frame and Close takes it away.
/// </summary>
public class UIMenu : MonoBehaviour
{
	private Action onInit;

	/// <summary>
	/// Instantiates the prefab at path under the scene's TRoot object. An offset anchors the menu to
	/// the root with these left, bottom, right and top insets (zero fills the screen); without one
	/// the menu keeps the prefab's size. bringForward draws it above the menus already open.
	/// </summary>
	public static GameObject Create<TRoot, TMenu>(string path, Vector4? offset = null, bool bringForward = false) where TRoot : Component where TMenu : UIMenu
	{
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab == null || prefab.GetComponent<TMenu>() == null)
		{
			Debug.LogError("UIMenu: no " + typeof(TMenu).Name + " prefab at " + path);
			return null;
		}
		TRoot root = FindObjectOfType(typeof(TRoot)) as TRoot;
		GameObject go = NGUITools.AddChild(root.gameObject, prefab);
		UIRect rect = go.GetComponent<UIRect>();
		if (offset.HasValue && rect != null)
		{
			Vector4 o = offset.Value;
			rect.SetAnchor(root.gameObject, (int)o.x, (int)o.y, (int)o.z, (int)o.w);
		}
		if (bringForward)
		{
			NGUITools.BringForward(go);
		}
		return go;
	}

	/// <summary>
	/// The set-up runs on the menu's first frame, after AfterCreate; the caller fills what it
	/// needs at once before calling Init.
	/// </summary>
	public void Init(Action onInit = null)
	{
		this.onInit = onInit;
	}

	private void Start()
	{
		AfterCreate();
		ProcessAction(onInit);
	}

	protected virtual void AfterCreate()
	{
	}

	/// <summary>
	/// Hides the menu at once; it is destroyed at the end of the frame.
	/// </summary>
	public void Close()
	{
		gameObject.SetActive(false);
		Destroy(gameObject);
	}

	public void ProcessAction(Action action)
	{
		if (action != null)
		{
			action();
		}
	}
}
