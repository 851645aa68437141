using UnityEngine;
using System.Text;
using System;
using System.Collections.Generic;

/// <summary>
/// 인앱 결제 후 콜백 
/// </summary>
public class ProductCallBack : UISingletone<ProductCallBack>
{
	public string	szCallBackType;	// 구매 정보 Arry Key 값

	private int				iValue1;
	private int				iValue2;
	private List<int>		iArrValue3;
	private int				iIndex;

	/// <summary>
	/// 초기화 
	/// </summary>
	private void Init() 
	{
		ReSetCallBack();
	}


	/// <summary>
	/// 구매 정보 Arry 셋팅
	/// </summary>
	/// <param name="szType">구매 타입</param>
	/// <param name="value1">지급량 1</param>
	/// <param name="value2">지급량 2</param>
	/// <param name="value3">무기 인덱스 Arry</param>
	/// <param name="index">구입후 각 씬별 하고싶은 Action 갑</param>
	public void SetCallBack( string szType, int value1 = 0, int value2 = 0, List<int> value3 = null, int index = 0 )
	{
		szCallBackType = szType;

		iValue1 = value1;
		iValue2 = value2;

		if ( value3 != null )
		{
			// The list is copied so later changes to the caller's list do not reach the pending
			// purchase. When value3 is null, the list from an earlier call is kept.
			iArrValue3 = new List<int>();

			for ( int i = 0 ; i < value3.Count ; i++ )
			{
				iArrValue3.Add( value3[i] );
			}
		}

		iIndex = index;
	}

	/// <summary>
	/// 구매 정보 리셋
	/// </summary>
	public void ReSetCallBack()
	{
		szCallBackType	= string.Empty;

		iValue1			= 0;
		iValue2			= 0;

		iArrValue3		= null;

		iIndex			= 0;

		// Every reset also re-enables the special armor buy button and resets the armor purchase
		// on PageSkill, whenever that page exists.
		if ( UISingletone<PageSkill>.Instance != null ) 
		{
			UISingletone<PageSkill>.Instance.btnBuyArmorSpecial.enabled = true;
			UISingletone<PageSkill>.Instance.BuyArmorReset();
		}
	}

	/// <summary>
	/// 인앱결제 정보(구매 정보)에 맞추어 각 구매 정보에 맞는 지급 처리 
	/// </summary>
	public void BuyProductCallBack()
	{
		// A type with no case here (empty, or "MedalReward" from StarRewardUi) grants nothing but
		// still reaches the reset below.
		switch ( szCallBackType )
		{
			// 구매 정보가 에너지 구매 라면...
			case "BuyEnergy":
				//인앱결제 전 저장된 에너지 프로퍼티.에너지 지급
				MonoSingletone<PlayInformation>.Instance.BuyEnergyCashCallBack( iValue1 );
				
				//캐쉬 구매 성공 이모션
				UISingletone<PageNotice>.Instance.NoticeSet( StringTable.Instance["UIL_Buy_Suc"].Convert() );
				
				break;

			// 구매 정보가 골드 구매 라면...
			case "BuyGold":
				//인앱결제 전 저장된 골드 프로퍼티.골드 지급
				MonoSingletone<PlayInformation>.Instance.BuyGoldCashCallBack( iValue1 );
				
				//캐쉬 구매 성공 이모션
				UISingletone<PageNotice>.Instance.NoticeSet( StringTable.Instance["UIL_GoldBuy_Suc"].Convert() );
				MonoSingletone<PlayInformation>.Instance.MoneyGetEffect( UISingletone<BarTop>.Instance.btnGold.transform );
				break;

			// 구매 정보가 무기 구매 라면..
			case "BuyWeapon":
				// 무기 지급
				MonoSingletone<PlayInformation>.Instance.BuyWeaponCashCallBack( iValue1 );

				// 무기 구매 성공 이모션
				UISingletone<PageNotice>.Instance.NoticeSet( StringTable.Instance["UIL_WeaponBuy_Suc"].Convert() );
				
				break;
			
			// 구매 정보가 무기 파츠 구매 라면..
			case "BuyWeaponParts":
				// 무기 파츠 성공시 //
				if ( iValue1 == 0 ) {
					UISingletone<GunPartsPopup>.Instance.EquipCallBack();
				}
				// 무기 파츠 구입 실패시 //
				else {
					UISingletone<GunPartsPopup>.Instance.ReSetCallBack();
				}
				break;

			case "BuySetItem":
				break;

			case "WeaponSaleEvent":
				break;

			case "BuyArmor":
				int iMin = MonoSingletone<TableIndex>.Instance.Config.MinCashMaterial;
				int iMax = MonoSingletone<TableIndex>.Instance.Config.MaxCashMaterial;

				int iArmorIndex = 0;
				// The int overload of Random.Range excludes the upper bound, so the amount is from
				// iMin to iMax - 1.
				int iArmorValue = UnityEngine.Random.Range( iMin, iMax );

				// 보유한 소재중 랜덤하게 하나 선택합니다.
				for ( int i = 0 ; i < 6 ; i++ ) 
				{
					// Random.Range(0, 59) gives 0..58, and dividing by 10 gives kinds 0..5. Kind 5
					// comes only from 50..58, so it is picked slightly less often.
					iArmorIndex = UnityEngine.Random.Range( 0, 59 ) / 10;

					if ( MonoSingletone<PlayInformation>.Instance.GetArmorLevel( (ArmorKind)iArmorIndex ) < MonoSingletone<PlayInformation>.Instance.Config.ArmorMaxLevel )
					{
						MonoSingletone<PlayInformation>.Instance.IncArmor( (ArmorKind)iArmorIndex, iArmorValue );

						break;
					}
				}

				MonoSingletone<PlayInformation>.Instance.Save( false );

				UISingletone<PageSkill>.Instance.BuyArmorReset();
				MonoSingletone<LobbyMain>.Instance.PopupShow( UISingletone<PopupBuyArmor>.Instance );
				UISingletone<PopupBuyArmor>.Instance.Set( iArmorIndex, iArmorValue );

				break;

			case "InfinityModeStart":
				UISingletone<PageInfiniteMode>.Instance.StartMode();
				break;
		}

		// Resetting after every type means a stored purchase is handled only once.
		ReSetCallBack();

		if ( UISingletone<PageEventNotice>.Instance.m_bRewardOK == true )
		{
			UISingletone<PageEventNotice>.Instance.m_bRewardOK = false;
		}
	}
}
