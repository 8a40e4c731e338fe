/*
 * Runs in-app purchases and the server calls that follow them. BuyItem refuses to start while
 * IsProcessing is set, stores the caller's success and failure callbacks in static fields, and
 * hands the product identifier to AndroidPaymentManager. The StoreKit transaction handler looks up
 * the offer for a purchased product and passes it to BuyOffer. BuyOffer sends the receipt to the
 * server's "Purchase" call and, on an "OK" answer, credits gold and raises the money and
 * building-queue change events. Init runs its push and Android payment setup at most once, and
 * GetUSDCents maps product identifiers to fixed US cent prices.
 */
using System;
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class PaymentManager
{
    /// <summary>
    /// Set together with the private IsInitialized once Init has run; Init itself checks only the
    /// private flag.
    /// </summary>
    public static bool IsInited;

    /// <summary>
    /// Each base gold pack has a matching _DISCOUNT identifier, and GetUSDCents gives both the same
    /// price.
    /// </summary>
    public static string GOLD_PACK_01 = "com.valnebex.iron5.gold_offer_01";
    public static string GOLD_PACK_02 = "com.valnebex.iron5.gold_offer_02";
    public static string GOLD_PACK_03 = "com.valnebex.iron5.gold_offer_03";
    public static string GOLD_PACK_04 = "com.valnebex.iron5.gold_offer_04";
    public static string GOLD_PACK_05 = "com.valnebex.iron5.gold_offer_05";
    public static string GOLD_PACK_06 = "com.valnebex.iron5.gold_offer_06";

    public static string BEGINNER = "com.valnebex.iron5.beginnerpack";
    public static string TIER2TANK = "com.valnebex.iron5.tank2tier";
    public static string VETERAN = "com.valnebex.iron5.veteranpack";
    public static string ELITE = "com.valnebex.iron5.elitepack";

    public static string GOLD_PACK_01_DISCOUNT = "com.valnebex.iron5.gold_offer_01_discount";
    public static string GOLD_PACK_02_DISCOUNT = "com.valnebex.iron5.gold_offer_02_discount";
    public static string GOLD_PACK_03_DISCOUNT = "com.valnebex.iron5.gold_offer_03_discount";
    public static string GOLD_PACK_04_DISCOUNT = "com.valnebex.iron5.gold_offer_04_discount";
    public static string GOLD_PACK_05_DISCOUNT = "com.valnebex.iron5.gold_offer_05_discount";
    public static string GOLD_PACK_06_DISCOUNT = "com.valnebex.iron5.gold_offer_06_discount";

    
    /// <summary>
    /// Makes BuyItem ignore a second call while it is true. The store's answer clears it
    /// (AndroidPaymentManager), BuyItem does when the store is not connected, and so does a
    /// successful StoreKit init.
    /// </summary>
    public static bool IsProcessing { get; set; }

    private static bool IsInitialized;

    /// <summary>
    /// Guarded by IsInitialized, so later calls neither register for pushes again nor repeat
    /// AndroidPaymentManager.init.
    /// </summary>
    public static void Init()
    {
        if (IsInitialized)
        {
            return;
        }
        Debug.Log("Push Init");
        Tanks.Push.RegDeviceForPushNotifications();
        AndroidPaymentManager.init();

        IsInitialized = true;
        IsInited = true;
    }

    /// <summary>
    /// Returns without running any callback when the id is null or empty or a purchase is already
    /// in progress. onStartBuy runs before the connection check, so it also fires when the store
    /// turns out to be disconnected.
    /// </summary>
    public static void BuyItem(string productId, Action onStartBuy = null, Action<PurchaseResult> onBuyCallback = null, Action<RequestResult> onBuyFailCallback = null)
    {
        if (IsProcessing || string.IsNullOrEmpty(productId))
        {
            return;
        }

        IsProcessing = true;
        // The static copies are what OnTransactionComplete reads; the Android path gets its own
        // copies just below.
        PaymentManager.onBuyCallback = onBuyCallback;
        PaymentManager.onBuyFailCallback = onBuyFailCallback;
        if (onStartBuy != null)
        {
            onStartBuy();
        }

        if (AndroidInAppPurchaseManager.instance.IsConnectd)
        {
            AndroidPaymentManager.onSuccess = onBuyCallback;
            AndroidPaymentManager.onError = onBuyFailCallback;

            AndroidPaymentManager.purchase(productId);
        }
        else
        {
            AndroidMessage.Create("Payment", Localization.Get("GOOGLE_CONNECTION_PROBLEM"));
            // Cleared here so the player can retry at once; onBuyFailCallback is not invoked on
            // this path.
            IsProcessing = false;
        }
    }


    #region Sent to Server


    /// <summary>
    /// Overwritten by every accepted BuyItem call, including with null when the caller passes no
    /// callback.
    /// </summary>
    public static Action<PurchaseResult> onBuyCallback;
    public static Action<RequestResult> onBuyFailCallback;

    /// <summary>
    /// Built from the JSON in the server's Data field; ids starts as an empty list rather than
    /// null.
    /// </summary>
    public class PurchaseResult
    {
        public UserUnit tank;
        public List<UserCrew> crew;
        public List<int> ids = new List<int>();
    }

    #endregion

    #region Private methods


    private static void UnlockProducts(string productIdentifier)
    {
    }

    /// <summary>
    /// Only a Purchased state leads to a server call. Restored goes to UnlockProducts, while
    /// Deferred and Failed only log. IsProcessing is not changed in this handler.
    /// </summary>
    private static void OnTransactionComplete(IOSStoreKitResult response)
    {
        Debug.Log("OnTransactionComplete: " + response.ProductIdentifier);
        Debug.Log("OnTransactionComplete: state: " + response.State);
        switch (response.State)
        {
            case InAppPurchaseState.Purchased:
                // If no offer matches the identifier, BuyOffer reports ERROFFER to
                // onBuyFailCallback. The transaction identifier is passed as BuyOffer's signature
                // argument.
                BuyOffer(Query.instance.GetOfferByName(response.ProductIdentifier), response.Receipt, response.TransactionIdentifier, onBuyCallback, onBuyFailCallback);
                break;
            case InAppPurchaseState.Restored:
                UnlockProducts(response.ProductIdentifier);
                break;
            case InAppPurchaseState.Deferred:
                break;
            case InAppPurchaseState.Failed:
                Debug.Log("Transaction failed with error, code: " + response.Error.Code);
                Debug.Log("Transaction failed with error, description: " + response.Error.Description);
                break;
        }

        // A failure is logged twice: always inside the switch, and again as one combined message
        // in dev builds.
        if (response.State == InAppPurchaseState.Failed)
        {
            if (Heap.isDev)
                Debug.Log("Transaction Failed:" + "Error code: " + response.Error.Code + "\n" + "Error description:" + response.Error.Description);
        }
    }


    private static void OnRestoreComplete(IOSStoreKitRestoreResult res)
    {
        if (res.IsSucceeded)
        {
            if (Heap.isDev)
                Debug.Log("SuccessRestore Compleated");
        }
        else
        {
           
            if (Heap.isDev)
                Debug.Log("Error: " + res.Error.Code + res.Error.Description);
        }
    }


    private static void HandleOnVerificationComplete(IOSStoreKitVerificationResponse response)
    {
        if (Heap.isDev)
            Debug.Log("Verification Transaction verification status: " + (response.status));
        Debug.Log("ORIGINAL JSON: " + response.originalJSON);
    }



    /// <summary>
    /// Only a successful init clears IsProcessing; a failed one leaves it as it was.
    /// </summary>
    private static void OnStoreKitInitComplete(ISN_Result result)
    {
        if (result.IsSucceeded)
        {
            Debug.Log("StoreKit Init Succeeded Available products count: " + IOSInAppPurchaseManager.instance.products.Count);
            IsProcessing = false;
        }
        else
        {
            if (Heap.isDev)
                Debug.Log("StoreKit Init Failed:" + "Error code: " + result.Error.Code + "\n" + "Error description:" + result.Error.Description);
        }
    }


    #endregion


    /// <summary>
    /// Any identifier not listed falls back to 99, which includes VETERAN and ELITE. For example,
    /// GOLD_PACK_04_DISCOUNT matches only the fourth check and returns 2799. The checks are
    /// independent ifs, so if two identifiers held the same string, the later check would win.
    /// </summary>
    public static int GetUSDCents(string productID)
    {
        int cents = 99;

        if (productID == GOLD_PACK_01 || productID == GOLD_PACK_01_DISCOUNT || productID == TIER2TANK)
            cents = 99;

        if (productID == GOLD_PACK_02 || productID == GOLD_PACK_02_DISCOUNT)
            cents = 399;

        if (productID == BEGINNER) 
            cents = 499;

        if (productID == GOLD_PACK_03 || productID == GOLD_PACK_03_DISCOUNT)
            cents = 1099;

        if (productID == GOLD_PACK_04 || productID == GOLD_PACK_04_DISCOUNT)
            cents = 2799;

        if (productID == GOLD_PACK_05 || productID == GOLD_PACK_05_DISCOUNT)
            cents = 5499;

        if (productID == GOLD_PACK_06 || productID == GOLD_PACK_06_DISCOUNT)
            cents = 9999;

        return cents;
    }

    /// <summary>
    /// Sends {"nm": ident}. onComplete runs on every reply that reaches this delegate, while
    /// onPurchase runs only when the reply deserialized to a non-null PurchaseResult. Failures go
    /// to onError through NetworkHelper.
    /// </summary>
    public static void PurchaseForGold(string ident, Action onComplete = null, Action<PurchaseResult> onPurchase = null, Action<RequestResult> onError = null)
    {
        var data = new Dictionary<string, string>();
        data.Add("nm", ident);

        NetworkHelper.SendReceiveData<PurchaseResult>("PurchaseForGold", JsonHelper.ToJson(data), delegate(PurchaseResult receivedData, string str)
        {
            UserAction action = Query.instance.GetUserActionByName(ident);
            if (onComplete != null) onComplete();
            if (receivedData != null && onPurchase != null)
                onPurchase(receivedData);
        }, onError, null);
    }

    public static void BuyOffer(Offer item, string receipt, string signature, Action<PurchaseResult> onSuccess, Action<RequestResult> onError)
    {
        // Currency is fixed to USD and localPrice stays empty; both values flow into the analytics
        // and gold calls below.
        var currency = "USD";
        var localPrice = string.Empty;
        // With a null offer, no request is sent: the exception log carries the receipt and the
        // caller gets ErrorKey "ERROFFER".
        if (item == null)
        {
            Debug.LogException(new Exception("Offer not found in the shop/receipt: " + receipt));

            if (onError != null) onError(new RequestResult {ErrorKey = "ERROFFER"});

            return;
        }

        var money = false;

        var data = new Dictionary<string, string>();
        data.Add("n", item.id.ToString());
        data.Add("b", money.ToString());
        data.Add("s", receipt);
        data.Add("lc", signature);

        NetworkHelper.SendReceiveData<RequestResult>("Purchase", JsonHelper.ToJson(data), delegate(RequestResult receivedData, string str)
        {
            // Any key other than "OK" does nothing in this delegate; request errors reach onError
            // separately through NetworkHelper.
            if (receivedData.ErrorKey == "OK")
            {
                if (item.gold)
                {
                    Debug.Log("Server answer that purchase is OK");

                    // The amount reported is the offer's base plus bonus goods, truncated to int;
                    // for example, 500 + 50 is reported as 550.
                    TuneAnalitics.NewPurchaseEvent((int)(item.goodsNum + item.goodsBonus), item.name, currency, localPrice, receipt, signature);
                    Query.instance.ApplyGold(item, localPrice, currency, str);
                }

                // onSuccess is skipped when the server returns no Data, even after a successful
                // purchase.
                if (!string.IsNullOrEmpty(receivedData.Data))
                    if (onSuccess != null)
                        onSuccess(JsonHelper.JsonTo<PurchaseResult>(receivedData.Data));

                // These change events fire for every "OK" answer, including offers that are not
                // gold.
                Query.instance.MoneyChanged();
                Query.instance.BuildingQueueChanged();
            }
        }, onError, null);
    }
}
