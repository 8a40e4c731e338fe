/*
 * Builds the beginner pack reward list in a grid. SetData copies the shop offers and looks for the
 * beginner offer by name, then clears the grid. It adds a gold record, a construction-queue
 * record, and one record per item listed in BeginnerItems. Each record is a prefab child added by
 * AddItemRecord, and the grid is repositioned at the end.
 */
using Tanks;
using Tanks.Lobby.ClientControls;
using UnityEngine;

public class PurchasedBeginnerPack : MonoBehaviour
{
    public UIGrid bonusGrid;
    public GameObject itemBonusPrefab;

    public void SetData()
    {
        // Copying into a list, or using an empty one when shopOffers is null, lets Find run
        // without a separate null check.
        var offers = null != Query.instance.shopOffers ? new System.Collections.Generic.List<Offer>(Query.instance.shopOffers) : new System.Collections.Generic.List<Offer>();

        var beginnerOffer = offers.Find(offer => offer.name == PaymentManager.BEGINNER);
       
        UIUtility.ClearUIGridOrTable(bonusGrid.transform);
        // Without a beginner offer there is nothing to list, so the grid stays empty.
        if (beginnerOffer == null)
            return;

        // The gold shown is the base goods plus the bonus, e.g. 100 + 20 gives 120.
        int goldSum = beginnerOffer.goodsNum + beginnerOffer.goodsBonus;
        AddItemRecord(UserItem.Type.None, 0, 1, goldSum, "gold_offer_01", Localization.Get("beginnerPack.money"));
        AddItemRecord(UserItem.Type.None, 0, 1, 1, "construction_icon_01", Localization.Get("beginnerPack.queue"));
        // BeginnerItems is read as flat pairs: an item id, then its count. For example, {5, 2, 9,
        // 1} means item 5 twice and item 9 once.
        for (int i = 0; i < Query.instance.BeginnerItems.Length; i += 2)
        {
            int itemId = Query.instance.BeginnerItems[i];
            int itemCount = Query.instance.BeginnerItems[i + 1];
            int itemAmount = 0;
            BonusType? bonusType = null;
            ItemParameters parameters;
            if (ItemService.Instance.GetItemParametersByItemId(itemId, out parameters))
            {
                foreach (var handler in parameters.ListOnUseHandlers())
                    foreach (var bonus in handler.ListBonus())
                    {
                        // Only positive bonuses are summed, and bonusType keeps the type of the
                        // last one seen.
                        if (bonus.num <= 0)
                            continue;
                        itemAmount += bonus.num;
                        bonusType = bonus.type;
                    }

                // The item config's param is added on top of the summed bonuses.
                itemAmount += parameters.itemConfig.param;
            }
            // Construction items get the time icon. Other items use the bonus image, with the
            // default BonusType when no positive bonus was found.
            AddItemRecord(parameters.type, parameters.itemConfig.tier, itemCount, itemAmount, parameters.type == UserItem.Type.Construction ? "time_01" : ItemHelper.GetBonusImage(bonusType.GetValueOrDefault()), "item.descr." + parameters.itemConfig.name);
        }

        // Reposition runs once after all children exist so the grid lays them out together.
        bonusGrid.Reposition();
    }

    void AddItemRecord(UserItem.Type itemType, int itemTier, int itemCount, int amount, string image, string localeKey)
    {
        // Each record is a fresh prefab instance parented to the grid; the final null is passed
        // through to the renderer.
        var item = NGUITools.AddChild(bonusGrid.gameObject, itemBonusPrefab);
        var renderer = item.GetComponent<ItemPackBonusRenderer>();
        renderer.SetData(image, itemType, itemTier, itemCount, amount, null);
    }
}
