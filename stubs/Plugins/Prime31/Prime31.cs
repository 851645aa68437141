// Stand-in of Prime31's plug-ins (IAP combo over Google Play billing, Facebook combo), written from the calls of BillingClient
// (002_Assets/src/GardeVio/BillingClient.cs, which names IAP without a using: the SDK's copy of the IAP combo is global),
// Client.cs and Facebook.cs. The store answers unpaid: a purchase comes back cancelled unless a test has called
// IAP.payForTest(true). Facebook is not signed in (a login reports failure) unless a test's own call signs a profile in
// (FacebookCombo.signInForTest): then a login opens the session and the Graph "me" request answers that profile's JSON.
using System;
using System.Collections.Generic;
using UnityEngine;
using GardeVio;

public static class IAP
{
	static bool ms_bPay;

	public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();
	public static Action<bool, string> _consumeCompletionAction;

	// Only a test's own call makes the store pay.
	public static void payForTest(bool bPay) { ms_bPay = bPay; }

	public static void init(string androidPublicKey) { }

	// The store knows the product ids it is asked about; it has no prices here.
	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
	{
		var list = new List<IAPProduct>();
		foreach (string sku in androidSkus ?? new string[0])
			list.Add(new IAPProduct { productId = sku, price = "0", currencySymbol = "$" });
		completionHandler(list);
	}

	public static void purchaseConsumableProduct(string productId, string developerPayload, Action<bool, IAPPurchase> completionHandler)
	{
		var purchase = new IAPPurchase { productId = productId, developerPayload = developerPayload };
		if (!ms_bPay)
		{
			purchase.error = "User canceled";
			completionHandler(false, purchase);
			return;
		}
		purchase.orderId = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 20);
		purchase.purchaseToken = Guid.NewGuid().ToString("N");
		// The store keeps a paid purchase among the owned items until the game consumes it.
		androidPurchasedItems.Add(new GooglePurchase { orderId = purchase.orderId, productId = productId, developerPayload = developerPayload, purchaseToken = purchase.purchaseToken });
		completionHandler(true, purchase);
	}

	public static void consumePurchase(string productId)
	{
		androidPurchasedItems.RemoveAll(p => p.productId == productId);
		if (_consumeCompletionAction != null) _consumeCompletionAction(true, productId);
	}
}

namespace Prime31
{
	public class P31Error
	{
		public string message;
		public P31Error(string message) { this.message = message; }
		public override string ToString() { return message; }
	}

	public class AbstractManager : MonoBehaviour
	{
		static GameObject ms_kManagerObject;

		public static GameObject getPrime31ManagerGameObject()
		{
			if (ms_kManagerObject) return ms_kManagerObject;
			ms_kManagerObject = new GameObject("prime31");
			ms_kManagerObject.AddComponent<FacebookManager>();
			DontDestroyOnLoad(ms_kManagerObject);
			return ms_kManagerObject;
		}
	}

	public class FacebookManager : AbstractManager
	{
		public static Action sessionOpenedEvent;
		public static Action<P31Error> loginFailedEvent;
	}

	public static class FacebookCombo
	{
		public static void init() { }

		internal static string ms_stMe;

		// Only a test's own call signs a Facebook profile in (its Graph "me" JSON; null signs it out).
		public static void signInForTest(string stMeJson) { ms_stMe = stMeJson; }

		public static void loginWithReadPermissions(string[] permissions)
		{
			if (ms_stMe != null) { if (FacebookManager.sessionOpenedEvent != null) FacebookManager.sessionOpenedEvent(); }
			else if (FacebookManager.loginFailedEvent != null) FacebookManager.loginFailedEvent(new P31Error("Not signed in to Facebook"));
		}

		public static void logout() { }
	}

	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();

		public void graphRequest(string graphPath, Action<string, object> completionHandler)
		{
			if (FacebookCombo.ms_stMe != null && graphPath == "me") completionHandler(null, FacebookCombo.ms_stMe);
			else completionHandler("Not signed in to Facebook", null);
		}
	}
}
