/*
 * A lazily created singleton that survives level loads and wraps the billing events.
 * CanMakePayments initialises billing with the back end's key, and RequestProductList queries the
 * store for every package's store id and attaches the returned products to the packages. A
 * successful purchase is queued and sent to the back end for verification. Each verify response
 * takes the oldest queued purchase, consumes it on success and asks the game server for the
 * player's info.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartFoxClientAPI;

/*
	Google Play in-app billing of the chips packages.
	A paid purchase is verified by the back end, then consumed, and the player's profile is asked again for the new balance.
*/
public class StoreController : MonoBehaviour
{
	public delegate void OnSyncronizedDelegate();
	public event OnSyncronizedDelegate onSyncronized;

	private static StoreController _instance = null;

	private string _publicKey = null;
	private bool _canMakePayments = false;
	private bool _isSyncronized = false;
	/// <summary>
	/// Purchases wait here in the order they were sent for verification. Responses carry only a
	/// result, so they are matched first in, first out.
	/// </summary>
	private Queue<GooglePurchase> _verifyingPurchases = new Queue<GooglePurchase>();

	public static StoreController Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("_StoreController");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<StoreController>();
				// Init subscribes to the billing and back-end events once, when the singleton is
				// first built.
				_instance.Init();
			}
			return _instance;
		}
	}

	public bool IsSyncronized
	{
		get { return _isSyncronized; }
		set { _isSyncronized = value; }
	}

	private void Init()
	{
		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
		BackendController.Instance.onVerifyPaymentResponse += OnVerifyPaymentResponse;
	}

	private void OnDestroy()
	{
		GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
		GoogleIABManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
		BackendController.Instance.onVerifyPaymentResponse -= OnVerifyPaymentResponse;

		// Clears the singleton so the next Instance access builds and subscribes a new one.
		if (_instance == this) _instance = null;
	}

	public bool CanMakePayments()
	{
		// billing is set up with the key the back end gave at login
		string key = GameParams.Instance.GooglePlayPublicKey;
		// GoogleIAB.init runs only when the key changes. _canMakePayments changes only in the
		// billing events, so a call made before billingSupported arrives returns false.
		if (key != _publicKey)
		{
			_publicKey = key;
			GoogleIAB.init(key);
		}
		return _canMakePayments;
	}

	public void RequestProductList()
	{
		if (!CanMakePayments()) return;

		List<string> skus = new List<string>();
		foreach (ChipsPackageData package in GameParams.Instance.ChipsPackageList.Values)
		{
			skus.Add(package.IdForStore());
		}
		GoogleIAB.queryInventory(skus.ToArray());
	}

	// Google Play sells one item at a time
	public void PurchaseProduct(string productId, int quantity)
	{
		if (!CanMakePayments()) return;

		GoogleIAB.purchaseProduct(productId);
	}

	private ChipsPackageData FindPackage(string productId)
	{
		foreach (ChipsPackageData package in GameParams.Instance.ChipsPackageList.Values)
		{
			if (package.IdForStore() == productId) return package;
		}
		return null;
	}

	private void ShowMessage(string message)
	{
		// Store messages reuse the admin-message event, so they show wherever server messages are
		// handled, and are lost when nothing subscribes.
		if (SFSEvent.onAdminMessage != null)
		{
			SFSEvent.onAdminMessage(message);
		}
	}

	// Billing events
	private void OnBillingSupported()
	{
		_canMakePayments = true;
	}

	private void OnBillingNotSupported(string error)
	{
		_canMakePayments = false;
		Debug.Log("StoreController: billing is not supported: " + error);
	}

	private void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		foreach (GoogleSkuInfo sku in skus)
		{
			ChipsPackageData package = FindPackage(sku.productId);
			// Store products with no matching package are skipped, and packages the store didn't
			// return keep their earlier product.
			if (package != null) package.StoreProduct = sku;
		}

		// This is marked synchronized even when some packages got no product.
		_isSyncronized = true;
		if (onSyncronized != null) onSyncronized();
	}

	private void OnQueryInventoryFailed(string error)
	{
		Debug.Log("StoreController: products request is failed: " + error);
	}

	private void OnPurchaseSucceeded(GooglePurchase purchase)
	{
		ChipsPackageData package = FindPackage(purchase.productId);
		// A purchase of an unknown product is neither verified nor consumed.
		if (package == null) return;

		_verifyingPurchases.Enqueue(purchase);
		BackendController.Instance.SendVerifyPaymentRequest(purchase.orderId, package.Id, purchase.originalJson, purchase.signature);
	}

	private void OnPurchaseFailed(string error)
	{
		ShowMessage("Purchase is failed!\n" + error);
	}

	private void OnConsumePurchaseFailed(string error)
	{
		Debug.Log("StoreController: consume is failed: " + error);
	}

	private void OnVerifyPaymentResponse(string result)
	{
		// A response with nothing queued still runs: no purchase is consumed, but the profile is
		// still requested.
		GooglePurchase purchase = _verifyingPurchases.Count > 0 ? _verifyingPurchases.Dequeue() : null;

		if (result != "1")
		{
			// A failed verification leaves the purchase unconsumed, although it has already left
			// the queue.
			ShowMessage("Your payment is not verified!\nPlease contact " + GameConfig.SUPPORT_EMAIL);
			return;
		}

		if (purchase != null)
		{
			GoogleIAB.consumeProduct(purchase.productId);
		}

		UserData me = UserList.Instance.MyProfile;
		// The request is skipped when there is no profile or no connection, while the purchase is
		// still consumed.
		if (me != null && SmartFox.Connection != null && SmartFox.Connection.IsConnected())
		{
			Hashtable param = new Hashtable();
			param.Add("_cmd", "pi");
			param.Add("userid", me.UserId);
			SmartFox.Connection.SendXtMessage("texasLogin", "pi", param, "xml");
		}
	}
}
