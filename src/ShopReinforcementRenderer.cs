/*
 * Shows one reinforcement offer in the shop. SetReinforcement stores the blind buy and optional
 * buy callback, fills title, tier and textures, then reads how many orders the user holds for that
 * ident. SetPrice has to run after orderCount is set, because held orders replace the price
 * display. OnInfoClick later passes the stored pair to the details screen.
 */
using UnityEngine;

public class ShopReinforcementRenderer : MonoBehaviour
{
	public UILabel titleLabel;

	public UISprite icon;

	public UITexture image;

	public UISprite defaultCostIcon;

	public UILabel defaultCostLabel;

	public UILabel bigTierLabel;

	public UITexture tierBg;

	public UISprite priceBg;

	public Color priceBgNormal;

	public Color priceBgPremium;

	private Tanks.BlindBuy blindBuy;

	private System.Action onBuy;

	private int orderCount;

	public void SetReinforcement(Tanks.BlindBuy blindBuy, System.Action onBuy = null)
	{
		this.blindBuy = blindBuy;
		this.onBuy = onBuy;
		titleLabel.text = string.Format(Localization.Get(blindBuy.ident + "_title"), blindBuy.tier);
		bigTierLabel.text = blindBuy.tier.ToString();
		tierBg.mainTexture = DLCManager.GetData<Texture>("reinforcement_" + blindBuy.GetPrefix() + "_01");
		image.mainTexture = DLCManager.GetData<Texture>("reinforcement_slot_01");
		// Only the "basic" prefix gets the first modification sprite; every other prefix shares
		// the second, each with its own vertical offset.
		if (blindBuy.GetPrefix() == "basic")
		{
			icon.spriteName = "type_modification_00";
			icon.transform.localPosition = new Vector3(-110f, 3f, 0f);
		}
		else
		{
			icon.spriteName = "type_modification_01";
			icon.transform.localPosition = new Vector3(-110f, -2f, 0f);
		}
		orderCount = Query.instance.GetBlindBuyOrdersCount(blindBuy.ident);
		// When the user holds orders, the type icon and big tier number are hidden and the price
		// slot shows the order count.
		icon.gameObject.SetActive(orderCount == 0);
		bigTierLabel.gameObject.SetActive(orderCount == 0);
		SetPrice();
	}

	/// <summary>
	/// Picks one price source in priority order: held orders, then gold when above zero, then
	/// money; only gold uses the premium background. With 0 orders and gold 50 it shows "50" with
	/// the gold sprite.
	/// </summary>
	private void SetPrice()
	{
		if (orderCount > 0)
		{
			defaultCostIcon.spriteName = "order";
			defaultCostLabel.text = string.Empty + orderCount;
			priceBg.color = priceBgNormal;
		}
		else if (blindBuy.gold > 0)
		{
			defaultCostIcon.spriteName = "gold";
			defaultCostLabel.text = string.Empty + blindBuy.gold;
			priceBg.color = priceBgPremium;
		}
		else
		{
			defaultCostIcon.spriteName = "money";
			defaultCostLabel.text = string.Empty + blindBuy.money;
			priceBg.color = priceBgNormal;
		}
	}

	public void OnInfoClick()
	{
		ReinforcementDetailsScreen.Show(blindBuy, onBuy);
	}

	public Tanks.BlindBuy getBlindBuy()
	{
		return blindBuy;
	}

	/// <summary>
	/// Drops the texture references taken from DLCManager when the widget is destroyed.
	/// </summary>
	public void OnDestroy()
	{
		image.mainTexture = null;
		tierBg.mainTexture = null;
	}
}
