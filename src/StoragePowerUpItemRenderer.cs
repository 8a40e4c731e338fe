/*
 * Renders one owned power-up stack in storage. After the base class stores the data and callbacks,
 * SetData fills the name, category icon, tier text, sell price and count, colouring the name by
 * gold cost and the icon frame by class. StorageMenu also calls UpdateAmountInStorage after a sale
 * to refresh only the count.
 */
using System;
using Tanks;
using UnityEngine;

public class StoragePowerUpItemRenderer : StorageItemRenderer<HangarPowerUp>
{
	public UILabel labelName;

	public UISprite icon;

	public UILabel labelCount;

	public UISprite iconPrice;

	public UILabel labelPrice;

	public UILabel labelTier;

	public Color colorDefault;

	public Color colorPremium;

	public Color colorIconFrameDefault;

	public Color colorIconBgDefault;

	public Color colorIconFramePremium;

	public Color colorIconBgPremium;

	public Color colorIconFrameSilver;

	public Color colorIconBgSilver;

	public UISprite iconFrame;

	public UISprite iconBg;

	public override void SetData(HangarPowerUp hangarPowerUp, Action onBtnClickSell, Action<HangarPowerUp> onLongTap)
	{
		base.SetData(hangarPowerUp, onBtnClickSell, onLongTap);
		string name = hangarPowerUp.power.name;
		// A power-up with a gold price gets the premium name colour. The frame colour, by
		// contrast, follows the class.
		bool isPremium = hangarPowerUp.power.gold > 0f;
		labelName.text = Localization.Get("powerUpTitle." + name);
		labelName.color = ((!isPremium) ? colorDefault : colorPremium);
		icon.spriteName = hangarPowerUp.power.category;
		int clas = hangarPowerUp.power.clas;
		labelTier.text = PowerUpClass.getTierIcon(clas);
		// Class 1 uses the default colours, class 2 silver, and any other class value the premium
		// colours.
		switch (clas)
		{
		case 1:
			iconFrame.color = colorIconFrameDefault;
			iconBg.color = colorIconBgDefault;
			break;
		case 2:
			iconFrame.color = colorIconFrameSilver;
			iconBg.color = colorIconBgSilver;
			break;
		default:
			iconFrame.color = colorIconFramePremium;
			iconBg.color = colorIconBgPremium;
			break;
		}
		UpdateAmountInStorage(hangarPowerUp);
		labelPrice.text = string.Empty + Query.instance.SellPowerPrice(hangarPowerUp.power);
		iconPrice.spriteName = "money";
	}

	/// <summary>
	/// Reads the current count from Query by power id rather than from the passed stack, and shows
	/// 0 once none remains.
	/// </summary>
	public void UpdateAmountInStorage(HangarPowerUp hangarPowerUp)
	{
		HangarPowerUp userPowerUp = Query.instance.GetUserPowerUp(hangarPowerUp.power.id);
		labelCount.text = ((userPowerUp != null) ? userPowerUp.num.ToString() : "0");
	}

	public override bool IsPremium()
	{
		// Gold-priced power-ups count as premium, which makes FillView show the gold-specific sell
		// warning.
		return data != null && data.power.gold > 0f;
	}
}
