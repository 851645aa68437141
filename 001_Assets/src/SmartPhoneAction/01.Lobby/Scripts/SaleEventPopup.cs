/*
 * Shows the lobby sale-pack popup for a pack step and starts its purchase. SaleEventShow looks up
 * the shop row keyed 50000 plus the step and fills either the main panel or the second "_Start"
 * panel with the reward weapon, discount and store price. It records the purchase parameters in
 * fields and may store the offer's start time and duration in PlayerPrefs. The RemindTime
 * coroutines then count down from those stored values once a second. The buy handlers wired in
 * Init read the recorded fields, register a reward callback and call the platform purchase, so
 * SaleEventShow must run before a buy click for those fields to be filled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One popup holds two panels: the unprefixed fields drive the main panel and the "_Start" fields
/// drive the second, and each panel keeps its own purchase parameters and countdown.
/// </summary>
public class SaleEventPopup : UISingletone<SaleEventPopup> {
	[SerializeField]
	private UILabel m_klabelTitle;
	[SerializeField]
	private UILabel m_klabelDesc;
	[SerializeField]
	private UILabel m_klabelLimitDesc;
	[SerializeField]
	private UILabel m_klabelOFF;
	[SerializeField]
	private UILabel m_klabelPrice;
	[SerializeField]
	private UILabel m_klabelTime;
	[SerializeField]
	private UIButton m_kBtnBuy;
	[SerializeField]
	private UIButton m_kBtnCancle;
	[SerializeField]
	private GameObject m_kWeaponSet;
	[SerializeField]
	private UISprite m_kspriteWeapon;
	[SerializeField]
	private UISprite m_kspriteWeaponType;
	[SerializeField]
	private UILabel m_klabelWeapon;

	[SerializeField]
	private UILabel m_klabelRewardGold;
	[SerializeField]
	private UILabel m_klabelRewardCash;
	[SerializeField]
	private GameObject m_kDiaSet;
	[SerializeField]
	private UILabel m_klabelDiamond;

	/// <summary>
	/// Store cash items from the platform, refreshed on every SaleEventShow call and indexed by
	/// m_iCashItemIndex, which is copied from the platform right after IsPackage returns true.
	/// </summary>
	List<CashItem> m_kCashList;
	int m_iCashItemIndex;

	/// <summary>
	/// Purchase parameters for the main panel's buy button, set by SaleEventShow and read by
	/// onClickItemBuy.
	/// </summary>
	string m_szType;
	string m_szItemCode;
	string m_szItemAmount;
	int iRewardItem;
	int iRewardGold;
	/// <summary>
	/// Offer start time and duration in seconds for the main panel's countdown. Both are read back
	/// from PlayerPrefs, so a reshow with bSave false resumes the stored timer instead of
	/// restarting it; if no time is stored, kSaveTime keeps its earlier value.
	/// </summary>
	System.DateTime kSaveTime;
	int iDisplayTime;


	//3번째 한정제공팩
	[SerializeField]
	private GameObject m_kObj_Group;
	[SerializeField]
	private GameObject m_kObj_Start_Group;
	[SerializeField]
	private GameObject m_kObj_Back;
	[SerializeField]
	private GameObject m_kObj_Start_Back;
	
	[SerializeField]
	private UILabel m_klabel_StartTitle;
	[SerializeField]
	private UILabel m_klabel_StartDesc;
	[SerializeField]
	private UILabel m_klabel_StartLimitDesc;
	[SerializeField]
	private UILabel m_klabel_StartOFF;
	[SerializeField]
	private UILabel m_klabel_StartPrice;
	[SerializeField]
	private UILabel m_klabel_StartTime;
	[SerializeField]
	private UIButton m_kBtn_StartBuy;
	[SerializeField]
	private GameObject m_kWeapon_StartSet;
	[SerializeField]
	private UISprite m_ksprite_StartWeapon;
	[SerializeField]
	private UISprite m_ksprite_StartWeaponType;
	[SerializeField]
	private UILabel m_klabel_StartWeapon;
	
	[SerializeField]
	private UILabel m_klabel_StartRewardGold;
	[SerializeField]
	private UILabel m_klabel_StartRewardCash;
	
	/// <summary>
	/// The same purchase and countdown state for the second panel, read by onClickItemBuy_Start and
	/// RemindTime_Start.
	/// </summary>
	string m_sz_StartType;
	string m_sz_StartItemCode;
	string m_sz_StartItemAmount;
	int i_StartRewardItem;
	int i_StartRewardGold;
	System.DateTime k_StartSaveTime;
	int i_StartDisplayTime;
	/// <summary>
	/// Last pack step shown, -1 until SaleEventShow runs; both buy handlers pass iIndex+1 to the
	/// reward callback, so step 4 becomes 5.
	/// </summary>
	int iIndex = -1;

	/// <summary>
	/// Binds the buttons through EventDelegate by method name, so renaming onClickItemBuy,
	/// onClickItemBuy_Start or CloseMethod breaks the binding without a compile error. It must run
	/// before the buttons respond.
	/// </summary>
	void Init()
	{
		EventDelegate kDelegate = new EventDelegate(this, "onClickItemBuy");
		EventDelegate.Add(m_kBtnBuy.onClick, kDelegate);

		kDelegate = new EventDelegate( this, "onClickItemBuy_Start");
		EventDelegate.Add(m_kBtn_StartBuy.onClick, kDelegate);
		
		kDelegate = new EventDelegate(this, "CloseMethod");
		EventDelegate.Add(m_kBtnCancle.onClick, kDelegate);
	}


	/// <summary>
	/// Steps 5 and 6 show limited weapon packs with no gold or diamond reward and no timer, while
	/// steps 0 to 4 show timed sale packs. With bSave true, the pack is marked as started: steps 1
	/// to 4 set their EventPack flag and the start time is written, so the countdown begins now.
	/// </summary>
	public void SaleEventShow(int iPackStep, bool bSave = false)
	{
		iIndex = iPackStep;
		m_kCashList = AObsanorPlatform.R().GetCashItemList();
		if(iPackStep > 4)
		{
			if(iPackStep == 5)//세번째 팩
			{
				// Step 5 moves the main group, shows the second group and its background, and
				// hides the main background.
				m_kObj_Group.transform.localPosition = new Vector3(-86.33f, 0, 0);
				m_kObj_Start_Group.gameObject.SetActive(true);
				m_kObj_Back.gameObject.SetActive(false);
				m_kObj_Start_Back.gameObject.SetActive(true);

				// Pack rows are keyed 50000 plus the step, so step 5 reads row 50005.
				ShopTable.ShopElement kElement = MonoSingletone<TableIndex>.Instance.tableShop[50000+iPackStep];
				// Nothing is shown unless the platform reports this item code as a package, and
				// the cash index is read from the platform only after this check.
				if(AObsanorPlatform.R().IsPackage(kElement.ItemCode.ToString()))
				{
					m_iCashItemIndex = AObsanorPlatform.R().m_iCashItemIndex;
					WeaponTable.WeaponInfo kWeaponInfo = MonoSingletone<TableIndex>.Instance.tableWeapon[kElement.RewardItem1];
					m_ksprite_StartWeapon.spriteName = kWeaponInfo.namePrefab;					
					m_ksprite_StartWeaponType.spriteName = "icon_weapon"+kWeaponInfo.typeWeapon;
					m_klabel_StartWeapon.text = StringTable.Instance[kWeaponInfo.nameId];

					m_klabel_StartRewardGold.gameObject.SetActive(false);
					m_klabel_StartRewardCash.gameObject.SetActive(false);

					m_klabel_StartOFF.text = kElement.DiscountRate.ToString()+"%";
					m_klabel_StartTitle.text = StringTable.Instance[kElement.Desc];
					m_klabel_StartLimitDesc.text = StringTable.Instance[kWeaponInfo.textDesc];
					m_klabel_StartLimitDesc.gameObject.SetActive(true);
					m_klabel_StartDesc.gameObject.SetActive(false);
					// An owned reward weapon turns the offer into a locked "Sold Out" entry
					// instead of hiding it.
					if(MonoSingletone<PlayInformation>.Instance.HaveGun(kElement.RewardItem1))
					{
						m_klabel_StartPrice.text = "Sold Out";
						m_kBtn_StartBuy.transform.FindChild("Sprite/Lock").gameObject.SetActive(true);
						m_kBtn_StartBuy.enabled = false;
					}
					else
					{
						m_klabel_StartPrice.text = string.Format("{0}{1}", m_kCashList[m_iCashItemIndex].m_stCurrencySymbol, m_kCashList[m_iCashItemIndex].m_stPrice);
						m_kBtn_StartBuy.transform.FindChild("Sprite/Lock").gameObject.SetActive(false);
						m_kBtn_StartBuy.enabled = true;
					}
					
					m_sz_StartType = "WeaponLimitEvent";
					m_sz_StartItemCode = m_kCashList[m_iCashItemIndex].m_stItemCode;
					m_sz_StartItemAmount = m_kCashList[m_iCashItemIndex].m_stPrice;
					i_StartRewardItem = kElement.RewardItem1;
					m_klabel_StartTime.gameObject.SetActive(false);
					IsShow = true;
					MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<SaleEventPopup>.Instance);
				}
			}
			else if(iPackStep == 6) //4번째 팩
			{
				// Unlike step 5, this branch fills the main panel without repositioning or
				// toggling the groups.
				ShopTable.ShopElement kElement = MonoSingletone<TableIndex>.Instance.tableShop[50000+iPackStep];
				if(AObsanorPlatform.R().IsPackage(kElement.ItemCode.ToString()))
				{
					m_iCashItemIndex = AObsanorPlatform.R().m_iCashItemIndex;
					WeaponTable.WeaponInfo kWeaponInfo = MonoSingletone<TableIndex>.Instance.tableWeapon[kElement.RewardItem1];
					m_kspriteWeapon.spriteName = kWeaponInfo.namePrefab;					
					m_kspriteWeaponType.spriteName = "icon_weapon"+kWeaponInfo.typeWeapon;
					m_klabelWeapon.text = StringTable.Instance[kWeaponInfo.nameId];

					m_klabelRewardGold.gameObject.SetActive(false);
					m_klabelRewardCash.gameObject.SetActive(false);
					
					m_klabelOFF.text = kElement.DiscountRate.ToString()+"%";
					m_klabelTitle.text = StringTable.Instance[kElement.Desc];
					m_klabelLimitDesc.text = StringTable.Instance[kWeaponInfo.textDesc];
					m_klabelLimitDesc.gameObject.SetActive(true);
					m_klabelDesc.gameObject.SetActive(false);
					if(MonoSingletone<PlayInformation>.Instance.HaveGun(kElement.RewardItem1))
					{
						m_klabelPrice.text = "Sold Out";
						m_kBtnBuy.transform.FindChild("Sprite/Lock").gameObject.SetActive(true);
						m_kBtnBuy.enabled = false;
					}
					else
					{
						m_klabelPrice.text = string.Format("{0}{1}", m_kCashList[m_iCashItemIndex].m_stCurrencySymbol, m_kCashList[m_iCashItemIndex].m_stPrice);
						m_kBtnBuy.transform.FindChild("Sprite/Lock").gameObject.SetActive(false);
						m_kBtnBuy.enabled = true;
					}
					
					m_szType = "WeaponLimitEvent";
					m_szItemCode = m_kCashList[m_iCashItemIndex].m_stItemCode;
					m_szItemAmount = m_kCashList[m_iCashItemIndex].m_stPrice;
					iRewardItem = kElement.RewardItem1;
					m_klabelTime.gameObject.SetActive(false);					
					IsShow = true;
					MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<SaleEventPopup>.Instance);
				}
			}
		}
		else
		{
			if(iPackStep == 4)
			{
				// With bSave, step 4 first starts the first pack (row 50000) on the second panel
				// with its own timer, then falls through to the common path below for row 50004 on
				// the main panel.
				if(bSave)
				{
					ShopTable.ShopElement kElement1 = MonoSingletone<TableIndex>.Instance.tableShop[50000];
					// If the player already owns the first pack's weapon, EventPack0 is cleared
					// and the method returns at once, skipping row 50004 and the final
					// CheckEnablePack.
					if(MonoSingletone<PlayInformation>.Instance.HaveGun(kElement1.RewardItem1))
					{
						MonoSingletone<PlayInformation>.Instance.EventPack0 = 0;
						return;
					}
					if(AObsanorPlatform.R().IsPackage(kElement1.ItemCode.ToString()))
					{
						m_iCashItemIndex = AObsanorPlatform.R().m_iCashItemIndex;
						WeaponTable.WeaponInfo kWeaponInfo = MonoSingletone<TableIndex>.Instance.tableWeapon[kElement1.RewardItem1];
						m_ksprite_StartWeapon.spriteName = kWeaponInfo.namePrefab;					
						m_ksprite_StartWeaponType.spriteName = "icon_weapon"+kWeaponInfo.typeWeapon;
						m_klabel_StartWeapon.text = StringTable.Instance[kWeaponInfo.nameId];
						
						m_klabel_StartRewardGold.gameObject.SetActive(true);
						m_klabel_StartRewardCash.gameObject.SetActive(true);
						m_klabel_StartRewardGold.text = kElement1.RewardGold.ToString();
						m_klabel_StartRewardCash.text = kElement1.RewardDiamond.ToString();
						
						m_klabel_StartOFF.text = kElement1.DiscountRate.ToString()+"%";
						m_klabel_StartTitle.text = StringTable.Instance[kElement1.Desc];					
						m_klabel_StartPrice.text = string.Format("{0}{1}", m_kCashList[m_iCashItemIndex].m_stCurrencySymbol, m_kCashList[m_iCashItemIndex].m_stPrice);
						m_klabel_StartLimitDesc.gameObject.SetActive(false);
						m_klabel_StartDesc.gameObject.SetActive(true);
						m_kBtn_StartBuy.enabled = true;
						m_kBtn_StartBuy.transform.FindChild("Sprite/Lock").gameObject.SetActive(false);
						
						m_sz_StartType = "WeaponSaleEvent";
						m_sz_StartItemCode = m_kCashList[m_iCashItemIndex].m_stItemCode;
						m_sz_StartItemAmount = m_kCashList[m_iCashItemIndex].m_stPrice;
						i_StartRewardItem = kElement1.RewardItem1;
						i_StartRewardGold = kElement1.RewardGold;
						
						// The start time is stored as DateTime.ToBinary text in the invariant
						// culture under "<userID>_Pack0", and the duration string under
						// "<userID>_Pack0_Display"; the read below parses the same format back.
						string szKey = AObsanorPlatform.R().GetUserID() + "_Pack0";
						PlayerPrefs.SetString(szKey, System.DateTime.Now.ToBinary().ToString(System.Globalization.CultureInfo.InvariantCulture));
						
						szKey = AObsanorPlatform.R().GetUserID() + "_Pack0_Display";
						PlayerPrefs.SetString(szKey, kElement1.DisplayTime);
						
						MonoSingletone<PlayInformation>.Instance.Save(false);
						// DisplayTime is numeric text holding seconds, and Convert.ToInt32 throws
						// on non-numeric text.
						i_StartDisplayTime = System.Convert.ToInt32(kElement1.DisplayTime);
						// Reading back the value just written gives this path the same parse as a
						// reshow. "None" means nothing is stored, and a failed parse leaves
						// k_StartSaveTime unchanged.
						string szData = PlayerPrefs.GetString(AObsanorPlatform.R().GetUserID() + "_Pack0", "None");
						if (szData != "None"){
							long lBinary;
							if(long.TryParse(szData, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out lBinary))
								k_StartSaveTime = System.DateTime.FromBinary(lBinary);
						}
						IsShow = true;
						MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<SaleEventPopup>.Instance);
						m_klabel_StartTime.gameObject.SetActive(true);
						// The coroutine is started by its name string, so that name must match the
						// method.
						StartCoroutine("RemindTime_Start");
					}
				}
			}
			
			// Common path for steps 0 to 4: row 50000 plus the step, so step 2 reads 50002.
			ShopTable.ShopElement kElement = MonoSingletone<TableIndex>.Instance.tableShop[50000 + iPackStep];			
			// Owning the reward weapon retires the pack: its EventPack flag is cleared, the top
			// bar rechecks its pack buttons and nothing is shown.
			if(MonoSingletone<PlayInformation>.Instance.HaveGun(kElement.RewardItem1))
			{
				switch(iPackStep)
				{
				case 0: MonoSingletone<PlayInformation>.Instance.EventPack0 = 0;		break;
				case 1: MonoSingletone<PlayInformation>.Instance.EventPack1 = 0;		break;
				case 2: MonoSingletone<PlayInformation>.Instance.EventPack2 = 0;		break;
				case 3: MonoSingletone<PlayInformation>.Instance.EventPack3 = 0;		break;
				case 4: MonoSingletone<PlayInformation>.Instance.EventPack4 = 0;		break;
				}
				
				UISingletone<BarTop>.Instance.CheckEnablePack();
				return;
			}
			
			if(AObsanorPlatform.R().IsPackage(kElement.ItemCode.ToString()))
			{
				// Sale packs use the main group alone, with the second group and its background
				// hidden.
				m_kObj_Group.transform.localPosition = new Vector3(-378.82f, 0, 0);
				m_kObj_Start_Group.gameObject.SetActive(false);
				m_kObj_Back.gameObject.SetActive(true);
				m_kObj_Start_Back.gameObject.SetActive(false);

				m_iCashItemIndex = AObsanorPlatform.R().m_iCashItemIndex;
				WeaponTable.WeaponInfo kWeaponInfo = MonoSingletone<TableIndex>.Instance.tableWeapon[kElement.RewardItem1];
				m_kspriteWeapon.spriteName = kWeaponInfo.namePrefab;				
				m_kspriteWeaponType.spriteName = "icon_weapon"+kWeaponInfo.typeWeapon;
				m_klabelWeapon.text = StringTable.Instance[kWeaponInfo.nameId];
				
				m_klabelRewardGold.gameObject.SetActive(true);
				m_klabelRewardCash.gameObject.SetActive(true);
				m_klabelRewardGold.text = kElement.RewardGold.ToString();
				m_klabelRewardCash.text = kElement.RewardDiamond.ToString();

				m_klabelOFF.text = kElement.DiscountRate.ToString()+"%";
				m_klabelTitle.text = StringTable.Instance[kElement.Desc];				
				m_klabelPrice.text = string.Format("{0}{1}", m_kCashList[m_iCashItemIndex].m_stCurrencySymbol, m_kCashList[m_iCashItemIndex].m_stPrice);
				m_klabelLimitDesc.gameObject.SetActive(false);
				m_klabelDesc.gameObject.SetActive(true);
				m_kBtnBuy.enabled = true;
				m_kBtnBuy.transform.FindChild("Sprite/Lock").gameObject.SetActive(false);
				
				m_szType = "WeaponSaleEvent";
				m_szItemCode = m_kCashList[m_iCashItemIndex].m_stItemCode;
				m_szItemAmount = m_kCashList[m_iCashItemIndex].m_stPrice;
				iRewardItem = kElement.RewardItem1;
				iRewardGold = kElement.RewardGold;
				if(bSave)
				{
					// Step 0 has no case, so it stores a start time without setting a flag. Step 4
					// also sets EventPack0 and switches back to the two-group layout, so the row
					// 50000 panel filled above stays visible.
					switch(iPackStep)
					{
					case 1:						
						MonoSingletone<PlayInformation>.Instance.EventPack1 = 1;						
						break;
					case 2:						
						MonoSingletone<PlayInformation>.Instance.EventPack2 = 1;						
						break;
					case 3:						
						MonoSingletone<PlayInformation>.Instance.EventPack3 = 1;						
						break;
					case 4:
						MonoSingletone<PlayInformation>.Instance.EventPack0 = 1;
						MonoSingletone<PlayInformation>.Instance.EventPack4 = 1;
						m_kObj_Group.transform.localPosition = new Vector3(-86.33f, 0, 0);
						m_kObj_Start_Group.gameObject.SetActive(true);
						m_kObj_Back.gameObject.SetActive(false);
						m_kObj_Start_Back.gameObject.SetActive(true);
						break;
					}
					
					// For example, step 2 writes "<userID>_Pack2" and "<userID>_Pack2_Display".
					string szKey = AObsanorPlatform.R().GetUserID() + "_Pack"+iPackStep;
					PlayerPrefs.SetString(szKey, System.DateTime.Now.ToBinary().ToString(System.Globalization.CultureInfo.InvariantCulture));

					szKey = AObsanorPlatform.R().GetUserID() + "_Pack"+iPackStep+"_Display";
					PlayerPrefs.SetString(szKey, kElement.DisplayTime);

					MonoSingletone<PlayInformation>.Instance.Save(false);
				}				
				iDisplayTime = System.Convert.ToInt32(kElement.DisplayTime);
				// This is read back even without bSave, so a later show keeps counting from the
				// stored start.
				string szData = PlayerPrefs.GetString(AObsanorPlatform.R().GetUserID() + "_Pack"+iPackStep, "None");
				if (szData != "None"){
					long lBinary;
					if(long.TryParse(szData, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out lBinary))
						kSaveTime = System.DateTime.FromBinary(lBinary);
				}
				IsShow = true;
				MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<SaleEventPopup>.Instance);
				m_klabelTime.gameObject.SetActive(false);
				StartCoroutine("RemindTime");
			}
			
			// Every step 0 to 4 that gets here runs this, whether or not a panel was shown: the
			// weapon reward set is turned on and the diamond set off.
			m_kWeaponSet.SetActive(true);
			m_kDiaSet.SetActive(false);
		}

		// Steps 0 to 6 reach this unless they took one of the early returns above.
		UISingletone<BarTop>.Instance.CheckEnablePack();
	}

	/// <summary>
	/// Registers the reward callback with the main panel's stored type, weapon and gold, then
	/// starts the store purchase with the stored item code and price. When offline, it only shows a
	/// network error and leaves IsShow unchanged.
	/// </summary>
	void onClickItemBuy()
	{
		MonoSingletone<PlayInformation>.Instance.LoginAuthCheck();

		UISingletone<BarTop>.Instance.CheckEnablePack();
		if(AJavaPlugin.R().IsOnline())
		{
			IsShow = false;
			MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
			UISingletone<ProductCallBack>.Instance.SetCallBack(m_szType, iRewardItem, iRewardGold, null, iIndex+1);
			AObsanorPlatform.R().Purchase(m_szItemCode, m_szItemAmount);
			UISingletone<PageCashNotice>.Instance.CallBack(true, string.Empty);		
		}
		else
			UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_Network_Error"], false, false);
	}

	/// <summary>
	/// Same flow as onClickItemBuy, but with the second panel's stored values; both handlers pass
	/// iIndex+1.
	/// </summary>
	void onClickItemBuy_Start()
	{
		MonoSingletone<PlayInformation>.Instance.LoginAuthCheck();
		
		UISingletone<BarTop>.Instance.CheckEnablePack();
		if(AJavaPlugin.R().IsOnline())
		{
			IsShow = false;
			MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
			UISingletone<ProductCallBack>.Instance.SetCallBack(m_sz_StartType, i_StartRewardItem, i_StartRewardGold, null, iIndex+1);
			AObsanorPlatform.R().Purchase(m_sz_StartItemCode, m_sz_StartItemAmount);
			UISingletone<PageCashNotice>.Instance.CallBack(true, string.Empty);		
		}
		else
			UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_Network_Error"], false, false);
	}

	/// <summary>
	/// Hides the popup and clears it as the lobby's current popup, without starting a purchase;
	/// Init binds it to the cancel button.
	/// </summary>
	void CloseMethod()
	{
		IsShow = false;
		MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
		UISingletone<BarTop>.Instance.CheckEnablePack();
	}

	/// <summary>
	/// Recomputes the remaining seconds every second from the stored start and duration, so the
	/// label follows wall-clock time. For example, a duration of 86400 with 3725 s elapsed gives
	/// 82675 s, shown as "22 : 57 : 55". The loop never exits on its own.
	/// </summary>
	IEnumerator RemindTime()
	{
		while(true)
		{
			double dTotalSecond = (System.DateTime.Now - kSaveTime).TotalSeconds;
			int iRemindTime = iDisplayTime - (int)dTotalSecond;
			m_klabelTime.text = string.Format("{0:D2} : {1:D2} : {2:D2}", (iRemindTime/3600), ((iRemindTime%3600)/60), ((iRemindTime%3600)%60));
			yield return new WaitForSeconds(1.0f);
		}
	}

	/// <summary>
	/// Same countdown for the second panel, computed from k_StartSaveTime and i_StartDisplayTime.
	/// </summary>
	IEnumerator RemindTime_Start()
	{
		while(true)
		{
			double dTotalSecond = (System.DateTime.Now - k_StartSaveTime).TotalSeconds;
			int iRemindTime = i_StartDisplayTime - (int)dTotalSecond;
			m_klabel_StartTime.text = string.Format("{0:D2} : {1:D2} : {2:D2}", (iRemindTime/3600), ((iRemindTime%3600)/60), ((iRemindTime%3600)%60));
			yield return new WaitForSeconds(1.0f);
		}
	}
}
