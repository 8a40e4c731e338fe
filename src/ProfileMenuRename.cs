/*
 * Rename popup. Show prefills the input with the current name, and Init shows either the free or
 * the gold button and hint, depending on whether the ChangeName flag is set. The rename button
 * passes the entered text to onYes and closes. With no callback it does nothing and the popup
 * stays open.
 */
using UnityEngine;
using Tanks;

public class ProfileMenuRename : UIMenu
{
    public UIInput inputName;

    public UILabel labelHintForFree;
    public UILabel labelHintForGold;
    public UILabel labelButtonPrice;

    public UIButton buttonForGold;
    public UIButton buttonForFree;

    private System.Action<string> onYes;

    public static void Show(System.Action<string> onYes = null)
    {
        GameObject prefab = Create<UIRoot, ProfileMenuRename>("GUI/popups/profile/rename/Rename screen");

        var instance = prefab.GetComponent<ProfileMenuRename>();
        instance.onYes = onYes;
        instance.inputName.value = Query.instance.CurrentUser.name;
        instance.Init(() =>
        {
            instance.UpdateButtonStateChangeName();
            instance.UpdateLabelStateChangeName();
        });
    }

    public void OnBtnClickRename()
    {
        if (onYes != null)
        {
            onYes.Invoke(inputName.value);
            Close();
        }
    }

    private void UpdateButtonStateChangeName()
    {
        // The rename is free while the ChangeName flag is unset. After that the gold button and
        // price apply.
        bool isFree = !Query.instance.CurrentUser.FlagIsSet(Flags.ChangeName);
        buttonForFree.gameObject.SetActive(isFree);
        buttonForGold.gameObject.SetActive(!isFree);
        labelButtonPrice.text = Query.instance.ChangeNamePrice + string.Empty;
    }

    private void UpdateLabelStateChangeName()
    {
        bool isFree = !Query.instance.CurrentUser.FlagIsSet(Flags.ChangeName);
        labelHintForFree.text = string.Format(Localization.Get("nameChange.labelPriceInfo"), Query.instance.ChangeNamePrice);
        labelHintForFree.gameObject.SetActive(isFree);
        labelHintForGold.gameObject.SetActive(!isFree);
    }

    public void OnChangeInputName()
    {
        // Both buttons stay disabled until the input differs from the current name. string.Equals
        // compares ordinally and is case-sensitive, so a change in case alone counts as different.
        buttonForFree.isEnabled = Query.instance.CurrentUser != null && !Query.instance.CurrentUser.name.Equals(this.inputName.value);
        buttonForGold.isEnabled = Query.instance.CurrentUser != null && !Query.instance.CurrentUser.name.Equals(this.inputName.value);
    }
}
