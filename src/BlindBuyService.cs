/*
 * Sends blind-buy purchase, crew purchase and crew sale requests through NetworkHelper and applies
 * the replies to the shared client state in Query.instance. PurchaseBlindBuyByIdent and BuyCrew
 * handle their own replies: they add the received tank or crew to the local lists, charge the
 * current user, and report analytics. Only after that do they invoke the caller's onComplete and
 * then onPurchase. PurchaseBlindBuy only forwards its reply. GetCrewBlindBuyMoneyPrice prices crew
 * so that the cost grows with the number of money crew purchases made today.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlindBuyService : AbstractService
{
  private static BlindBuyService instance;

  public static BlindBuyService Instance
  {
    get
    {
      // Created on first access; the constructor is protected, so this getter is the way to obtain
      // the instance.
      return instance ?? (instance = new BlindBuyService());
    }
  }

  protected BlindBuyService()
  {
  }

  public void PurchaseBlindBuyByIdent(string ident, Action onComplete = null, Action<Tanks.BlindBuy.Result> onPurchase = null, Action<RequestResult> onError = null)
  {
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    // Only the blind-buy ident is sent, under "s". The reply's tank and crew fields decide which
    // of the branches below run.
    dictionary.Add("s", ident);
    NetworkHelper.SendReceiveData<Tanks.BlindBuy.Result>("PurchaseBlindBuyByIdent", JsonHelper.ToJson<Dictionary<string, string>>(dictionary), (receivedData, str) =>
    {
      // Looked up when the reply arrives. The crew branch reads its ident and gold, so it relies
      // on the definition still being present locally.
      Tanks.BlindBuy blindBuyByIdent = Query.instance.GetBlindBuyByIdent(ident);
      Tanks.HangarUnit tank = null;
      if (receivedData != null && receivedData.tank != null)
      {
        tank = Query.instance.UnitConvert(receivedData.tank);
        this.OnTankPurchased(blindBuyByIdent, tank);
      }
      if (receivedData != null && receivedData.crew != null)
      {
        double discountMultiplier = 1.0;
        bool offerCrew = false;
        Tanks.UserAction userActionByIdent = Query.instance.GetUserActionByIdent(blindBuyByIdent.ident);
        if (userActionByIdent != null)
        {
          // The discount is a percentage. For example, discount 20 gives (100 - 20) / 100 = 0.8,
          // so gold 13 becomes ceil(10.4) = 11.
          discountMultiplier = (100.0 - userActionByIdent.discount) / 100.0;
          // A matched action whose counter is 1 is removed from the local list here; other
          // counters are left as they are.
          if (userActionByIdent.counter == 1)
            Query.instance.userActions.Remove(userActionByIdent);
          offerCrew = true;
        }
        // The money price is computed from today's attempts before OnCrewPurchased updates them,
        // so this purchase is priced at the current count.
        this.OnCrewPurchased(receivedData.crew, blindBuyByIdent, (int) Math.Ceiling(blindBuyByIdent.gold * discountMultiplier), Instance.GetCrewBlindBuyMoneyPrice(blindBuyByIdent, Query.instance.CurrentUser.GetBlindByAttemts()), receivedData.tank != null, offerCrew);
      }
      // Runs after OnTankPurchased has appended the converted tank, so both the tank and the crew
      // are in the local lists before they are linked.
      if (receivedData != null && receivedData.tank != null && receivedData.crew != null)
        Query.instance.AssignCrewInTank(tank, receivedData.crew);
      // onComplete fires even when the reply is null; onPurchase fires only with a non-null
      // result.
      if (onComplete != null)
        onComplete();
      if (receivedData == null || onPurchase == null)
        return;
      onPurchase(receivedData);
    }, onError, null);
  }

  private void OnTankPurchased(Tanks.BlindBuy blindBuy, Tanks.HangarUnit tank)
  {
    Tanks.User currentUser = Query.instance.CurrentUser;
    Query.instance.Units = Query.instance.Units ?? new List<Tanks.HangarUnit>();
    Query.instance.Units.Add(tank);
    Tanks.UserAction actionOrderByItem = Query.instance.GetUserActionByItem(Tanks.ItemType.ReinforcementOrder, blindBuy.id);
    // A reinforcement-order action for this blind buy, if present, sets both the money and the
    // gold charged; otherwise the base prices apply.
    currentUser.SpendMoney(actionOrderByItem != null ? actionOrderByItem.GetPrice(blindBuy.money) : blindBuy.money);
    currentUser.gold -= actionOrderByItem != null ? actionOrderByItem.GetPrice(blindBuy.gold) : blindBuy.gold;
    // Analytics type is 0 for money, 1 for gold, or 2 when an order action applied. The reported
    // price is the base gold if any, else the base money.
    float price = blindBuy.gold <= 0 ? blindBuy.money : blindBuy.gold;
    int howPurchased = blindBuy.gold <= 0 ? 0 : 1;
    int typePurchased = actionOrderByItem == null ? howPurchased : 2;
    AnaliticsManager.BuyNewReinforcement(typePurchased, tank.unit.tier, (int) price, blindBuy.ident);
    // Index Count - 1 is the tank just appended above.
    Query.instance.ChangeSlot(Query.instance.Units.Count - 1, false, Query.instance.Units[Query.instance.Units.Count - 1]);
    Query.instance.MoneyChanged();
    if (blindBuy.gold > 0)
      iOSGCManager.GoldenReinforcement();
    iOSGCManager.BuyTank(tank.unit);
  }

  private void OnCrewPurchased(Tanks.UserCrew userCrew, Tanks.BlindBuy crewBlindBuy, int priceGold, int priceMoney, bool purchasedWithTank = false, bool offerCrew = false)
  {
    Tanks.User currentUser = Query.instance.CurrentUser;
    Query.instance.userCrews = Query.instance.userCrews ?? new List<Tanks.UserCrew>();
    Query.instance.userCrews.Add(userCrew);
    currentUser.SpendMoney(priceMoney);
    currentUser.gold -= priceGold;
    // Records this money spend against the user's daily crew attempts, which later calls to
    // GetCrewBlindBuyMoneyPrice read.
    currentUser.UpdateBlindByAttpents(crewBlindBuy, priceMoney);
    Query.instance.MoneyChanged();
    // offerCrew is true only when PurchaseBlindBuyByIdent matched a user action for this blind
    // buy.
    if (offerCrew)
      AnaliticsManager.ResCrewSpecialBuy(crewBlindBuy.ident, priceGold);
    else
      AnaliticsManager.BuyCrew(crewBlindBuy.gold <= 0 ? 0 : 1, purchasedWithTank, currentUser.GetBlindByAttemts().todayAttemptsByMoneyForCrew, crewBlindBuy.gold <= 0 ? priceMoney : priceGold, crewBlindBuy.ident);
    iOSGCManager.BuyNewCrew();
  }

  /// <summary>
  /// Unified purchase of blind-buy tank and this tank's crew.
  /// </summary>
  public void PurchaseBlindBuy(string tankBlindBuyIdent, string crewBlindBuyIdent, Action onComplete = null, Action<Tanks.BlindBuy.Result> onPurchase = null, Action<RequestResult> onError = null)
  {
    // Sends both idents but leaves local state untouched; the caller must apply the returned
    // result itself.
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("s", tankBlindBuyIdent);
    dictionary.Add("p", crewBlindBuyIdent);
    NetworkHelper.SendReceiveData<Tanks.BlindBuy.Result>("PurchaseBlindBuy", JsonHelper.ToJson<Dictionary<string, string>>(dictionary), (receivedData, str) =>
    {
      if (onComplete != null)
        onComplete();
      if (receivedData == null || onPurchase == null)
        return;
      onPurchase(receivedData);
    }, onError, null);
  }

  /// <summary>
  /// Buying crew with no parallel tank-purchase. 
  /// </summary>
  public void BuyCrew(string ident, Action onComplete = null, Action<Tanks.BlindBuy.Result> onPurchase = null, Action<RequestResult> onError = null)
  {
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    // "s" is sent as null because no tank is bought in this call.
    dictionary.Add("s", null);
    dictionary.Add("p", ident);
    NetworkHelper.SendReceiveData<Tanks.BlindBuy.Result>("PurchaseBlindBuy", JsonHelper.ToJson<Dictionary<string, string>>(dictionary), (receivedData, str) =>
    {
      Tanks.BlindBuy blindBuyByIdent = Query.instance.GetBlindBuyByIdent(ident);
      if (receivedData != null && receivedData.crew != null)
      {
        double discountMultiplier = 1.0;
        Tanks.UserAction userActionByIdent = Query.instance.GetUserActionByIdent(blindBuyByIdent.ident);
        if (userActionByIdent != null)
        {
          discountMultiplier = (100.0 - userActionByIdent.discount) / 100.0;
          if (userActionByIdent.counter == 1)
            Query.instance.userActions.Remove(userActionByIdent);
        }
        // offerCrew is left false even when a discount applied, so analytics always goes through
        // BuyCrew here.
        this.OnCrewPurchased(receivedData.crew, blindBuyByIdent, (int) Math.Ceiling(blindBuyByIdent.gold * discountMultiplier), Instance.GetCrewBlindBuyMoneyPrice(blindBuyByIdent, Query.instance.CurrentUser.GetBlindByAttemts()), receivedData.tank != null);
      }
      if (onComplete != null)
        onComplete();
      if (receivedData == null || onPurchase == null)
        return;
      onPurchase(receivedData);
    }, onError, null);
  }

  public void SellCrew(int crewId, Action onComplete = null, Action<RequestResult> onPurchase = null, Action<RequestResult> onError = null)
  {
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("u", string.Empty + crewId);
    // Captured before the request so the callback can report the sale's id and price; the local
    // crew list is not changed here.
    Tanks.UserCrew soldCrew = Query.instance.GetUserCrew(crewId);
    NetworkHelper.SendReceiveData<RequestResult>("SellCrew", JsonHelper.ToJson<Dictionary<string, string>>(dictionary), (receivedData, str) =>
    {
      if (onComplete != null)
        onComplete();
      if (receivedData != null && onPurchase != null)
        onPurchase(receivedData);
      // Reported after the callbacks and regardless of whether receivedData is null.
      AnaliticsManager.Sell(AnaliticsManager._TypeOfGoods.crew, "crew#" + soldCrew.crewId, Query.instance.SellCrewPrice(soldCrew));
    }, onError, null);
  }

  public int GetCrewBlindBuyMoneyPrice(Tanks.BlindBuy crewBlindBuy, Tanks.BlindBuyAttempts blindBuyAttempts)
  {
    // A missing blind buy costs 0, and missing attempt data falls back to the base money price.
    if (crewBlindBuy == null)
      return 0;
    if (blindBuyAttempts == null)
      return crewBlindBuy.money;
    int attempts = blindBuyAttempts.todayAttemptsByMoneyForCrew;
    // The daily count resets to 0 only if the money price is positive, bit 16 of mask is clear,
    // and the stamp falls on an earlier day.
    if (crewBlindBuy.money > 0 && (crewBlindBuy.mask & 16) == 0 && Utility.TimeUtility.IsNewDay(blindBuyAttempts.crewBuyByMoneyStamp))
      attempts = 0;
    // Base money is multiplied by (attempts + 1) raised to the configured exponent. For example,
    // money 100, 2 attempts and exponent 1.5 gives 100 * 3^1.5 = 519.6, truncated to 519.
    int grownPrice = (int) (crewBlindBuy.money * Math.Pow(attempts + 1, Settings.Get<JSONObject>(Def.CrewCostPowerGrowthDaily).n));
    // Keeps the result at least the base money price; with 0 attempts the power is 1, so the base
    // is returned.
    return Math.Max(crewBlindBuy.money, grownPrice);
  }
}
