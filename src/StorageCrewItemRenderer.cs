/*
 * Renders one crew member in the storage list. After the base class stores the data and callbacks,
 * SetData fills the name, tier, portrait, side flag and level, and shows either the sell control
 * or the assigned marker depending on whether a hangar tank holds this crew. IsPremium looks up
 * the crew definition and reports gold-priced crews.
 */
using System;
using Tanks;
using UnityEngine;

public class StorageCrewItemRenderer : StorageItemRenderer<UserCrew>
{
	public UILabel labelName;

	public UILabel labelLevel;

	public UILabel labelTier;

	public UISprite icon;

	public UISprite flag;

	public UILabel priceLabel;

	public UISprite priceIcon;

	public GameObject sellContainer;

	public GameObject assignedContainer;

	public Color colorDefault;

	public Color colorPremium;

	public Color colorIconFrameDefault;

	public Color colorIconFramePremium;

	public Color colorIconBgDefault;

	public Color colorIconBgPremium;

	public UISprite iconFrame;

	public UISprite iconBg;

	public override void SetData(UserCrew userCrew, Action onBtnClickSell, Action<UserCrew> onLongTap)
	{
		base.SetData(userCrew, onBtnClickSell, onLongTap);
		labelName.text = Localization.Get(userCrew.name);
		labelTier.text = Heap.romanTierSymbols[userCrew.tier];
		icon.spriteName = userCrew.name;
		flag.spriteName = UnitSideIcon.GetSideFlag(userCrew.side);
		// Here premium styling means a tier above 2, which is a different test from IsPremium's
		// gold check used for the sell warning.
		bool isPremium = userCrew.tier > 2;
		labelName.color = ((!isPremium) ? colorDefault : colorPremium);
		HangarUnit crewTank = Query.instance.GetCrewTank(userCrew);
		// A crew assigned to a hangar tank shows the assigned marker instead of the sell control.
		sellContainer.SetActive(crewTank == null);
		assignedContainer.SetActive(crewTank != null);
		labelLevel.text = userCrew.level.ToString();
		iconFrame.color = ((!isPremium) ? colorIconFrameDefault : colorIconFramePremium);
		iconBg.color = ((!isPremium) ? colorIconBgDefault : colorIconBgPremium);
		priceLabel.text = string.Empty + Query.instance.SellCrewPrice(userCrew);
		priceIcon.spriteName = "money";
	}

	public override bool IsPremium()
	{
		// A crew with no matching definition counts as not premium.
		Crew crew = Query.instance.GetCrew(data);
		return crew != null && crew.gold > 0;
	}
}
