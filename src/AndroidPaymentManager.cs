using System;

/// <summary>
/// Purchases through Google Play's billing. A paid purchase goes on to the game server with its
/// receipt (PaymentManager.BuyOffer); any other answer is reported as ERRNOTPAID. The store's
/// answer releases PaymentManager's guard.
/// </summary>
public static class AndroidPaymentManager
{
	public static Action<PaymentManager.PurchaseResult> onSuccess;
	public static Action<RequestResult> onError;

	public static void init()
	{
		AndroidInAppPurchaseManager.instance.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.instance.loadStore();
	}

	public static void purchase(string productId)
	{
		AndroidInAppPurchaseManager.instance.purchase(productId);
	}

	private static void OnProductPurchased(BillingResult result)
	{
		PaymentManager.IsProcessing = false;
		if (result.isSuccess)
		{
			PaymentManager.BuyOffer(Query.instance.GetOfferByName(result.productId), result.originalJson, result.signature, onSuccess, onError);
		}
		else if (onError != null)
		{
			onError(new RequestResult { ErrorKey = "ERRNOTPAID" });
		}
	}
}
