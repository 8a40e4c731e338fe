/*
 * Asks the player to confirm unlocking a slot and lists its gold and money price. Either button
 * runs its matching optional callback and then closes the popup.
 */
using System;
using Tanks;
using UnityEngine;

public class ShopSlotOffer : UIMenu
{
	private Action actionYes;

	private Action actionNo;

	public UILabel label;

	public static void Show(SlotPrice slotPrice, Action actionYes, Action actionNo = null)
	{
		GameObject menu = Create<UIRoot, ShopSlotOffer>("GUI/popups/shop/SlotPurchaseOffer", null);
		ShopSlotOffer offer = menu.GetComponent<ShopSlotOffer>();
		offer.actionYes = actionYes;
		offer.actionNo = actionNo;
		string text = string.Empty;
		// Each currency appears only when its price is above zero; when both appear, the parts are
		// joined by a comma, as in "<gold>, <money>".
		if (slotPrice.gold > 0f)
		{
			text += string.Format(Localization.Get("GOLD_PARAM"), string.Empty, slotPrice.gold, string.Empty);
		}
		if (slotPrice.money > 0f)
		{
			text += ((text.Length > 0) ? ", " : string.Empty);
			text += string.Format(Localization.Get("MONEY_PARAM"), string.Empty, slotPrice.money, string.Empty);
		}
		offer.label.text = string.Format(Localization.Get("unlockSlot.labelBottom"), text);
		// The label is already filled before Init, so no data callback is passed.
		offer.Init(null);
	}

	public void onCancelClick()
	{
		if (actionNo != null)
		{
			actionNo();
		}
		Close();
	}

	public void onConfirmClick()
	{
		if (actionYes != null)
		{
			actionYes();
		}
		Close();
	}
}
