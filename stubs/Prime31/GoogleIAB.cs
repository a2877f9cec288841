// Stand-in for Prime31's Google Play in-app billing plug-in (GoogleIAB, GoogleIABManager, GoogleSkuInfo,
// GooglePurchase). Its products are the back end's chips packages (a sku names one by its id as its last number).
// The device pays nothing: every purchase fails "unpaid" unless a test calls PayForTest(true); a paid one
// is signed for its originalJson with the key given to init, as the back end stand-in checks. Events fire at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using BackendStandIn;
using UnityEngine;

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string price;
}

public class GooglePurchase
{
	public string productId;
	public string orderId;
	public string originalJson;
	public string signature;
}

public static class GoogleIAB
{
	private static string _publicKey;
	private static bool _paid;
	private static int _orderCount;
	private static readonly Dictionary<string, GooglePurchase> _owned = new Dictionary<string, GooglePurchase>();

	// stub-only: whether the device's purchases are paid (default false)
	public static void PayForTest(bool paid)
	{
		_paid = paid;
	}

	public static void init(string publicKey)
	{
		_publicKey = publicKey;
		if (string.IsNullOrEmpty(publicKey))
			GoogleIABManager.BillingNotSupported("Billing needs the application's public key");
		else
			GoogleIABManager.BillingSupported();
	}

	// the asked skus that are products, and the purchases of them not consumed yet
	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> products = skus.Select(Product).Where(p => p != null).ToList();
		List<GooglePurchase> purchases = _owned.Values.Where(p => skus.Contains(p.productId)).ToList();
		GoogleIABManager.QueryInventorySucceeded(purchases, products);
	}

	public static void purchaseProduct(string sku)
	{
		GoogleSkuInfo product = Product(sku);
		if (_owned.ContainsKey(sku))
		{
			GoogleIABManager.PurchaseFailed("Item already owned: " + sku);
			return;
		}
		Engine.Device("Google Play: buy " + product.title + " for " + product.price + (_paid ? "" : " - payment declined"));
		if (!_paid)
		{
			GoogleIABManager.PurchaseFailed("unpaid");
			return;
		}

		_orderCount++;
		string orderId = "GPA.3301-2015-0714-" + _orderCount.ToString("00000");
		GooglePurchase purchase = new GooglePurchase { productId = sku, orderId = orderId };
		purchase.originalJson = JsonSerializer.Serialize(new { orderId = orderId, productId = sku });
		purchase.signature = BackendServer.PurchaseSignature(_publicKey, purchase.originalJson);
		_owned[sku] = purchase;
		GoogleIABManager.PurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		// Consuming raises no event in this stub, unlike the plug-in, which answers with a consume
		// succeeded or failed event.
		_owned.Remove(sku);
	}

	private static GoogleSkuInfo Product(string sku)
	{
		PaymentPackage package = PaymentPackage.Find(sku);
		if (package == null) return null;
		string chips = package.Chips.ToString("N0", CultureInfo.InvariantCulture) + " Chips";
		return new GoogleSkuInfo { productId = sku, title = chips + " (Poker Mafia)", price = package.Price };
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void BillingNotSupported(string error) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(error); }
	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
	{
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, products);
	}
	internal static void PurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
	internal static void PurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
}
