// Stand-in for the Android and iOS in-app purchase plug-ins: there is no store here, so Google Play does not connect and a purchase is answered as not paid.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The store's answer to a purchase; a paid one carries its receipt (originalJson) and signature.</summary>
public class BillingResult
{
	public bool isSuccess;
	public string productId;
	public string originalJson;
	public string signature;
}

public class AndroidInAppPurchaseManager
{
	public static readonly AndroidInAppPurchaseManager instance = new AndroidInAppPurchaseManager();

	/// <summary>Whether Google Play's billing is connected: never by loadStore here.</summary>
	public bool IsConnectd;

	/// <summary>Whether a purchase is answered as paid: no, unless a test sets it.</summary>
	public bool answerPaid;

	public event Action<BillingResult> ActionProductPurchased;

	/// <summary>Connects to Google Play's billing, which is not here.</summary>
	public void loadStore()
	{
	}

	/// <summary>The store's screen answers on the next frame.</summary>
	public void purchase(string productId)
	{
		BillingResult result = new BillingResult { isSuccess = answerPaid, productId = productId };
		if (answerPaid)
		{
			result.originalJson = "{\"productId\":\"" + productId + "\"}";
			result.signature = string.Empty;
		}
		new GameObject("Google Play billing").AddComponent<BillingAnswer>().result = result;
	}

	public void Answer(BillingResult result)
	{
		if (ActionProductPurchased != null)
		{
			ActionProductPurchased(result);
		}
	}
}

/// <summary>Delivers a purchase's answer on the frame after it was asked, then goes.</summary>
public class BillingAnswer : MonoBehaviour
{
	[NonSerialized] public BillingResult result;

	private void Update()
	{
		Destroy(gameObject);
		AndroidInAppPurchaseManager.instance.Answer(result);
	}
}

public enum InAppPurchaseState
{
	Purchased,
	Restored,
	Deferred,
	Failed
}

public class ISN_Error
{
	public int Code;
	public string Description;
}

public class ISN_Result
{
	public bool IsSucceeded;
	public ISN_Error Error;
}

public class IOSStoreKitResult : ISN_Result
{
	public string ProductIdentifier;
	public InAppPurchaseState State;
	public string Receipt;
	public string TransactionIdentifier;
}

public class IOSStoreKitRestoreResult : ISN_Result
{
}

public class IOSStoreKitVerificationResponse
{
	public int status;
	public string originalJSON;
}

/// <summary>The App Store's products: none here.</summary>
public class IOSInAppPurchaseManager
{
	public static readonly IOSInAppPurchaseManager instance = new IOSInAppPurchaseManager();

	public readonly List<string> products = new List<string>();
}
