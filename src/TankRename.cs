/*
 * Rename popup for a hangar tank. Show picks the starting name, reads the rename price from
 * settings and fills the input. After Init it shows the free or the paid button and hint,
 * depending on whether the tank was renamed before. Editing the input enables the buttons only for
 * a changed, non-empty name. Confirming passes the typed text to the callback.
 */
using UnityEngine;
using Tanks;

public class TankRename : UIMenu
{
    // labels
    public UIInput inputName;
    public UILabel labelHintForFree;
    public UILabel labelHintForGold;

    // buttons
    public UILabel labelButtonPrice;
    public UIButton buttonForGold;
    public UIButton buttonForFree;

    System.Action<string> onYes;

    // vars
    string currentTankName;
    private int renamePrice;
    HangarUnit selectedTank;

    public static void Show(HangarUnit selectedTank, System.Action<string> onYes = null)
    {
        GameObject go = UIMenu.Create<UIRoot, TankRename>("GUI/popups/hangar/TankRenameScreen");
        TankRename instance = go.GetComponent<TankRename>();
        // A tank that was never renamed and has an empty name starts from its localized unit name;
        // otherwise its own name is used. Every "#" is removed either way.
        instance.currentTankName = !selectedTank.IsRenamed() && string.IsNullOrEmpty(selectedTank.name)
            ? Localization.Get(selectedTank.unit.GetLocaleName()) : selectedTank.name;
        if (instance.currentTankName != null)
            instance.currentTankName = instance.currentTankName.Replace("#", string.Empty);

        instance.selectedTank = selectedTank;
        // The price is the numeric value of the TankRenameCost setting, truncated to int.
        instance.renamePrice = (int)Settings.Get<JSONObject>(Def.TankRenameCost).n;
        instance.onYes = onYes;
        instance.inputName.value = instance.currentTankName;
        instance.Init(()=>
        {
            instance.UpdateButtonStateChangeName();
            instance.UpdateLabelStateChangeName();
        });
    }

    public void OnBtnClickRename()
    {
        // With no callback, confirming leaves the popup open.
        if(onYes != null)
        {
            onYes(inputName.value);
            Close();
        }
    }

    void UpdateButtonStateChangeName()
    {

        bool freeForRename = !selectedTank.IsRenamed();
        buttonForFree.gameObject.SetActive(freeForRename);
        buttonForGold.gameObject.SetActive(!freeForRename);

        labelButtonPrice.text = renamePrice.ToString();
    
    }

    void UpdateLabelStateChangeName()
    {
        bool free = !selectedTank.IsRenamed();
        // Only the free hint gets the price filled in.
        labelHintForFree.text = string.Format(Localization.Get("nameChange.labelPriceInfo"), renamePrice);
        labelHintForFree.gameObject.SetActive(free);
        labelHintForGold.gameObject.SetActive(!free);
    }

    public void OnChangeInputName()
    {
        // currentTankName is the text the input started with, so typing it back disables both
        // buttons.
        bool enable = !currentTankName.Equals(inputName.value) 
            && !string.IsNullOrEmpty(inputName.value);

        buttonForFree.isEnabled = enable;
        buttonForGold.isEnabled = enable;
    }
}
