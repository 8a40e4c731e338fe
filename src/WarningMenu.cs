/*
 * Single-button message popup. Show sets the title, falling back to the localized "ACTION" key
 * when empty, along with the text and button label. The OK button runs the optional close action,
 * then closes the popup.
 */
using UnityEngine;

public class WarningMenu : UIMenu
{
    public UILabel labelTitle;
    public UILabel labelText;
    public UILabel labelButtonTitle;

	System.Action onClose;

    public static WarningMenu Show(string text, string title = "", string label = "Ok", System.Action onClose = null)
	{
        GameObject menu = Create<UIRoot, WarningMenu>("GUI/popups/WarningMenu", Vector4.zero);

        WarningMenu instance = menu.GetComponent<WarningMenu>();
        instance.labelTitle.text = !string.IsNullOrEmpty(title) ? title : Localization.Get("ACTION");
        instance.labelText.text = text;
        instance.labelButtonTitle.text = label;
        instance.onClose = onClose;
        instance.Init(null);
        return instance;
	}

	public void OnBtnClickOk()
	{
		ProcessAction(onClose);
		Close();
	}
}
