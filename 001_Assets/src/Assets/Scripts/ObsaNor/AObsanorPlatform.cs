using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GardeVio;
using SimpleJSON;

public class CashItem
{
	public string m_stItemCode;
	public string m_stPrice;
	public string m_stCurrencySymbol;
}

public class AObsanorPlatform : MonoBehaviour
{
	private const string CLIENT_APP_ID = "10021";
	private const string CLIENT_APP_SECRETE = "ObsanorHellgateFps2015AppSecrete";
	private const string BILLING_PUBLIC_KEY = "";
	private const int APP_VERSION = 1;
	private const string MARKET_URL = "market://details?id=com.obrotia.hellgatefps";
	private const string COMMUNITY_URL = "http://app.gardevio.example/Community/Main.aspx?ClientAppID=" + CLIENT_APP_ID;
	private const string SERVICE_CENTER_URL = "http://app.gardevio.example/Help/Main.aspx?ClientAppID=" + CLIENT_APP_ID;
	private const string AGGREMENT_KEY = "ObsanorAggrement";

	private static AObsanorPlatform ms_kInstance;

	private int m_iServerRunningMode = -1;		// -1: 확인중, 0: 정상, 1: 점검, 101: 새 버전, 그 외: 에러 코드
	private string m_stInspectFinishTime = string.Empty;
	private bool m_bAggrementPass = false;
	private int m_iLoggedinMode = -1;			// -1: 로그인 필요, 0: 로그인중, 1: 게스트, 2: 회원
	private int m_iTotalCash = 0;
	private int m_iLastVersion = APP_VERSION;
	private int m_iMinVersion = APP_VERSION;
	private int m_iReadyUnityAD = 0;
	private int m_iLunchingEvent = 0;
	private List<CashItem> m_listCashItem = new List<CashItem>();
	private string m_stDebugMessage = string.Empty;

	public int m_iCashItemIndex = 0;

	public static AObsanorPlatform R()
	{
		return ms_kInstance;
	}

	void Awake()
	{
		if(null != ms_kInstance && this != ms_kInstance)
		{
			Destroy(gameObject);
			return;
		}
		ms_kInstance = this;
		DontDestroyOnLoad(gameObject);
	}

	// 단말의 언어, 국가는 AJavaPlugin 의 Awake 가 읽으므로 모든 Awake 다음에 SDK 를 초기화한다.
	void Start()
	{
		string stLanguage = (null != AJavaPlugin.R()) ? AJavaPlugin.R().GetLanguage() : "en";
		string stCountry = (null != AJavaPlugin.R()) ? AJavaPlugin.R().GetCountry() : "US";

		// SDK 는 처음 찾은 MonoBehaviour 로 통신하므로 씬이 바뀌어도 남는 이 오브젝트에서 먼저 만든다.
		Client.instance.Init(gameObject, CLIENT_APP_ID, CLIENT_APP_SECRETE, true, stLanguage, 0, stCountry, Debug.isDebugBuild);
		BillingClient.instance.init(CLIENT_APP_ID, BILLING_PUBLIC_KEY, Debug.isDebugBuild);
	}

	#region 설정, 점검
	public IEnumerator GetConfigFile()
	{
		WWW www = new WWW("http://" + Client.instance.GetAppDomain() + "/Config/" + CLIENT_APP_ID + ".json");
		yield return www;

		if(null != www.error)
		{
			m_stDebugMessage = "Config : " + www.error;
			yield break;
		}

		try
		{
			JSONNode kConfig = JSONNode.Parse(www.text);
			m_iLastVersion = ConfigValue(kConfig, "LastVersion", APP_VERSION);
			m_iMinVersion = ConfigValue(kConfig, "MinVersion", APP_VERSION);
			m_iReadyUnityAD = ConfigValue(kConfig, "UnityAD", 0);
			m_iLunchingEvent = ConfigValue(kConfig, "LunchingEvent", 0);
		}
		catch(Exception e)
		{
			m_stDebugMessage = "Config : " + e.Message;
		}
	}

	int ConfigValue(JSONNode kConfig, string stKey, int iDefault)
	{
		int iValue;
		return int.TryParse(kConfig[stKey].Value, out iValue) ? iValue : iDefault;
	}

	public void CheckInspect()
	{
		m_iServerRunningMode = -1;
		Client.instance.CheckInspect(OnInspectSuccess, OnInspectFail);
	}

	void OnInspectSuccess(SPGResult kResult)
	{
		if("1" == kResult.Result)
		{
			string[] stSplit = kResult.ExtraValue.Split('|');
			m_stInspectFinishTime = (stSplit.Length > 1) ? stSplit[1] : string.Empty;
			m_iServerRunningMode = 1;
		}
		else
		{
			m_iServerRunningMode = (APP_VERSION < m_iMinVersion) ? 101 : 0;
		}
	}

	void OnInspectFail(SPGResult kResult)
	{
		int iCode;
		int.TryParse(kResult.ExtraValue.Split('|')[0], out iCode);
		iCode = Math.Abs(iCode);
		m_iServerRunningMode = (iCode <= 1) ? 99 : iCode;
		m_stDebugMessage = "Inspect : " + kResult.ExtraValue;
	}

	public int GetServerRunningMode()
	{
		return m_iServerRunningMode;
	}

	public string GetInspectFinishTime()
	{
		return m_stInspectFinishTime.PadRight(12, '0');
	}

	public int GetMarketUpdate()
	{
		return (APP_VERSION < m_iLastVersion) ? 1 : 0;
	}

	public int GetReadyUnityAD()
	{
		return m_iReadyUnityAD;
	}

	public int GetLunchingEvent()
	{
		return m_iLunchingEvent;
	}

	public int GetAppVersion()
	{
		return APP_VERSION;
	}
	#endregion

	#region 약관
	public void ShowAggrement()
	{
		if(1 == PlayerPrefs.GetInt(AGGREMENT_KEY, 0))
		{
			m_bAggrementPass = true;
			return;
		}
		Client.instance.Agreement(OnAgreementSuccess, OnAgreementFail);
	}

	void OnAgreementSuccess(SPGResult kResult)
	{
		PlayerPrefs.SetInt(AGGREMENT_KEY, 1);
		m_bAggrementPass = true;
	}

	void OnAgreementFail(SPGResult kResult)
	{
		m_stDebugMessage = "Aggrement : " + kResult.Result;
		Application.Quit();
	}

	public bool IsAggrementPass()
	{
		return m_bAggrementPass;
	}
	#endregion

	#region 로그인
	void SetLoginCallBack()
	{
		m_iLoggedinMode = 0;
		Client.instance.OnResponseLoginSuccess = OnLoginSuccess;
		Client.instance.OnResponseLoginFail = OnLoginFail;
	}

	public void TryAutoLogin()
	{
		string stLastLogin = PlayerPrefs.GetString("GardeVioLastLogin", string.Empty);
		if(string.IsNullOrEmpty(stLastLogin) || !PlayerPrefs.HasKey(stLastLogin))
		{
			m_iLoggedinMode = -1;
			return;
		}
		SetLoginCallBack();
		Client.instance.Login();
	}

	public void GuestLogin()
	{
		SetLoginCallBack();
		Client.instance.GuestRegisterLogin();
	}

	public void ObsanorLogin()
	{
		SetLoginCallBack();
		Client.instance.Login();
	}

	void OnLoginSuccess(SPGResult kResult)
	{
		GardeVio.Entity.UserInfo kUser = Client.instance.GetLoginUserInfo();

		GardeVio.Entity.Common kData = new GardeVio.Entity.Common();
		kData.UserType = kUser.UserType;
		kData.UserID = kUser.UserID;
		kData.CharacterName = GetNickName();
		Client.instance.GameRegister(kData, OnGameRegister, OnGameRegister);

		RequestBalance();
	}

	void OnGameRegister(SPGResult kResult)
	{
		m_stDebugMessage = "GameRegister : " + kResult.Result;
		m_iLoggedinMode = ("4" == Client.instance.GetLoginUserInfo().UserType) ? 1 : 2;
	}

	void OnLoginFail(SPGResult kResult)
	{
		m_stDebugMessage = "Login : " + kResult.Result + " " + kResult.ExtraValue;
		m_iLoggedinMode = -1;
	}

	public int GetLoggedinMode()
	{
		return m_iLoggedinMode;
	}

	public void LogOut()
	{
		Client.instance.LogOut(OnLogOut, null);
	}

	void OnLogOut(SPGResult kResult)
	{
		m_iLoggedinMode = -1;
		m_iTotalCash = 0;
		m_listCashItem.Clear();
		Application.LoadLevel(0);
	}

	public string GetUserID()
	{
		return Client.instance.GetLoginUserInfo().UserID;
	}

	public string GetNickName()
	{
		return GetUserID();
	}

	public string GetPrefKey(string stKey)
	{
		return GetUserID() + stKey;
	}

	public void SyncServerTime(bool bDebugMessage, bool bRetry)
	{
		Client.instance.CurrentUTCTime(
			delegate(SPGResult kResult) { if(bDebugMessage) m_stDebugMessage = "ServerTime : " + kResult.ExtraValue; },
			delegate(SPGResult kResult) { if(bRetry) SyncServerTime(bDebugMessage, false); });
	}

	public void DebugMessage(UILabel kLabel)
	{
		if(null != kLabel)
			kLabel.text = m_stDebugMessage;
	}

	void OnResultMessage(SPGResult kResult)
	{
		m_stDebugMessage = kResult.Result + " " + kResult.ExtraValue;
	}
	#endregion

	#region 결제
	GardeVio.Entity.Common BillingData()
	{
		GardeVio.Entity.UserInfo kUser = Client.instance.GetLoginUserInfo();
		GardeVio.Entity.Common kData = new GardeVio.Entity.Common();
		kData.UserType = kUser.UserType;
		kData.UserID = kUser.UserID;
		return kData;
	}

	public void RequestBillingItemList()
	{
		if(0 < m_listCashItem.Count)
			return;
		// 목록 요청은 스토어에 남은 (소비되지 않은) 결제를 다시 청구하므로 결제 결과를 받을 곳을 둔다.
		BillingClient.instance.OnResponsePurchaseConsumableProductSuccess = OnPurchaseSuccess;
		BillingClient.instance.OnResponsePurchaseConsumableProductFail = OnPurchaseFail;
		BillingClient.instance.productList(BillingData(), OnProductList, OnResultMessage);
	}

	void OnProductList(List<IAPProduct> listProduct)
	{
		m_listCashItem.Clear();
		foreach(IAPProduct kProduct in listProduct)
		{
			CashItem kItem = new CashItem();
			kItem.m_stItemCode = kProduct.productId;
			kItem.m_stPrice = kProduct.price;
			kItem.m_stCurrencySymbol = kProduct.currencySymbol;
			m_listCashItem.Add(kItem);
		}
	}

	public List<CashItem> GetCashItemList()
	{
		return m_listCashItem;
	}

	public bool IsPackage(string stItemCode)
	{
		int iIndex = m_listCashItem.FindIndex(kItem => kItem.m_stItemCode == stItemCode);
		if(iIndex < 0)
			return false;
		m_iCashItemIndex = iIndex;
		return true;
	}

	public void Purchase(string stItemCode, string stPrice)
	{
		GardeVio.Entity.Common kData = BillingData();
		kData.ProductID = stItemCode;
		kData.Amount = stPrice;
		BillingClient.instance.purchase(kData, OnPurchaseSuccess, OnPurchaseFail);
	}

	void OnPurchaseSuccess(SPGResult kResult, IAPPurchase kPurchase)
	{
		if(UISingletone<PageCashNotice>.Instance)
			UISingletone<PageCashNotice>.Instance.CallBack(false, StringTable.Instance["UIL_Buy_Suc"].Convert());
		OnBillingSuccess(true);
	}

	void OnPurchaseFail(SPGResult kResult)
	{
		m_stDebugMessage = "Purchase : " + kResult.Result + " " + kResult.ExtraValue;
		if(UISingletone<ProductCallBack>.Instance)
			UISingletone<ProductCallBack>.Instance.ReSetCallBack();
		if(UISingletone<PageCashNotice>.Instance)
			UISingletone<PageCashNotice>.Instance.CallBack(false, StringTable.Instance["UIL_Buy_Fail"].Convert());
	}

	// 캐시 차감 (stAmount 는 "-5" 처럼 음수). bSkipCallBack 이면 ProductCallBack 지급을 하지 않는다.
	public void BillingApply(string stItemCode, string stItemName, string stAmount, bool bSkipCallBack = false)
	{
		GardeVio.Entity.Common kData = BillingData();
		kData.ItemNo = stItemCode;
		kData.ItemName = stItemName;
		kData.Amount = stAmount;
		BillingClient.instance.BillingApply(kData, delegate(SPGResult kResult) { OnBillingSuccess(!bSkipCallBack); }, OnBillingFail);
	}

	// 캐시 지급 (보상).
	public void BillingBonus(int iAmount, string stDate, string stBonusType, bool bSkipCallBack = false)
	{
		GardeVio.Entity.Common kData = BillingData();
		kData.Amount = iAmount.ToString();
		kData.OrderNum = stDate;
		kData.BonusType = stBonusType;
		BillingClient.instance.BillingBonus(kData, delegate(SPGResult kResult) { OnBillingSuccess(!bSkipCallBack); }, OnBillingFail);
	}

	void OnBillingSuccess(bool bCallBack)
	{
		RequestBalance();
		if(bCallBack && UISingletone<ProductCallBack>.Instance)
			UISingletone<ProductCallBack>.Instance.BuyProductCallBack();
	}

	void OnBillingFail(SPGResult kResult)
	{
		m_stDebugMessage = "Billing : " + kResult.Result + " " + kResult.ExtraValue;
		if(UISingletone<ProductCallBack>.Instance)
			UISingletone<ProductCallBack>.Instance.ReSetCallBack();
		if(UISingletone<PageNotice>.Instance)
			UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_Buy_Fail"].Convert());
	}

	void RequestBalance()
	{
		BillingClient.instance.BillingBalance(BillingData(), OnBalance, OnResultMessage);
	}

	void OnBalance(SPGResult kResult)
	{
		string[] stSplit = kResult.ExtraValue.Split('|');
		int iCash;
		if(stSplit.Length > 1 && int.TryParse(stSplit[1], out iCash))
			m_iTotalCash = iCash;
	}

	public int GetTotalCash()
	{
		return m_iTotalCash;
	}
	#endregion

	#region 플랫폼 링크
	public void OpenMarket()
	{
		Application.OpenURL(MARKET_URL);
	}

	public void OpenCommunity()
	{
		Application.OpenURL(COMMUNITY_URL);
	}

	public void OpenServiceCenter()
	{
		Application.OpenURL(SERVICE_CENTER_URL);
	}

	public void GetEventBanner()
	{
		Client.instance.GetEventBanner(OnResultMessage, OnResultMessage);
	}

	public void ShowLeaderboardUI()
	{
		Client.instance.ShowAllLeaderBoards();
	}

	public void ShowAchievementUI()
	{
		Client.instance.ShowAchievements();
	}

	public void ShowQuestUI()
	{
		Client.instance.ShowQuests(OnResultMessage);
	}

	public void UnlockAchievement(string stAchievementID)
	{
		Client.instance.UnlockAchievement(stAchievementID);
	}
	#endregion
}
