/*
 * Confirmation popup for buying one tank upgrade with gold. Show computes the price from the cost
 * of the next upgrade step minus the user's details. It fills the description with what that step
 * adds, scaled or converted by upgrade type. Confirming calls the optional callback and always
 * closes.
 */
using Tanks;
using UnityEngine;

public class UpgradeForGoldScreen : UIMenu
{
    public UILabel labelButtonPrice;
    public UILabel desc1Label;

    System.Action onUse;

    public static void Show(HangarUnit tank, UpgradeType type, System.Action onUse = null)
    {
        GameObject go = UIMenu.Create<UIRoot, UpgradeForGoldScreen>("GUI/popups/hangar/UpgradeForGoldScreen");
        UpgradeForGoldScreen instance = go.GetComponent<UpgradeForGoldScreen>();
        // ProductionPrice turns the part of the next step's cost that the user's details don't
        // cover into the shown price.
        instance.labelButtonPrice.text = Query.instance.ProductionPrice(tank.GetParamNextPrice(type)-
                                        Query.instance.CurrentUser.GetDetails()).ToString();

        // Raw per-step increment for the unit's type and tier, indexed by upgrade type.
        float increment = Query.instance.UpgradeGet((int)tank.unit.type, tank.unit.tier).increments[(int)type];

        switch (type)
        {
            case UpgradeType.visibilityRadius:
            case UpgradeType.range:
                // Range, visibility and speed increments are shown multiplied by 30.
                increment *= 30;
                break;

            case UpgradeType.speed:
                increment *= 30;
                break;

            case UpgradeType.minAccuracy:
                // Accuracy steps are shown as the change in TankStats.GetAccuracy when that bound
                // rises by the increment; all other types keep the raw value.
                increment = TankStats.GetAccuracy(tank.unit.range, tank.unit.min_accuracy + increment, tank.unit.max_accuracy) -
                            TankStats.GetAccuracy(tank.unit.range, tank.unit.min_accuracy, tank.unit.max_accuracy);
                break;

            case UpgradeType.maxAccuracy:
                increment = TankStats.GetAccuracy(tank.unit.range, tank.unit.min_accuracy, tank.unit.max_accuracy + increment) -
                            TankStats.GetAccuracy(tank.unit.range, tank.unit.min_accuracy, tank.unit.max_accuracy);
                break;
        }
        instance.desc1Label.text = string.Format(Localization.Get("hangarUpgradeDesc_" + type), increment);
        instance.onUse = onUse;
        instance.Init();
    }

    public void OnBtnClickUpgrade()
    {
        if(onUse != null)
        {
            onUse();
        }
        Close();
    }
}
