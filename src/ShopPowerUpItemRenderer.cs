/*
 * Fills one shop row for a power-up with its name, description, icon, price and owned count,
 * switching colors and containers between a premium look (gold price) and a normal look. The
 * overload that takes a Tanks.PowerUp stores the power-up and the optional discount in fields,
 * then calls the detailed overload. That overload picks either the plain price or the
 * struck-through discounted price, and for a discount it starts a looping tween that trades
 * visibility between the percentage and time labels. While a discount is stored, Update rewrites
 * the remaining time on each frame.
 */
using UnityEngine;
using System;

public class ShopPowerUpItemRenderer : MonoBehaviour
{
	public UILabel labelName;
	public UISprite icon;
	public UILabel labelCount;
	public UILabel labelCountText;        // to fit storage text
	public Color storageDefaultTextColor; // color for labelCount,labelCountText
	public Color storagePremiumTextColor; // color for labelCount,labelCountText
	public GameObject countContainer;
	public GameObject descriptionContainer;
	public UILabel labelDescription;
	public GameObject priceContainer;
	public UISprite iconPrice;
	public UILabel labelPrice;
	public GameObject timeDiscountContainer;
	public UILabel labelDiscountTime;
	public UILabel labelDiscountPercentage;
	public GameObject priceDiscountContainer;
	public UILabel labelPriceOriginal;
	public UILabel labelPriceDiscount;
	public UISprite costIconDiscount;
	public GameObject normal;
	public GameObject premium;
	public Color colorDefault;
	public Color colorPremium;
	//lines
	public UISprite topLine;
	public UISprite topLineFrame;
	public Color colorTopLineDefault;
	public Color colorTopLinePremium;

	private Tanks.UserAction discountData = null;
	private Tanks.PowerUp shopPowerUp = null;
	//ICON
	public Color colorIconFrameDefault;
	public Color colorIconFramePremium;
	public Color colorIconBgDefault;
	public Color colorIconBgPremium;
	public UISprite iconFrame;
	public UISprite iconBg;

	//TIER
	public UILabel tierLabel;
	public Color tier1Color;
	public Color tier2Color;
	public Color tier3Color;

	//PRIVATE
	private bool isPremium;

	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}

	public void SetData(Tanks.PowerUp powerUp, Tanks.UserAction discountData = null)
	{
		shopPowerUp = powerUp;
		this.discountData = discountData;
		// Passes showDescription false and isDefault true, so the count container is shown and the
		// owned count is refreshed.
		SetData(powerUp.name, powerUp.category, (int)powerUp.gold, powerUp.money, false, true, powerUp.clas);
	}

	public void SetData(string powerUpName, string powerUpCategory, int gold, int money, bool showDescription, bool isDefault = false, int clas = 1)
	{
		countContainer.SetActive(!showDescription);
		descriptionContainer.SetActive(showDescription);
		// Premium is decided only by a gold price above zero; the money value plays no part.
		isPremium = gold > 0;

		labelName.text = Localization.Get("powerUpTitle." + powerUpName);
		labelDescription.text = Localization.Get("powerUpItemDescription." + powerUpName);

		labelCount.color = labelCountText.color = !isPremium ? storageDefaultTextColor : storagePremiumTextColor;
		labelName.color = !isPremium ? colorDefault : colorPremium;
		
		topLine.color = !isPremium ? colorTopLineDefault : colorTopLinePremium;

		icon.spriteName = powerUpCategory;
		
		// Reads the discountData field rather than a parameter, so calling this overload directly
		// reuses whatever the last power-up overload stored.
		priceContainer.SetActive(discountData == null);
		priceDiscountContainer.SetActive(discountData != null);
		timeDiscountContainer.SetActive(discountData != null);

		premium.SetActive(isPremium);
		normal.SetActive(!isPremium);

		// The storage lookup uses shopPowerUp, so isDefault may only be true after the power-up
		// overload has stored it.
		if (isDefault)
		{
			UpdatePowerUpCountInStorage();
		}
		
		// The background tint set next is overwritten by the tier switch below for clas 1 to 3;
		// other clas values keep the premium or default tint.
		iconFrame.color = !isPremium ? colorIconFrameDefault : colorIconFramePremium;
		iconBg.color = !isPremium ? colorIconBgDefault : colorIconBgPremium;

		if (discountData != null)
		{
			SetDiscountPrice(gold, money, discountData);
		}
		else
		{
			SetPrice(gold, money);
		}

		tierLabel.text = Tanks.PowerUpClass.getTierIcon(clas);

		switch (clas)
		{
			case 1:
				iconBg.color = tier1Color;
				break;
			case 2:
				iconBg.color = tier2Color;
				break;
			case 3:
				iconBg.color = tier3Color;
				break;
		}


		if (discountData != null)
		{
			// Each callback toggles the two labels' alpha between 0 and 1, so the percentage and
			// the remaining time take turns on screen while the tween loops.
			TweenEventByState tween = TweenEventByState.Begin(timeDiscountContainer, 5, () =>
			{
				labelDiscountTime.gameObject.SetActive(true);
				TweenAlpha.Begin(labelDiscountTime.gameObject, 1f, 0f);
			},
			() =>
			{
				TweenAlpha.Begin(labelDiscountPercentage.gameObject, 1f, 1f);
				TweenAlpha.Begin(labelDiscountTime.gameObject, 1f, 0f);
			},
			() =>
			{
				TweenAlpha.Begin(labelDiscountPercentage.gameObject, 1f, 0f);
				TweenAlpha.Begin(labelDiscountTime.gameObject, 1f, 1f);
			});
			tween.style = UITweener.Style.Loop;
		}
	}

	private void SetPrice(int gold, int money)
	{
		if (gold > 0)
		{
			iconPrice.spriteName = "gold";
			labelPrice.text = string.Empty + gold;
		}
		else
		{
			iconPrice.spriteName = "money";
			labelPrice.text = string.Empty + money;
		}
	}

	private void SetDiscountPrice(int gold, int money, Tanks.UserAction discountData)
	{
		if (gold > 0)
		{
			costIconDiscount.spriteName = "gold";
			labelPriceOriginal.text = string.Format("[s]{0}[/s]", gold);
			// Shows the original price minus the amount returned by GetDiscount: if
			// GetDiscount(100) returns 20, the row shows a struck 100 next to 80.
			labelPriceDiscount.text = string.Format("{0}", gold - discountData.GetDiscount(gold));
			labelDiscountPercentage.text = string.Format(Localization.Get("shopMenu.labelSpecialOffer"), discountData.discount);
		}
		else
		{
			costIconDiscount.spriteName = "money";
			labelPriceOriginal.text = string.Format("[s]{0}[/s]", money);
			labelPriceDiscount.text = string.Format("{0}", money - discountData.GetDiscount(money));
			labelDiscountPercentage.text = string.Format(Localization.Get("shopMenu.labelSpecialOffer"), discountData.discount);
		}
	}

	/// <summary>
	/// Over one day only days and hours are shown: 90061000 ms (1d 1h 1m 1s) gives "1d 1h", while
	/// 3723000 ms gives "1h 02:03".
	/// </summary>
	private string FormatTime(double milliseconds)
	{
		TimeSpan time = TimeSpan.FromMilliseconds(milliseconds);
		if (time.Days > 0)
		{
			return string.Format("{0}d {1}h", time.Days, time.Hours);
		}
		else
		{
			return string.Format("{0}h {1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
		}
	}

	void Update()
	{
		if (discountData == null)
			return;

		// The server end time is converted to local time and the current time is subtracted, and
		// FormatTime reads the difference as milliseconds.
		labelDiscountTime.text = FormatTime(Query.ServerTimeToLocal(discountData.endTime) - Query.GetTimeNow());
	}

	public void UpdateOnPurchase()
	{
		UpdatePowerUpCountInStorage();
	}

	private void UpdatePowerUpCountInStorage()
	{
		Tanks.HangarPowerUp hangarPowerUp = Query.instance.GetUserPowerUp(shopPowerUp.id);
		// A power-up the user does not own has no hangar entry and shows "0".
		labelCount.text = hangarPowerUp != null ? hangarPowerUp.num.ToString() : "0";
	}
}
