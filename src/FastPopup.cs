using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A short notice that closes itself after its time and runs closeAction.
/// </summary>
public class FastPopup : UIMenu
{
	public UILabel labelHeader;
	public UILabel labelText;

	private Action closeAction;

	/// <summary>
	/// An empty header is hidden; a colour tints the text; parentForPopup shows the notice in that
	/// effect instead of over the screen.
	/// </summary>
	public static void Show(string text, string header = "", Color? color = null, StandardEffect parentForPopup = null, Action closeAction = null, float timeClose = 1.5f)
	{
		GameObject go = Create<UIRoot, FastPopup>("GUI/popups/FastPopup", null, true);
		FastPopup instance = go.GetComponent<FastPopup>();
		if (parentForPopup != null)
		{
			go.transform.SetParent(parentForPopup.transform, false);
		}
		instance.closeAction = closeAction;
		instance.labelText.text = text;
		if (color.HasValue)
		{
			instance.labelText.color = color.Value;
		}
		instance.labelHeader.text = header;
		instance.labelHeader.gameObject.SetActive(!string.IsNullOrEmpty(header));
		instance.StartCoroutine(instance.CloseAfter(timeClose));
		instance.Init();
	}

	private IEnumerator CloseAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		ProcessAction(closeAction);
		Close();
	}
}
