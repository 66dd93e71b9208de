// Stand-in for Prime31's Google In-App Billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). Nothing is ever paid: purchaseProduct answers purchaseFailedEvent. Only a test's
// own call may set GoogleIAB.testPaid; then a purchase is owned and answered with
// purchaseCompleteAwaitingVerificationEvent(purchaseData, signature) and purchaseSucceededEvent, as
// the store would. Answers arrive one frame later, as UnitySendMessage delivers the Java side's.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class GoogleIAB
{
	// Only a test's own call may set this: makes purchaseProduct succeed as if paid.
	public static bool testPaid = false;

	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();	// bought, not yet consumed
	static int orders = 0;

	public static void init(string publicKey)
	{
		GoogleIABManager.billingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(owned), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku)
	{
		if(owned.Exists(p => p.productId == sku))
		{
			Debug.Log("GoogleIAB: purchase " + sku + ": already owned");
			GoogleIABManager.purchaseFailed("Unable to buy item (response: 7:Item Already Owned)");
			return;
		}
		if(!testPaid)
		{
			Debug.Log("GoogleIAB: purchase " + sku + ": not paid");
			GoogleIABManager.purchaseFailed("Unable to buy item (response: 1:User canceled): nothing is paid here");
			return;
		}
		GooglePurchase purchase = new GooglePurchase(sku, ++orders);
		owned.Add(purchase);
		Debug.Log("GoogleIAB: purchase " + sku + ": paid (test)");
		GoogleIABManager.purchaseCompleteAwaitingVerification(purchase.originalJson, purchase.signature);
		GoogleIABManager.purchaseSucceeded(purchase);
	}

	public static void consumeProducts(string[] skus)
	{
		foreach(string sku in skus)
		{
			GooglePurchase purchase = owned.Find(p => p.productId == sku);
			if(purchase == null)
			{
				GoogleIABManager.consumePurchaseFailed("Error consuming " + sku + ": item not owned");
				continue;
			}
			owned.Remove(purchase);
			GoogleIABManager.consumePurchaseSucceeded(purchase);
		}
	}

	public static void unbindService()
	{
	}
}

// Holds the events the game subscribes to, and delivers them from its Update on the next frame.
public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	static GoogleIABManager manager;
	static readonly Queue<Action> pending = new Queue<Action>();

	static void post(Action answer)
	{
		if(manager == null)
		{
			GameObject go = new GameObject("GoogleIABManager");
			DontDestroyOnLoad(go);
			manager = go.AddComponent<GoogleIABManager>();
		}
		pending.Enqueue(answer);
	}

	internal static void billingSupported() { post(() => { if(billingSupportedEvent != null) billingSupportedEvent(); }); }
	internal static void purchaseSucceeded(GooglePurchase p) { post(() => { if(purchaseSucceededEvent != null) purchaseSucceededEvent(p); }); }
	internal static void purchaseFailed(string error) { post(() => { if(purchaseFailedEvent != null) purchaseFailedEvent(error); }); }
	internal static void purchaseCompleteAwaitingVerification(string data, string sig) { post(() => { if(purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(data, sig); }); }
	internal static void queryInventorySucceeded(List<GooglePurchase> ps, List<GoogleSkuInfo> skus) { post(() => { if(queryInventorySucceededEvent != null) queryInventorySucceededEvent(ps, skus); }); }
	internal static void consumePurchaseSucceeded(GooglePurchase p) { post(() => { if(consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }); }
	internal static void consumePurchaseFailed(string error) { post(() => { if(consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }); }

	// Answers posted while delivering wait for the next frame, as a new message from Java would.
	void Update()
	{
		for(int n = pending.Count; n > 0; n--)
			pending.Dequeue()();
	}
}

public class GooglePurchase
{
	public string productId;
	internal readonly string orderId;
	internal readonly string originalJson;	// the purchase data the store signs
	internal readonly string signature;		// base64; a digest of the data, not the store's RSA signature

	internal GooglePurchase(string productId, int order)
	{
		this.productId = productId;
		orderId = "GPA.0000-" + order.ToString("0000");
		long time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		originalJson = "{\"orderId\":\"" + orderId + "\",\"packageName\":\"com.ralratia.ThreeKingdoms.globalfree\",\"productId\":\"" + productId
			+ "\",\"purchaseTime\":" + time + ",\"purchaseState\":0,\"purchaseToken\":\"token-" + orderId + "\"}";
		using(SHA256 sha = SHA256.Create())
			signature = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(originalJson)));
	}

	public override string ToString()
	{
		return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId + ", purchaseState: 0";
	}
}

public class GoogleSkuInfo
{
}
