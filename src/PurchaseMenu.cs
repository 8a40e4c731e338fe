using System;
using Tanks;
using UnityEngine;

/// <summary>
/// The shop's packs of gold (gold) or of money; closing runs onClose.
/// </summary>
public class PurchaseMenu : UIMenu
{
	public UIGrid offerGrid;
	public GameObject offerPrefab;

	private Action onClose;

	public static void Show(bool gold, Action onClose = null)
	{
		PurchaseMenu instance = Create<UIRoot, PurchaseMenu>("GUI/popups/PurchaseMenu", Vector4.zero, true).GetComponent<PurchaseMenu>();
		instance.onClose = onClose;
		foreach (Offer offer in Query.instance.shopOffers)
		{
			if (offer.gold == gold)
			{
				NGUITools.AddChild(instance.offerGrid.gameObject, instance.offerPrefab).GetComponent<UILabel>().text = Localization.Get(offer.name);
			}
		}
		instance.Init(instance.offerGrid.Reposition);
	}

	public void OnBtnClickClose()
	{
		ProcessAction(onClose);
		Close();
	}
}
