using System;
using UnityEngine;

/// <summary>
/// The money is short: the action (a localisation key) can be done paying the shortfall in gold.
/// </summary>
public class BuildingActionForGoldPopup : UIMenu
{
	public UILabel labelText;
	public UILabel labelAction;
	public UILabel labelPrice;

	private int price;
	private Action onUse;

	public static void Show(double money, string action, Action onUse)
	{
		BuildingActionForGoldPopup instance = Create<UIRoot, BuildingActionForGoldPopup>("GUI/popups/buildings/BuildingActionForGoldPopup", Vector4.zero).GetComponent<BuildingActionForGoldPopup>();
		instance.price = Query.instance.GoldForMoney(money);
		instance.onUse = onUse;
		instance.labelText.text = string.Format(Localization.Get("buildingActionForGold.text"), money);
		instance.labelAction.text = Localization.Get(action);
		instance.labelPrice.text = instance.price.ToString();
		instance.Init();
	}

	/// <summary>
	/// Without the gold the gold shop opens.
	/// </summary>
	public void OnBtnClickUse()
	{
		if (Query.instance.CurrentUser.gold < price)
		{
			PurchaseMenu.Show(true);
			return;
		}
		ProcessAction(onUse);
		Close();
	}

	public void OnBtnClickClose()
	{
		Close();
	}
}
