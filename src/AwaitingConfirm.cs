/*
 * Modal confirmation popup with two choices. Show builds it from a prefab, loads the texture,
 * fills each label from a localization key and stores the callback. Each button reports the choice
 * to that callback, true to agree and false to cancel, and then closes the popup.
 */
using UnityEngine;

public class AwaitingConfirm : UIMenu
{
    public UITexture icon;
    public UILabel title;
    public UILabel btnOKText;
    public UILabel btnCancelText;
    public UILabel topText;
    public UILabel bottomText;
    System.Action<bool> onAgree;

    public static void Show(System.Action<bool> onAgree, string title, string OKText, string cancelText,
        string texture, string topText, string bottomText)
    {
        GameObject go =
            UIMenu.Create<UIRoot, AwaitingConfirm>("GUI/popups/NetworkAwaiting/AwaitingConfirm");
        AwaitingConfirm instance = go.GetComponent<AwaitingConfirm>();
        instance.onAgree = onAgree;
        instance.icon.mainTexture = DLCManager.GetData<Texture>(texture);
        instance.title.text = Localization.Get(title);
        instance.btnOKText.text = Localization.Get(OKText);
        instance.btnCancelText.text = Localization.Get(cancelText);
        instance.topText.text = Localization.Get(topText);
        instance.bottomText.text = Localization.Get(bottomText);

        instance.Init();
    }

    public void OnAgree()
    {
        // Both handlers call the callback with no null check, so Show needs a non-null onAgree.
        onAgree(true);
        Close();
    }

    public void OnCancel()
    {
        onAgree(false);
        Close();
    }
}
