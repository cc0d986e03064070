// Stand-in for the Google Play in-app billing plug-in for Android (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). Every answer arrives on a later frame through GoogleIABManager's events, as the plug-in's do.
// No money is ever taken: init answers billing supported; queryInventory answers one GoogleSkuInfo per id asked
// (title = the id and, as Google Play gives it, the app's name in brackets; price "0") and no purchases;
// purchaseProduct answers purchaseFailedEvent (unpaid); consumeProduct answers consumePurchaseFailedEvent (nothing
// was bought). Only test code replaces the purchase answer (sPurchase), to make a purchase paid.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public string productId { get; set; }
	public string originalJson { get; set; }
	public string signature { get; set; }
}

public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string title { get; set; }
	public string price { get; set; }
}

public static class GoogleIAB
{
	// Google Play's answer to a purchase of a product: unpaid.
	static Action<string> sPurchase = iSku => PluginCallback.Later(() => GoogleIABManager.PurchaseFailed("unpaid: " + iSku));

	public static void init(string iPublicKey) { PluginCallback.Later(GoogleIABManager.BillingSupported); }

	public static void queryInventory(string[] iSkus)
	{
		List<GoogleSkuInfo> aSkus = new List<GoogleSkuInfo>();
		foreach (string aId in iSkus) aSkus.Add(new GoogleSkuInfo { productId = aId, title = aId + " (Puzzle RPG)", price = "0" });
		PluginCallback.Later(() => GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(), aSkus));
	}

	public static void purchaseProduct(string iSku) { sPurchase(iSku); }

	public static void consumeProduct(string iSku) { PluginCallback.Later(() => GoogleIABManager.ConsumePurchaseFailed("not owned: " + iSku)); }
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void QueryInventorySucceeded(List<GooglePurchase> iPurchases, List<GoogleSkuInfo> iSkus)
	{
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(iPurchases, iSkus);
	}
	internal static void PurchaseSucceeded(GooglePurchase iPurchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(iPurchase); }
	internal static void PurchaseFailed(string iError) { if (purchaseFailedEvent != null) purchaseFailedEvent(iError); }
	internal static void ConsumePurchaseSucceeded(GooglePurchase iPurchase)
	{
		if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(iPurchase);
	}
	internal static void ConsumePurchaseFailed(string iError) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(iError); }
}
