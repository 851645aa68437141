// Stand-in of Prime31's plug-ins (IAP combo over Google Play billing, Facebook combo), written from the calls of BillingClient
// (002_Assets __external__/some/file.cs, which names IAP without a using: the SDK's copy of the IAP combo is global),
// Client.cs and Facebook.cs. The store answers unpaid: a purchase comes back cancelled unless a test has called
// IAP.payForTest(true). Facebook is never signed in: a login reports failure.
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
		completionHandler(true, purchase);
	}

	public static void consumePurchase(string productId)
	{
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

		public static void loginWithReadPermissions(string[] permissions)
		{
			if (FacebookManager.loginFailedEvent != null) FacebookManager.loginFailedEvent(new P31Error("Not signed in to Facebook"));
		}

		public static void logout() { }
	}

	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();

		public void graphRequest(string graphPath, Action<string, object> completionHandler)
		{
			completionHandler("Not signed in to Facebook", null);
		}
	}
}
