/*
 * Shows one purchased item: a tier-colored overlay, an icon, a count label and a value label whose
 * content depends on the item type.
 */
using Tanks.Lobby.ClientControls;
using UnityEngine;

public class PurchasedItemRenderer : MonoBehaviour
{
    public UISprite overlay;
    public UISprite icon;
    public UILabel labelCount;
    public UILabel labelValue;
    private System.Action onSelect;

    public void SetData(int itemId, int amount)
    {
        // Id 0 leaves the renderer unchanged.
        if (itemId == 0)
            return;
        
        ItemParameters parameters;
        if (ItemService.Instance.GetItemParametersByItemId(itemId, out parameters))
        {
            overlay.color = ItemHelper.GetItemColorByTier(parameters.itemConfig.tier);
        }

        switch (parameters.type)
        {
            case UserItem.Type.Construction:
                // The param is multiplied by 60 before formatting, and values at or above
                // InstantConstruction leave the label blank.
                labelValue.text = parameters.itemConfig.param < ItemHelper.InstantConstruction ? Utility.TimeUtility.FormatSingleTime(parameters.itemConfig.param * 60) : string.Empty;
                break;
            case UserItem.Type.EvolvePart:
                labelValue.gameObject.SetActive(false);
                break;
            case UserItem.Type.ShopItem:
                labelValue.gameObject.SetActive(false);
                break;
            default:
                int value = ItemHelper.GetValue(parameters);
                // Values of 1000 or more are shown in thousands with integer division, e.g. 2500
                // shows "2k" and 999 shows "999".
                labelValue.text = value < 1000 ? string.Empty + value : string.Format("{0}k", value / 1000);
                break;
        }

		icon.spriteName = ItemHelper.GetImage(parameters);
		UpdateAmount(amount);
    }

    public void UpdateAmount(int amount)
    {
        labelCount.text = string.Empty + amount;
    }
}
