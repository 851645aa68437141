/*
 * Backs one shop entry whose buy button routes by item type. Energy and Gold items are paid with
 * in-game cash, so the click only checks energy room, network and balance, then opens a
 * confirmation notice that is handed this item. BuyItemEvent is the Energy and Gold follow-up: it
 * applies billing and stores the reward in ProductCallBack under the key its BuyProductCallBack
 * switch expects. Cash and SetItem items skip the balance check and go straight to the platform
 * purchase call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShopItemUi : MonoBehaviour 
{
	/// <summary>
	/// 구매 타입
	/// </summary>
	public string 			m_szType;

	// 결제 시 필요한 프로퍼티
	public string 			m_szItemCode;
	public string 			m_szItemName;
	public string 			m_szItemAmount;
	/// <summary>
	/// Price compared against the player's cash balance for Energy and Gold items; a balance below
	/// it stops the purchase.
	/// </summary>
	public int 				m_iItemPriceAmount;

	/// <summary>
	/// Used both to check that the energy fits and as the amount ProductCallBack later grants.
	/// </summary>
	public int 				m_iItemRewardAmount;
	public int 				m_iItemRewardAmount2;
	
	[SerializeField]
	public UILabel 			labelPrice = null;
	[SerializeField]
	public UILabel 			labelProduct = null;
	[SerializeField]
	public UILabel 			labelBonus = null;

	[SerializeField]
	public UILabel 			labelOFF = null;

	// 무기 인덱스 리스트 (상점에서 파는 무기)
	public List<int> 			iWeaponIndex;

	[SerializeField]
	public List<UILabel> 		labelWeapon = new List<UILabel>();
	[SerializeField]
	public List<UISprite>		spriteWeapon = new List<UISprite>();

	[SerializeField]
	public UILabel 			labelRewardGold = null;
	[SerializeField]
	public UILabel 			labelRewardCash = null;

	[SerializeField]
	public UIButton			BtnBuy = null;

	/// <summary>
	/// 초기화
	/// </summary>
	private void Init()
	{
		// 구매 메서드 바인딩
		EventDelegate evtClick 	= new EventDelegate(this, "BuyItem");
		
		// EventDelegate finds BuyItem by its name, so renaming that method breaks the button.
		EventDelegate.Add(BtnBuy.onClick, evtClick);
	}

	/// <summary>
	/// 상품 구매
	/// </summary>
	public void BuyItem()
	{
		MonoSingletone<PlayInformation>.Instance.LoginAuthCheck();

		switch ( m_szType )
		{
			case "Energy":

				// Energy alone is refused up front when the reward would not fit, before network
				// or cash are checked.
				if ( MonoSingletone<PlayInformation>.Instance.ApPlusAble( m_iItemRewardAmount ) == false ) 
				{
					UISingletone<PageNotice>.Instance.NoticeSet( StringTable.Instance["UIL_Buy_Fail"].Convert() );	// "구매에 실패 하였습니다.");
					return;
				}

				// Offline shows a network error; online with too little cash shows a no-cash
				// notice, e.g. price 30 against 25 cash; only online with enough cash opens the
				// confirmation.
				if ( AJavaPlugin.R().IsOnline() == true ) {
					if ( MonoSingletone<PlayInformation>.Instance.cash < m_iItemPriceAmount ) {
						UISingletone<PageNotice>.Instance.NoticeSet( StringTable.Instance["UIL_NoCash"].Convert() );
					}
					else {

						//구매 전 체크창
						UISingletone<PageEventNotice>.Instance.EventNoticeSet( StringTable.Instance["UIL_BuyCheck_Energy"], m_szType, this );
					}
				} else {
					UISingletone<PageNotice>.Instance.NoticeSet( StringTable.Instance["UIL_Network_Error"] );
				}
				
				break;

			case "Gold":

				if ( AJavaPlugin.R().IsOnline() == true ) {
					if ( MonoSingletone<PlayInformation>.Instance.cash < m_iItemPriceAmount ) {
						UISingletone<PageNotice>.Instance.NoticeSet( StringTable.Instance["UIL_NoCash"].Convert() );
					}
					else {

						//구매 전 체크창
						UISingletone<PageEventNotice>.Instance.EventNoticeSet( StringTable.Instance["UIL_BuyCheck_Gold"], m_szType, this );
					}
				} else {
					UISingletone<PageNotice>.Instance.NoticeSet( StringTable.Instance["UIL_Network_Error"] );
				}

				break;

			// Real-money items skip the cash check and pass the item code and amount directly to
			// the platform purchase.
			case "Cash":
				if ( AJavaPlugin.R().IsOnline() == true ) {
					AObsanorPlatform.R().Purchase( m_szItemCode, m_szItemAmount );

					/// 오류창이 뜰수 있으니 미리 꺼줌
					UISingletone<PageCashNotice>.Instance.CallBack( true );	
				} else {
					UISingletone<PageNotice>.Instance.NoticeSet( StringTable.Instance["UIL_Network_Error"] );
				}

				break;

			case "SetItem":
				if ( AJavaPlugin.R().IsOnline() == true ) {
					AObsanorPlatform.R().Purchase( m_szItemCode, m_szItemAmount );

					/// 오류창이 뜰수 있으니 미리 꺼줌
					UISingletone<PageCashNotice>.Instance.CallBack( true );	
				} else {
					UISingletone<PageNotice>.Instance.NoticeSet( StringTable.Instance["UIL_Network_Error"] );
				}
				
				break;
		}
	}

	/// <summary>
	/// 인 게임 에너지/골드 구매 콜백
	/// </summary>
	public void BuyItemEvent()
	{
		// Only Energy and Gold are handled; any other type leaves billing and ProductCallBack
		// untouched.
		switch ( m_szType )
		{
		case "Energy":

			AObsanorPlatform.R().BillingApply( m_szItemCode, m_szItemName, m_szItemAmount, false );
			// The key must match a case in ProductCallBack.BuyProductCallBack, which later grants
			// this amount and then resets the stored state.
			UISingletone<ProductCallBack>.Instance.SetCallBack( "BuyEnergy", m_iItemRewardAmount );
			
			break;
			
		case "Gold":

			AObsanorPlatform.R().BillingApply( m_szItemCode, m_szItemName, m_szItemAmount, false );
			UISingletone<ProductCallBack>.Instance.SetCallBack( "BuyGold", m_iItemRewardAmount );
			
			break;

		}
	}

}
