/*
 * Renders one owned ammo type in the storage list. After the base class stores the data and
 * callbacks, SetData fills the name, icon, owned count and sell price, and tints the label, frame
 * and background by whether the shell costs gold. IsPremium uses the same gold test, and
 * StorageMenu uses it to pick the gold-specific sell warning.
 */
using System;
using Tanks;
using UnityEngine;

public class StorageAmmoItemRenderer : StorageItemRenderer<ShellShop>
{
	public UILabel labelName;

	public UISprite icon;

	public UILabel labelCount;

	public UISprite iconPrice;

	public UILabel labelPrice;

	public Color colorDefault;

	public Color colorPremium;

	public Color colorIconFrameDefault;

	public Color colorIconFramePremium;

	public Color colorIconBgDefault;

	public Color colorIconBgPremium;

	public UISprite iconFrame;

	public UISprite iconBg;

	public override void SetData(ShellShop shellShop, Action onBtnClickSell, Action<ShellShop> onLongTap)
	{
		base.SetData(shellShop, onBtnClickSell, onLongTap);
		bool isPremium = shellShop.gold > 0f;
		labelName.text = Localization.Get(shellShop.name);
		labelName.color = ((!isPremium) ? colorDefault : colorPremium);
		icon.spriteName = shellShop.icon;
		UserShell userShell = Query.instance.GetUserShell(shellShop.id);
		// A shell with no user record shows 0 owned.
		labelCount.text = ((userShell != null) ? userShell.num.ToString() : "0");
		iconFrame.color = ((!isPremium) ? colorIconFrameDefault : colorIconFramePremium);
		iconBg.color = ((!isPremium) ? colorIconBgDefault : colorIconBgPremium);
		// The price shown is the sell price from Query, always paid in money, which is why the
		// money icon is set.
		labelPrice.text = string.Empty + Query.instance.SellShellPrice(shellShop);
		iconPrice.spriteName = "money";
	}

	public override bool IsPremium()
	{
		return data != null && data.gold > 0f;
	}
}
