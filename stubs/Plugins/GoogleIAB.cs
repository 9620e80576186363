// Stand-in for Prime31's Google IAB plugin (billing): answers unpaid unless a test marked a product paid.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The plugin's purchase also carries fields such as the purchase time, purchase state and
/// signature; this one has only the product id, order id and token.
/// </summary>
public class GooglePurchase
{
	public string productId;
	public string orderId;
	public string purchaseToken;

	public override string ToString() { return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId; }
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
	public string title;
}

public static class GoogleIAB
{
	// Billing answers only after init.
	public static void init(string _PublicKey)
	{
		if (_PublicKey == null)
		{
			GoogleIABManager.Raise(() => GoogleIABManager.OnBillingNotSupported("No public key given"));
			return;
		}
		GoogleIABStandIn.m_bInitialized = true;
		GoogleIABManager.Raise(GoogleIABManager.OnBillingSupported);
	}

	// Succeeds only for a product that a test paid for (one payment per purchase); the product is then owned.
	public static void purchaseProduct(string _ProductId)
	{
		Debug.Log("[GoogleIAB] Purchase: " + _ProductId);
		string sError = null;
		int nCode = 0;
		if (!GoogleIABStandIn.m_bInitialized) { sError = "Billing not initialized"; nCode = 3; }
		else if (GoogleIABStandIn.m_vOwned.Contains(_ProductId)) { sError = "Unable to buy item (response: 7:Item Already Owned)"; nCode = 7; }
		else if (!GoogleIABStandIn.TakePayment(_ProductId)) { sError = "Unable to buy item (response: 6:Error): not paid"; nCode = 6; }
		if (sError != null)
		{
			// The store's own error dialog.
			Debug.Log("[GoogleIAB] Purchase failed: " + sError);
			GoogleIABManager.Raise(() => GoogleIABManager.OnPurchaseFailed(sError, nCode));
			return;
		}
		GoogleIABStandIn.m_vOwned.Add(_ProductId);
		GooglePurchase coPurchase = GoogleIABStandIn.MakePurchase(_ProductId);
		GoogleIABManager.Raise(() =>
		{
			GoogleIABManager.OnPurchaseCompleteAwaitingVerification(Prime31.Json.encode(coPurchase), string.Empty);
			GoogleIABManager.OnPurchaseSucceeded(coPurchase);
		});
	}

	// Answers with every owned product and the catalogue entries of the asked ids.
	public static void queryInventory(string[] _Skus)
	{
		if (!GoogleIABStandIn.m_bInitialized)
		{
			GoogleIABManager.Raise(() => GoogleIABManager.OnQueryInventoryFailed("Billing not initialized"));
			return;
		}
		List<GooglePurchase> vPurchases = new List<GooglePurchase>();
		foreach (string sOwned in GoogleIABStandIn.m_vOwned) vPurchases.Add(GoogleIABStandIn.MakePurchase(sOwned));
		List<GoogleSkuInfo> vSkus = new List<GoogleSkuInfo>();
		string sPrice;
		foreach (string sSku in _Skus ?? new string[0])
			if (GoogleIABStandIn.m_vPrices.TryGetValue(sSku, out sPrice)) vSkus.Add(new GoogleSkuInfo { productId = sSku, price = sPrice, title = sSku });
		GoogleIABManager.Raise(() => GoogleIABManager.OnQueryInventorySucceeded(vPurchases, vSkus));
	}

	// Removes an owned product, or fails when it is not owned.
	public static void consumeProduct(string _ProductId)
	{
		if (GoogleIABStandIn.m_bInitialized && GoogleIABStandIn.m_vOwned.Remove(_ProductId))
		{
			GooglePurchase coPurchase = GoogleIABStandIn.MakePurchase(_ProductId);
			GoogleIABManager.Raise(() => GoogleIABManager.OnConsumePurchaseSucceeded(coPurchase));
		}
		else GoogleIABManager.Raise(() => GoogleIABManager.OnConsumePurchaseFailed("Unable to consume " + _ProductId + ": not owned"));
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	// Raises a result on the next frame, as the plugin does.
	internal static void Raise(Action _Raise) { Driver.Post(_Raise); }

	internal static void OnBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void OnBillingNotSupported(string _Error) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(_Error); }
	internal static void OnQueryInventorySucceeded(List<GooglePurchase> _Purchases, List<GoogleSkuInfo> _Skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(_Purchases, _Skus); }
	internal static void OnQueryInventoryFailed(string _Error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(_Error); }
	internal static void OnPurchaseCompleteAwaitingVerification(string _Data, string _Signature) { if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(_Data, _Signature); }
	internal static void OnPurchaseSucceeded(GooglePurchase _Purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(_Purchase); }
	internal static void OnPurchaseFailed(string _Error, int _Code) { if (purchaseFailedEvent != null) purchaseFailedEvent(_Error, _Code); }
	internal static void OnConsumePurchaseSucceeded(GooglePurchase _Purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(_Purchase); }
	internal static void OnConsumePurchaseFailed(string _Error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(_Error); }
}
