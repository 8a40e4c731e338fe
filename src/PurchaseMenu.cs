/*
 * Builds the shop popup for gold packs or money packs. It initializes PaymentManager, then adds
 * one grid item for each shop offer whose gold flag matches. Each item is labeled with the pack's
 * amount, bonus and store price, and its click calls Buy, which reports success or the error in a
 * popup.
 */
using System;
using System.Collections.Generic;
using Tanks;
using UnityEngine;

/// <summary>
/// The packs the shop sells for real money, of gold or of money; a pack is bought through the
/// store (PaymentManager.BuyItem).
/// </summary>
public class PurchaseMenu : UIMenu
{
	public UILabel labelTitle;
	public UIGrid grid;
	public GameObject itemPrefab;

	private Action onClose;

	public static PurchaseMenu Show(bool gold, Action onClose = null)
	{
		PurchaseMenu menu = Create<UIRoot, PurchaseMenu>("GUI/popups/shop/PurchaseMenu", Vector4.zero, true).GetComponent<PurchaseMenu>();
		menu.onClose = onClose;
		PaymentManager.Init();
		menu.labelTitle.text = Localization.Get(gold ? "purchaseMenu.titleGold" : "purchaseMenu.titleMoney");
		foreach (Offer offer in Query.instance.shopOffers.FindAll(o => o.gold == gold))
		{
			// Copied into a local so that each click delegate captures its own offer rather than a
			// shared loop variable.
			Offer pack = offer;
			GameObject item = NGUITools.AddChild(menu.grid.gameObject, menu.itemPrefab);
			item.name = pack.name;
			// GetUSDCents returns cents, so 499 is shown as 4.99.
			item.GetComponent<UILabel>().text = string.Format(Localization.Get(gold ? "purchaseMenu.gold_PARAM" : "purchaseMenu.money_PARAM"), pack.goodsNum, pack.goodsBonus, PaymentManager.GetUSDCents(pack.name) / 100f);
			// Replaces any click handlers the prefab carried with just this purchase.
			item.GetComponent<UIButton>().onClick = new List<EventDelegate> { new EventDelegate(() => menu.Buy(pack)) };
		}
		menu.grid.Reposition();
		menu.Init();
		return menu;
	}

	private void Buy(Offer offer)
	{
		PaymentManager.BuyItem(offer.name, null, delegate
		{
			FastPopup.Show(Localization.Get("BUY_OK"));
		}, delegate(RequestResult error)
		{
			WarningMenu.Show(Localization.Get(error.ErrorKey), string.Empty, "Ok");
		});
	}

	public void OnBtnClickClose()
	{
		ProcessAction(onClose);
		Close();
	}
}
