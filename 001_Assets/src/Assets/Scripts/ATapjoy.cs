/*
 * Wraps the Tapjoy offer wall. Awake marks the connection as connecting, and the connect events
 * move it to connected or disconnected; offers open only when connected. Closing the offer view
 * asks for the currency balance, and a positive balance is spent in full. Two transition flags
 * block overlapping calls until a response or failure clears them. Earned currency is added up and
 * passed to the platform's BillingBonus with a timestamp.
 */
using UnityEngine;
using System;

public class ATapjoy : MonoBehaviour
{
	public enum ConnectionState
	{
		UNDEFINED,
		CONNECTING,
		CONNECTED,
		DISCONNECTED,
	}

	enum eNext
	{
		none,
		show_offers,
	}

	public static ATapjoy instance = null;

	ConnectionState m_eState;
	int m_iEarnedCurrency = 0;

	eNext m_eNextAction;
	bool m_bOfferTransition = false;
	bool m_bPointTransition = false;   

	public void ShowOffers()
	{
		if( m_bOfferTransition || m_eState != ConnectionState.CONNECTED )
			return;

		m_bOfferTransition = true;
		TapjoyUnity.Tapjoy.ShowOffers();
	}

	void SpendPoint(int iPoints)
	{
		if( m_bOfferTransition || m_bPointTransition ||
			m_eState != ConnectionState.CONNECTED )
			return;
		m_bPointTransition = true;        
		TapjoyUnity.Tapjoy.SpendCurrency(iPoints);
	}

	public void RequestPoints()
	{
		if( m_bOfferTransition || m_bPointTransition ||
			m_eState != ConnectionState.CONNECTED )
			return;

		m_bPointTransition = true;
		TapjoyUnity.Tapjoy.GetCurrencyBalance();
	}

	// Use this for initialization
	void Awake()
	{
		instance = this;
		m_eState = ConnectionState.CONNECTING;
	}

	/// <summary>
	/// Every handler added here is removed in OnDisable, so disabling and re-enabling never
	/// registers a handler twice.
	/// </summary>
	void OnEnable()
	{
		TapjoyUnity.Tapjoy.OnConnectSuccess += HandleConnectSuccess;
		TapjoyUnity.Tapjoy.OnConnectFailure += HandleConnectFailure;

		TapjoyUnity.Tapjoy.OnViewWillOpen += HandleViewWillOpen;
		TapjoyUnity.Tapjoy.OnViewDidClose += HandleViewDidClose;

		TapjoyUnity.Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
		TapjoyUnity.Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;

		TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
		TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;

		TapjoyUnity.Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
	}

	void OnDisable()
	{
		TapjoyUnity.Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
		TapjoyUnity.Tapjoy.OnConnectFailure -= HandleConnectFailure;

		TapjoyUnity.Tapjoy.OnViewWillOpen -= HandleViewWillOpen;
		TapjoyUnity.Tapjoy.OnViewDidClose -= HandleViewDidClose;

		TapjoyUnity.Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
		TapjoyUnity.Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;

		TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
		TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;

		TapjoyUnity.Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
	}

	public void HandleConnectSuccess()
	{
		m_eState = ConnectionState.CONNECTED;
	}

	public void HandleConnectFailure()
	{
		m_eState = ConnectionState.DISCONNECTED;
	}

	public void HandleViewWillOpen(int viewType)
	{
	}

	public void HandleViewDidClose(int viewType)
	{
		m_bOfferTransition = false;
		RequestPoints();
	}

	/// <summary>
	/// The flag is cleared before spending because SpendPoint refuses to run while a transition is
	/// set. A positive balance is then spent in full right away.
	/// </summary>
	public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
	{
		m_bPointTransition = false;
		if( balance > 0 )
		{
			SpendPoint(balance);
		}
	}

	public void HandleGetCurrencyBalanceResponseFailure(string error)
	{
		m_bPointTransition = false;
	}

	public void HandleSpendCurrencyResponse(string currencyName, int balance)
	{
		m_bPointTransition = false;       
	}

	public void HandleSpendCurrencyResponseFailure(string error)
	{
		m_bPointTransition = false;
	}

	/// <summary>
	/// Amounts are summed and forwarded only once the total is positive. For example, -5 then 10
	/// forwards 5 and resets the total to 0.
	/// </summary>
	public void HandleEarnedCurrency(string currencyName, int iAmount)
	{
		m_iEarnedCurrency += iAmount;

		if( m_iEarnedCurrency > 0 )
		{		        
            AObsanorPlatform.R().BillingBonus(m_iEarnedCurrency, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "B1", false);
			
            m_iEarnedCurrency = 0;
		}
	}
}
