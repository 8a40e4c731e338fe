/*
 * One popup for every kind of reward. Create opens it with all three sections hidden, and each
 * public Show method then enables and fills only the sections it needs. Tank and crew can appear
 * together, while power-ups and resources share the item section, given an icon name and an
 * amount. Only ShowResource can pass an onClose, so the OK callback exists only for resources
 * shown with one.
 */
using System;
using Tanks;
using UnityEngine;

/// <summary>
/// Shows what a purchase, promotion or reward gave: a tank, a crew, both, or an amount of a
/// power-up or resource.
/// </summary>
public class ShopPurchaseComplete : UIMenu
{
	public UILabel labelTitle;
	public PurchasedReinforcementTankRenderer tank;
	public GameObject crew;
	public UILabel labelCrewName;
	public UILabel labelCrewTier;
	public UILabel labelCrewLevel;
	public UISprite crewFlag;
	public GameObject item;
	public UISprite itemIcon;
	public UILabel labelItemAmount;

	private Action onClose;

	private static ShopPurchaseComplete Create(string title, Action onClose)
	{
		ShopPurchaseComplete menu = Create<UIRoot, ShopPurchaseComplete>("GUI/popups/shop/ShopPurchaseComplete", Vector4.zero, true).GetComponent<ShopPurchaseComplete>();
		menu.labelTitle.text = title;
		menu.onClose = onClose;
		menu.tank.gameObject.SetActive(false);
		menu.crew.SetActive(false);
		menu.item.SetActive(false);
		// Init runs before any section is filled; the Show methods set their fields afterwards on
		// the returned menu.
		menu.Init();
		return menu;
	}

	public static void ShowTank(HangarUnit tank, string title)
	{
		ShowTankAndCrew(tank, null, title);
	}

	public static void ShowCrew(UserCrew crew, string title)
	{
		ShowTankAndCrew(null, crew, title);
	}

	/// <summary>
	/// Either argument may be null; with both null only the title shows.
	/// </summary>
	public static void ShowTankAndCrew(HangarUnit tank, UserCrew crew, string title)
	{
		ShopPurchaseComplete menu = Create(title, null);
		if (tank != null)
		{
			menu.tank.gameObject.SetActive(true);
			menu.tank.SetTank(tank.unit);
		}
		if (crew != null)
		{
			menu.crew.SetActive(true);
			menu.labelCrewName.text = Localization.Get(crew.name);
			menu.labelCrewTier.text = Heap.romanTierSymbols[crew.tier];
			menu.labelCrewLevel.text = string.Format(Localization.Get("PLAYER_LVL_PARAM"), crew.level);
			menu.crewFlag.spriteName = UnitSideIcon.GetSideFlag(crew.side);
		}
	}

	/// <summary>
	/// category is the power-up's icon.
	/// </summary>
	public static void ShowPowerUp(string category, int amount, string title)
	{
		ShowItem(category, amount, title, null);
	}

	/// <summary>
	/// Coins are gold, crystals money.
	/// </summary>
	public static void ShowResource(ItemType type, float amount, string title, Action onClose = null)
	{
		// The amount is truncated to int, so 12.9 shows as x12.
		ShowItem(type == ItemType.Coins ? "gold" : "money", (int)amount, title, onClose);
	}

	private static void ShowItem(string icon, int amount, string title, Action onClose)
	{
		ShopPurchaseComplete menu = Create(title, onClose);
		menu.item.SetActive(true);
		menu.itemIcon.spriteName = icon;
		menu.labelItemAmount.text = "x" + amount;
	}

	public void OnBtnClickOk()
	{
		ProcessAction(onClose);
		Close();
	}
}
