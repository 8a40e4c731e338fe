/*
 * One row of the requirement grid: an icon, an ok-or-lacking marker and a label for an item, gold
 * or money. A row whose requirement is 0 or less hides itself. Clicking an item row opens a hint
 * with the item's title and description.
 */
using System;
using UnityEngine;

public class EvolveRequiredItem : MonoBehaviour
{
    public UISprite icon;
    public UISprite iconEnough;
    public UILabel labelValue;

    /// <summary>
    /// Static, so all rows share one hint, and opening a new one closes the hint from any row
    /// before it.
    /// </summary>
    private static UIMenu hint;
    private UserItem item;
    private ItemParameters parameters;

    public void SetData(Tanks.Bonus requirement, Action onClick = null)
    {
        // `item` is null when the user does not own the item, and then the row counts 0 owned.
        item = ItemService.Instance.GetUserItemByItemId(requirement.item);

        if (ItemService.Instance.GetItemParametersByItemId(requirement.item, out parameters))
        {
            icon.spriteName = ItemHelper.GetImage(parameters);
        }

        // The lacking marker is shown when the user owns none of the item or fewer than required.
        iconEnough.spriteName = item == null || item.amount < requirement.num ? "components_lack_01" : "components_ok_01";
	    // The label shows have/need only when short. For example, owning 3 of 5 shows "3/5", while
	    // owning 7 of 5 shows "5".
	    if (item == null)
	    {
		    labelValue.text = String.Format("{0}/{1}", 0, requirement.num);
	    }
	    else
	    {
            labelValue.text = item.amount < requirement.num ? item.amount + "/" + requirement.num : (string.Empty + requirement.num);
	    }
        
	    if(requirement.num <= 0)
	    {
		    gameObject.SetActive(false);
	    }
    }

    public void SetGoldData(int goldHave, int goldRequired)
    {
        icon.spriteName = "gold_01";
        iconEnough.spriteName = goldHave < goldRequired ? "components_lack_01" : "components_ok_01";
        
        labelValue.text = goldHave < goldRequired ? String.Format("{0}/{1}", goldHave, goldRequired) : String.Format("{0}", goldRequired);
        if (goldRequired <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetMoneyData(int moneyHave, int moneyRequired)
    {
        icon.spriteName = "money";
        iconEnough.spriteName = moneyHave < moneyRequired ? "components_lack_01" : "components_ok_01";

        labelValue.text = moneyHave < moneyRequired ? String.Format("{0}/{1}", moneyHave, moneyRequired) : String.Format("{0}", moneyRequired);
        if (moneyRequired <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// `parameters` is assigned only by `SetData`, so gold and money rows return here without a
    /// hint.
    /// </summary>
    public void OnClick()
    {
	    if (parameters == null)
	    {
		    return;
	    }

        if (hint != null)
        {
            hint.Close();
        }
        hint = HintMenu.Show(gameObject, Localization.Get("item.title." + parameters.itemConfig.name), Localization.Get("item.descr." + parameters.itemConfig.name), null, 2.0f, 260);
    }
}
