/*
 * Fills a shop tile previewing the next reinforcement tier, deriving every number from the current
 * user's tier and taking only the price from the given blind buy.
 */
using UnityEngine;

public class ShopNextReinforcementTierRenderer : MonoBehaviour
{
	public UILabel requireLabel;

	public UILabel tierLabel;

	public UILabel tierLabel2;

	public UILabel nameLabel;

	public UILabel costLabel;

	public UITexture iconTexture;

	public void Init(Tanks.BlindBuy bb)
	{
		// The required value is 2·(tier+1)−1, so a user at tier 2 sees 5 here and in tierLabel2.
		requireLabel.text = string.Format(Localization.Get("shopMenu.reinforcementTierUnlocksAt"), (Query.instance.CurrentUser.Tier + 1) * 2 - 1);
		tierLabel2.text = ((Query.instance.CurrentUser.Tier + 1) * 2 - 1).ToString();
		tierLabel.text = (Query.instance.CurrentUser.Tier + 1).ToString();
		nameLabel.text = string.Format(Localization.Get("shopMenu.nextTierReinforcement"), Query.instance.CurrentUser.Tier + 1);
		iconTexture.mainTexture = DLCManager.GetData<Texture>("reinforcement_slot_01");
		// A null blind buy leaves the cost label's existing text.
		if (bb != null)
		{
			costLabel.text = bb.gold.ToString();
		}
	}

	public void OnDestroy()
	{
		iconTexture.mainTexture = null;
	}
}
