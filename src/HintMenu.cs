using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A title and a description shown at an anchor object, closed by the caller or after the given
/// seconds; onClose runs when it goes.
/// </summary>
public class HintMenu : UIMenu
{
	public UISprite background;
	public UILabel labelTitle;
	public UILabel labelText;

	private Action onClose;

	/// <summary>
	/// A width above zero sizes the hint instead of the prefab.
	/// </summary>
	public static HintMenu Show(GameObject parent, string title, string text, Action onClose = null, float? seconds = null, int width = 0)
	{
		GameObject go = Create<UIRoot, HintMenu>("GUI/popups/HintMenu", null, true);
		HintMenu instance = go.GetComponent<HintMenu>();
		go.transform.position = parent.transform.position;
		instance.onClose = onClose;
		instance.labelTitle.text = title;
		instance.labelText.text = text;
		if (width > 0)
		{
			instance.background.width = width;
			instance.labelText.width = width;
		}
		if (seconds.HasValue)
		{
			instance.StartCoroutine(instance.CloseAfter(seconds.Value));
		}
		instance.Init();
		return instance;
	}

	private IEnumerator CloseAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Close();
	}

	private void OnDestroy()
	{
		ProcessAction(onClose);
	}
}
