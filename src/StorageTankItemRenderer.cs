/*
 * Fills one storage list row for a hangar tank with its name, tier, level, icon, side flag,
 * premium colouring and sell price. The icon comes from DLC data first, then from Resources.
 */
using System;
using UnityEngine;


public class StorageTankItemRenderer : StorageItemRenderer<Tanks.HangarUnit>
{
	public UILabel labelName;
	public UILabel labelTier;
	public UILabel labelLevel;
	public UITexture icon;
	public UISprite flag;
	public UILabel priceLabel;
	public UISprite priceIcon;
	public Color colorDefault;
	public Color colorPremium;
	public Color colorIconFrameDefault;
	public Color colorIconFramePremium;
	public Color colorIconBgDefault;
	public Color colorIconBgPremium;
	public UISprite iconFrame;
	public UISprite iconBg;


	public override void SetData(Tanks.HangarUnit hangarUnit, Action onBtnClickSell, Action<Tanks.HangarUnit> onLongTap)
	{
		base.SetData(hangarUnit, onBtnClickSell, onLongTap);

		labelName.text = hangarUnit.GetName();
		// The unit tier is used directly as an index into the roman numeral table.
		labelTier.text = Tanks.Heap.romanTierSymbols[hangarUnit.unit.tier];

		icon.mainTexture = DLCManager.GetData<Texture>(hangarUnit.unit.GetIcon());
		if (icon.mainTexture == null)
		{
			icon.mainTexture = Resources.Load<Texture>("Textures/Tanks/" + hangarUnit.unit.GetIcon());
		}
		flag.spriteName = Tanks.UnitSideIcon.GetSideFlag(hangarUnit.unit.unit_side);

		// Colouring treats a tank as premium when premium is above 1, while IsPremium below checks
		// gold instead.
		bool isPremium = hangarUnit.unit.premium > 1;
		labelName.color = isPremium ? colorPremium : colorDefault;
		// Shown level is the upgrade set plus one, so set 0 displays "1".
		labelLevel.text = string.Empty + (hangarUnit.GetUpgradesSet() + 1);
		iconFrame.color = isPremium ? colorIconFramePremium : colorIconFrameDefault;
		iconBg.color = isPremium ? colorIconBgPremium : colorIconBgDefault;
		
		priceLabel.text = string.Empty + Query.instance.SellTankPrice(hangarUnit);
		priceIcon.spriteName = "money";
	}


	public override bool IsPremium()
	{
		return data != null && data.unit.gold > 0;
	}


	public void OnDestroy()
	{
		// Drops the row's texture reference when the row is destroyed.
		icon.mainTexture = null;
	}
}
