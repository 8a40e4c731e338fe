/*
 * Confirms the purchase of a tank or reinforcement with an optional crew add-on and shows the
 * total gold and money prices. SetData picks the common and veteran crew offers from the
 * reinforcement list, renders the items being bought and preselects a crew option. Each option
 * button sets crewBlindBuy and the crew price fields, then UpdateTotalPrice recomputes the totals.
 * The yes button passes the chosen crew offer, or null for no crew, to the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tanks;
using UnityEngine;

public class ShopPurchaseConfirmation : UIMenu
{
	public UILabel labelTotalGoldPrice;

	public UILabel labelTotalMoneyPrice;

	public UILabel labelCommonCrewPrice;

	public UILabel labelVeteranCrewPrice;

	public GameObject itemContainer;

	public UITexture iconTieCommonCrew;

	public UITexture iconTieVeteranCrew;

	public UIToggle toggleWithoutCrew;

	public UIToggle toggleCommonCrew;

	public UIGrid gridPriceView;

	public GameObject inGoldPriceView;

	public GameObject inMoneyPriceView;

	public GameObject priceByOrder;

	private Action<BlindBuy> actionYes;

	private Action actionNo;

	private int commonCrewPrice;

	private int veteranCrewPrice;

	private int tankPrice;

	private BlindBuy commonCrewPriceConfig;

	private BlindBuy veteranCrewPriceConfig;

	private BlindBuy tankBlindBuy;

	private BlindBuy crewBlindBuy;

	public static ShopPurchaseConfirmation Show(DefaultUnit defaultUnit, Crew crew, BlindBuy tankBlindBuy, Action<BlindBuy> actionYes, Action actionNo = null)
	{
		GameObject menu = Create<UIRoot, ShopPurchaseConfirmation>("GUI/popups/shop/ShopConfirmPurchase", Vector4.zero);
		ShopPurchaseConfirmation instance = menu.GetComponent<ShopPurchaseConfirmation>();
		instance.tankBlindBuy = tankBlindBuy;
		instance.actionYes = actionYes;
		instance.actionNo = actionNo;
		instance.Init(delegate
		{
			instance.SetData(defaultUnit, crew, tankBlindBuy);
		});
		return instance;
	}

	public void SetData(DefaultUnit defaultUnit, Crew crew, BlindBuy tankBlindBuy)
	{
		iconTieCommonCrew.mainTexture = DLCManager.GetData<Texture>("crew_common_01");
		iconTieVeteranCrew.mainTexture = DLCManager.GetData<Texture>("crew_veteran_01");
		BlindBuyAttempts blindBuyAttempts = Query.instance.CurrentUser.GetBlindByAttemts();
		// Crew offers are picked by mask: 24 while fewer than 4 crew purchases with money have
		// been made, and 8 after that.
		int mask = ((blindBuyAttempts.totalAttemptsByMoneyForCrew < 4) ? 24 : 8);
		List<BlindBuy> reinforcements = Query.instance.Reinforcements ?? new List<BlindBuy>();
		List<BlindBuy> crews = reinforcements.FindAll((BlindBuy bb) => bb.mask == mask);
		// The first two matching entries become the common and veteran offers, so the list needs
		// at least two entries with that mask or the indexing throws.
		commonCrewPriceConfig = crews[0];
		veteranCrewPriceConfig = crews[1];
		// The common crew is priced in money by the service, based on the attempt counts; the
		// veteran crew is priced in gold straight from its config.
		int crewBlindBuyMoneyPrice = BlindBuyService.Instance.GetCrewBlindBuyMoneyPrice(commonCrewPriceConfig, blindBuyAttempts);
		int gold = veteranCrewPriceConfig.gold;
		labelCommonCrewPrice.text = string.Empty + crewBlindBuyMoneyPrice;
		labelVeteranCrewPrice.text = string.Empty + gold;
		UpdateTotalPrice();
		if (defaultUnit != null)
		{
			// Each item renderer is loaded from Resources and added to itemContainer only when its
			// argument is non-null.
			GameObject tankPrefab = Resources.Load("Elements/Shop/ShopTankRenderer") as GameObject;
			GameObject tankItem = NGUITools.AddChild(itemContainer, tankPrefab);
			tankItem.GetComponent<ShopTankRenderer>().SetTank(defaultUnit, bought: false, Query.instance.GetUserActionByItem(ItemType.Tank, defaultUnit.id), allowTransparent: true);
		}
		if (crew != null)
		{
			GameObject crewPrefab = Resources.Load("Elements/Shop/ShopCrewRenderer") as GameObject;
			NGUITools.AddChild(itemContainer, crewPrefab).GetComponent<ShopCrewRenderer>().SetData(0, true);
		}
		if (tankBlindBuy != null)
		{
			GameObject reinforcementPrefab = Resources.Load("Elements/Shop/ShopReinforcementRenderer") as GameObject;
			NGUITools.AddChild(itemContainer, reinforcementPrefab).GetComponent<ShopReinforcementRenderer>().SetReinforcement(tankBlindBuy, null);
		}
		// Defaults to no crew when the player already owns a crew without a tank, and to the
		// common crew otherwise; the handler sets the prices before the toggle is marked.
		if (HasAnyFreeCrew())
		{
			OnBtnClickSelectWithoutCrew();
			toggleWithoutCrew.value = true;
		}
		else
		{
			OnBtnClickSelectCommonCrew();
			toggleCommonCrew.value = true;
		}
	}

	public void OnBtnClickYes()
	{
		Debug.Log("OnBtnClickYes");
		if (actionYes != null)
		{
			// Receives null when the player chose no crew.
			actionYes(crewBlindBuy);
		}
		Close();
	}

	public void OnBtnClickNo()
	{
		Debug.Log("OnBtnClickNo!");
		if (actionNo != null)
		{
			actionNo();
		}
		Close();
	}

	public void OnBtnClickSelectWithoutCrew()
	{
		Debug.Log("OnBtnClickSelectWithoutCrew!");
		crewBlindBuy = null;
		// Both crew prices drop to zero, so only the tank cost remains in the totals.
		commonCrewPrice = veteranCrewPrice = 0;
		UpdateTotalPrice();
	}

	public void OnBtnClickSelectCommonCrew()
	{
		Debug.Log("OnBtnClickSelectCommonCrew!");
		crewBlindBuy = commonCrewPriceConfig;
		commonCrewPrice = BlindBuyService.Instance.GetCrewBlindBuyMoneyPrice(crewBlindBuy, Query.instance.CurrentUser.GetBlindByAttemts());
		veteranCrewPrice = 0;
		UpdateTotalPrice();
	}

	public void OnBtnClickSelectVeteranCrew()
	{
		Debug.Log("OnBtnClickSelectVeteranCrew!");
		crewBlindBuy = veteranCrewPriceConfig;
		commonCrewPrice = 0;
		veteranCrewPrice = veteranCrewPriceConfig.gold;
		UpdateTotalPrice();
	}

	private bool HasAnyFreeCrew()
	{
		List<UserCrew> userCrews = Query.instance.userCrews;
		if (userCrews == null || userCrews.Count == 0)
		{
			return false;
		}
		// A crew counts as free when GetCrewTank returns null for it.
		return userCrews.Any((UserCrew crew) => Query.instance.GetCrewTank(crew) == null);
	}

	/// <summary>
	/// Adds the selected crew price to the tank price, but leaves the tank part out when the tank
	/// already has an order. For example, a veteran crew at 50 gold and a tank at 100 gold with no
	/// order give 150 gold.
	/// </summary>
	private void UpdateTotalPrice()
	{
		bool hasOrderForTank = Query.instance.GetBlindBuyOrdersCount(tankBlindBuy.ident) > 0;
		int totalGold = veteranCrewPrice;
		int totalMoney = commonCrewPrice;
		totalGold += !hasOrderForTank ? tankBlindBuy.gold : 0;
		totalMoney += !hasOrderForTank ? tankBlindBuy.money : 0;
		labelTotalGoldPrice.text = string.Empty + totalGold;
		labelTotalMoneyPrice.text = string.Empty + totalMoney;
		ShowTotalPrice(totalGold, totalMoney, hasOrderForTank);
	}

	private void ShowTotalPrice(int goldPrice, int moneyPrice, bool hasOrderForTank)
	{
		// Hides any currency view whose total is zero, and shows the order note when the tank
		// already has an order.
		inGoldPriceView.SetActive(goldPrice > 0);
		inMoneyPriceView.SetActive(moneyPrice > 0);
		priceByOrder.SetActive(hasOrderForTank);
		gridPriceView.Reposition();
	}
}
