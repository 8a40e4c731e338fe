using System;
using UnityEngine;

/// <summary>
/// A question with a yes and a no button; ShowInfo asks nothing and has one button. Each button
/// runs its callback and closes the dialog.
/// </summary>
public class DialogScreen : UIMenu
{
	public UILabel labelTitle;
	public UILabel labelText;
	public UILabel labelBottomText;
	public UILabel labelYes;
	public UILabel labelNo;

	private Action onYes;
	private Action onNo;

	/// <summary>
	/// The buttons read the localised "YES" and "NO" unless other labels are given.
	/// </summary>
	public static DialogScreen Show(string text, string title, Action onYes, Action onNo = null, string yesText = null, string noText = null, string bottomText = null)
	{
		GameObject go = Create<UIRoot, DialogScreen>("GUI/popups/DialogScreen", Vector4.zero);
		DialogScreen instance = go.GetComponent<DialogScreen>();
		instance.onYes = onYes;
		instance.onNo = onNo;
		instance.labelTitle.text = title;
		instance.labelText.text = text;
		instance.labelBottomText.text = bottomText;
		instance.labelBottomText.gameObject.SetActive(!string.IsNullOrEmpty(bottomText));
		instance.labelYes.text = yesText ?? Localization.Get("YES");
		instance.labelNo.text = noText ?? Localization.Get("NO");
		instance.Init();
		return instance;
	}

	public static DialogScreen ShowInfo(string text, string title, string buttonText, Action onClose)
	{
		DialogScreen instance = Show(text, title, onClose, null, buttonText);
		instance.labelNo.gameObject.SetActive(false);
		return instance;
	}

	public void OnBtnClickYes()
	{
		ProcessAction(onYes);
		Close();
	}

	public void OnBtnClickNo()
	{
		ProcessAction(onNo);
		Close();
	}
}
