// Stand-in for the Google Play in-app billing plug-in for Android (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). Every answer arrives on a later frame through GoogleIABManager's events, as the plug-in's do.
// No money is ever taken: init answers billing supported; queryInventory answers one GoogleSkuInfo per id asked
// (title = the id and, as Google Play gives it, the app's name in brackets; price "0") and the purchases not yet
// consumed (none, unless a test made one); purchaseProduct answers purchaseFailedEvent (unpaid); consumeProduct
// answers consumePurchaseFailedEvent unless that product was bought.
// Only tests call GoogleIAB.SucceedNextPurchase(), which makes the next purchase succeed.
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
	// Bought and not yet consumed.
	static List<GooglePurchase> sOwned = new List<GooglePurchase>();
	static int sOrderCount;
	static bool sSucceedNext;

	// For tests only: the next purchaseProduct succeeds.
	public static void SucceedNextPurchase() { sSucceedNext = true; }

	public static void init(string iPublicKey) { PluginCallback.Later(GoogleIABManager.BillingSupported); }

	public static void queryInventory(string[] iSkus)
	{
		List<GoogleSkuInfo> aSkus = new List<GoogleSkuInfo>();
		foreach (string aId in iSkus) aSkus.Add(new GoogleSkuInfo { productId = aId, title = aId + " (Puzzle RPG)", price = "0" });
		List<GooglePurchase> aOwned = new List<GooglePurchase>(sOwned);
		PluginCallback.Later(() => GoogleIABManager.QueryInventorySucceeded(aOwned, aSkus));
	}

	public static void purchaseProduct(string iSku)
	{
		if (!sSucceedNext)
		{
			PluginCallback.Later(() => GoogleIABManager.PurchaseFailed("unpaid: " + iSku));
			return;
		}
		sSucceedNext = false;
		string aOrder = "order." + ++sOrderCount;
		GooglePurchase aPurchase = new GooglePurchase { productId = iSku, signature = aOrder,
			originalJson = "{\"orderId\":\"" + aOrder + "\",\"productId\":\"" + iSku + "\"}" };
		sOwned.Add(aPurchase);
		PluginCallback.Later(() => GoogleIABManager.PurchaseSucceeded(aPurchase));
	}

	public static void consumeProduct(string iSku)
	{
		GooglePurchase aPurchase = sOwned.Find(iP => iP.productId == iSku);
		if (aPurchase == null) { PluginCallback.Later(() => GoogleIABManager.ConsumePurchaseFailed("not owned: " + iSku)); return; }
		sOwned.Remove(aPurchase);
		PluginCallback.Later(() => GoogleIABManager.ConsumePurchaseSucceeded(aPurchase));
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
