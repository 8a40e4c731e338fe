using UnityEngine;

/// <summary>
/// The "wait" overlay shown while a request runs; there is at most one, and showing it again only
/// changes its text.
/// </summary>
public class ActionScreen : UIMenu
{
	private static ActionScreen instance;

	public UILabel labelHeader;
	public UILabel labelText;

	public static void Show(string text, string header = "")
	{
		if (instance == null)
		{
			GameObject go = Create<UIRoot, ActionScreen>("GUI/popups/ActionScreen", Vector4.zero, true);
			instance = go.GetComponent<ActionScreen>();
			instance.Init();
		}
		instance.labelText.text = text;
		instance.labelHeader.text = header;
		instance.labelHeader.gameObject.SetActive(!string.IsNullOrEmpty(header));
	}

	/// <summary>
	/// Does nothing when the overlay is not shown.
	/// </summary>
	public static void Hide()
	{
		if (instance != null)
		{
			instance.Close();
			instance = null;
		}
	}
}
