/*
 * Fills the reinforcement panel for one blind buy with its title, description, chance list, price
 * and buy button. Holding orders for the blind buy's ident turns the button into "use" at a price
 * of one order, and either orders or a gold price give the premium colors. The blind buy and the
 * buy callback are kept so the info button can open the details screen with them.
 */
using UnityEngine;
using System;

public class ShopReinforcementContainerRenderer : MonoBehaviour
{
	public GameObject itemPrefab;
	public UISprite icon;
	public UILabel title;
	public UIGrid grid;
	public UILabel labelPrice;
	public UILabel actionLabel;
	public UILabel descLabel;
	public UIWidget animationContainer;
	public UIScrollView gridScroll;
	public UIScrollView labelScroll;
	public UIButton buttonBuy;
	public UISprite buttonBuyFrame;
	public UISprite buttonBuyIcon;

	//TANK COLOR
	public Color defaultTankColor;
	public Color defaultHoverTankColor;
	public Color defaultPressTankColor;
	public Color premiumTankColor;
	public Color premiumHoverTankColor;
	public Color premiumPressTankColor;

	private Action onBuy;
	private Tanks.BlindBuy blindBuy;

	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}

	public void SetData(Tanks.BlindBuy bb, Action onBuy = null)
	{
		// Null input leaves the panel and the stored data as they were.
		if (bb == null)
			return;

		blindBuy = bb;
		this.onBuy = onBuy;
		int count = Query.instance.GetBlindBuyOrdersCount(bb.ident);
		bool useOrder = count > 0;
		// Holding orders gives the premium look even when the blind buy has only a money price.
		bool isPremium = bb.gold > 0 || useOrder;
		title.text = Localization.Get(bb.ident + "_title");
		actionLabel.text = Localization.Get(!useOrder ? "BUY" : "USE");
		// Orders show the order icon; otherwise gold for premium and money for the rest.
		buttonBuyIcon.spriteName = !useOrder ? (!isPremium) ? "money" : "gold" : "order";
		animationContainer.gameObject.SetActive(isPremium);
		if (bb.GetPrefix() == "basic")
			icon.spriteName = "type_modification_00";
		else
			icon.spriteName = "type_modification_01";

		count = Query.instance.GetBlindBuyOrdersCount(bb.ident);
		// The type icon is hidden whenever any order is held.
		icon.gameObject.SetActive(count == 0);

		// Old rows are removed first so that repeated calls do not stack chance lists.
		UIUtility.ClearUIGridOrTable(grid.transform);

		foreach (Tanks.BlindBuyItem item in bb.items)
		{
			var row = NGUITools.AddChild(grid.gameObject, itemPrefab);
			ReinforcementChanceListItem listItem = row.GetComponent<ReinforcementChanceListItem>();
			// Bit 4 of the mask is passed to each row as its flag.
			listItem.SetData(item, bb.weight, null, (bb.mask & 4) > 0);
		}

		grid.Reposition();
		gridScroll.ResetPosition();

		if (useOrder)
		{
			labelPrice.text = "1";
		}
		else
		{
			// Without orders, premium means gold is above zero, so the gold price is shown.
			labelPrice.text = string.Empty + (!isPremium ? bb.money : bb.gold);
		}

		descLabel.text = Localization.Get(bb.ident + "_desc");
		labelScroll.ResetPosition();

		UIButton button = buttonBuy.GetComponent<UIButton>();
		UIWidget widget = buttonBuy.GetComponent<UIWidget>();
		Color color;
		// The frame, the widget tint and the button's default, hover and pressed colors are all
		// set together, so the button returns to the matching color after hover or press.
		if (isPremium)
		{
			buttonBuyFrame.color = color = premiumTankColor;
			button.defaultColor = color;
			widget.color = color;
			button.hover = premiumHoverTankColor;
			button.pressed = premiumPressTankColor;
		}
		else
		{
			buttonBuyFrame.color = color = defaultTankColor;
			button.defaultColor = color;
			widget.color = color;
			button.hover = defaultHoverTankColor;
			button.pressed = defaultPressTankColor;
		}
	}

	public void OnInfoClick()
	{
		// blindBuy stays null until SetData has received non-null data.
		ReinforcementDetailsScreen.Show(blindBuy, onBuy);
	}

}
