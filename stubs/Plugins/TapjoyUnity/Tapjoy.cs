// Stand-in of the Tapjoy plug-in (the offerwall), written from ATapjoy's calls. There is no offerwall here: Connect (the
// plug-in's start-up, which its object in the scene makes by itself) succeeds, a shown offerwall is written to the
// engine's log and closes at once, nothing is earned unless a test's own call says so (earnForTest: the next offerwall
// earns that much), and the balance is 0.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	// The plug-in's object in a scene: it connects by itself as the scene starts (the plug-in's auto-connect).
	public class TapjoyComponent : MonoBehaviour
	{
		void Start() { Tapjoy.Connect(); }
	}

	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<int> OnViewWillOpen;
		public static event Action<int> OnViewDidClose;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnEarnedCurrency;

		static int ms_iEarn;

		// Only a test's own call makes the next offerwall earn currency.
		public static void earnForTest(int amount) { ms_iEarn = amount; }

		public static void Connect()
		{
			if (OnConnectSuccess != null) OnConnectSuccess();
		}

		public static void ShowOffers()
		{
			Debug.Log("Tapjoy: offerwall shown");
			if (OnViewWillOpen != null) OnViewWillOpen(0);
			if (OnViewDidClose != null) OnViewDidClose(0);
			int iEarn = ms_iEarn;
			ms_iEarn = 0;
			if (iEarn > 0 && OnEarnedCurrency != null) OnEarnedCurrency("Points", iEarn);
		}

		public static void GetCurrencyBalance()
		{
			if (OnGetCurrencyBalanceResponse != null) OnGetCurrencyBalanceResponse("Points", 0);
		}

		public static void SpendCurrency(int amount)
		{
			if (OnSpendCurrencyResponseFailure != null) OnSpendCurrencyResponseFailure("Balance too low");
		}
	}
}
