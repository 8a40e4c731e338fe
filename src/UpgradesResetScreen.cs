/*
 * Popup for resetting upgrades. Show writes the reset price into the button and the description,
 * and enables the gold button only if the user's gold covers the price. The handlers pass true for
 * the gold choice and false for the free one, and close only when a callback was given.
 */
using UnityEngine;
using Tanks;

public class UpgradesResetScreen : UIMenu
{
    public UILabel labelButtonPrice;
    public UILabel descr2;
    public UIButton goldButton;

    System.Action<bool> onUse;

    public static void Show(System.Action<bool> onUse = null)
    {
        GameObject go = UIMenu.Create<UIRoot, UpgradesResetScreen>("GUI/popups/hangar/UpgradesResetScreen");
        UpgradesResetScreen instance = go.GetComponent<UpgradesResetScreen>();
        instance.labelButtonPrice.text = Query.instance.UpgradeDropPrice.ToString();
        instance.descr2.text = string.Format(Localization.Get("upgradesReset.desc2"), Query.instance.UpgradeDropPrice);
        instance.onUse = onUse;
        // A price exactly equal to the user's gold still enables the button.
        instance.goldButton.isEnabled = Query.instance.UpgradeDropPrice <= Query.instance.CurrentUser.gold;
        instance.Init();
    }

    public void OnBtnClickRenameForGold()
    {
        if(onUse != null)
        {
            onUse(true);
            Close();
        }
    }
    public void OnBtnClickRenameForFree()
    {
        if(onUse != null)
        {
            onUse(false);
            Close();
        }
    }
}
