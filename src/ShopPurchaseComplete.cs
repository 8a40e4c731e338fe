using System;
using Tanks;
using UnityEngine;

/// <summary>
/// Shows what the player has just got; OK closes it.
/// </summary>
public class ShopPurchaseComplete : UIMenu
{
	public UILabel labelTitle;

	public UISprite icon;

	public UILabel labelCount;

	private Action onClose;

	public static void ShowResource(ItemType type, float num, string title, Action onClose = null)
	{
		GameObject go = Create<UIRoot, ShopPurchaseComplete>("GUI/popups/shop/ShopPurchaseComplete", Vector4.zero);
		ShopPurchaseComplete instance = go.GetComponent<ShopPurchaseComplete>();
		instance.labelTitle.text = title;
		instance.icon.spriteName = type.ToString().ToLower();
		instance.labelCount.text = "+" + num;
		instance.onClose = onClose;
		instance.Init();
	}

	public void OnBtnClickOk()
	{
		ProcessAction(onClose);
		Close();
	}
}
