/*
 * Shows a confirmation popup before buying a market item. Show creates the popup from a resource
 * path, and the callback it passes to Init runs UpdateData, which fills the price buttons, the
 * name and description texts, the owned count and an embedded item renderer. Awake creates that
 * renderer before UpdateData uses it. The buy callback is stored and runs only from OnBuyClick,
 * which then closes the popup.
 */
using System;
using Tanks;
using UnityEngine;

public class ComponentShopPurchaseConfirmationPopup : UIMenu
{
	public UILabel amountLabel;

	public UILabel goldCostLabel;

	public UILabel moneyCostLabel;

	public UILabel nameLabel;

	public UILabel descLabel;

	public UIButton goldButton;

	public UIButton moneyButton;

	public UIWidget itemContainer;

	public GameObject itemPrefab;

	private ItemRenderer itemRenderer;

	private Action onBuy;

	public void Awake()
	{
		// One item renderer is created per popup under itemContainer, and UpdateData reuses it
		// every time.
		itemRenderer = NGUITools.AddChild(itemContainer.gameObject, itemPrefab).GetComponent<ItemRenderer>();
	}

	public static void Show(UserMarket item, Action onBuy)
	{
		GameObject menu = UIMenu.Create<UIRoot, ComponentShopPurchaseConfirmationPopup>("GUI/popups/shop/component shop/ComponentShopPurchaseConfirmationPopup", Vector4.zero);
		ComponentShopPurchaseConfirmationPopup instance = menu.GetComponent<ComponentShopPurchaseConfirmationPopup>();
		instance.Init(delegate
		{
			// UpdateData runs from the callback given to Init, not directly from Show.
			instance.UpdateData(item, onBuy);
		});
	}

	public void UpdateData(UserMarket item, Action onBuy)
	{
		this.onBuy = onBuy;
		goldCostLabel.text = item.gold.ToString();
		moneyCostLabel.text = item.money.ToString();
		goldButton.gameObject.SetActive(item.gold > 0);
		// The money button is shown only when gold is zero. An item with both prices therefore
		// offers gold alone, while one priced gold 0 and money 500 offers money.
		moneyButton.gameObject.SetActive(item.gold == 0);
		itemRenderer.SetData(item.itemId, item.count, null);
		// The preview is display-only: its collider is turned off and it is drawn unselected.
		itemRenderer.collider.enabled = false;
		itemRenderer.SetSelected(false);
		ItemParameters itemParameters;
		ItemService.Instance.GetItemParametersByItemId(item.itemId, out itemParameters);
		nameLabel.text = Localization.Get("item.title." + itemParameters.itemConfig.name);
		descLabel.text = Localization.Get("item.descr." + itemParameters.itemConfig.name);
		int itemId = item.itemId;
		// For shop-type items the owned count is looked up under the id stored in the config's
		// param, not under the listed item id.
		if (itemParameters.type == UserItem.Type.ShopItem)
		{
			itemId = (int)itemParameters.itemConfig.param;
		}
		UserItem userItemByItemId = ItemService.Instance.GetUserItemByItemId(itemId);
		amountLabel.text = ((userItemByItemId != null) ? userItemByItemId.amount.ToString() : "0");
	}

	public void OnBuyClick()
	{
		// With no callback the buy button does nothing and does not close the popup either.
		if (onBuy != null)
		{
			onBuy();
			Close();
		}
	}
}
