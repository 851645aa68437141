/*
 * Shows progress toward the current star reward step and lets the player claim it. Set reads the
 * player's step, looks up its star target and cash reward, and fills the count label, the gauge
 * and the button state. A click is guarded by m_bStarRewardOK and a network check; it subtracts
 * the target from the medal count, grants the cash bonus, records a "MedalReward" callback and
 * moves to the next step through RewardCallBack, which runs Set again.
 */
using UnityEngine;

/// <summary>
/// 스타 보상시스템 UI 
/// </summary>
public class StarRewardUi : UISingletone<StarRewardUi> 
{
	[SerializeField]
	private UILabel labelStar 	= null;
	[SerializeField]
	private UILabel labelReward = null;
	[SerializeField]
	private UILabel labelReward2 = null;
	[SerializeField]
	private UISprite spriteStar = null;
	[SerializeField]
	private UISprite spriteReward = null;
	[SerializeField]
	private UISprite spriteReward2 = null;
	[SerializeField]
	private UIButton BtnEnable = null;
	[SerializeField]
	private UISprite BtnDisable = null;

	/// <summary>
	/// Step index into tableRewardStar copied by Set; OnClickReward and RewardCallBack read the
	/// same entry, so Set must run before a click.
	/// </summary>
	public int m_iCurLevel = 0;

	/// <summary>
	/// Raised by a successful claim; while it is true, OnClickReward returns at once.
	/// </summary>
	public bool m_bStarRewardOK = false;


	/// <summary>
	/// 초기화
	/// </summary>
	private void Init()
	{
		EventDelegate evtClick 	= new EventDelegate( this, "OnClickReward" );
		
		EventDelegate.Add( BtnEnable.onClick, evtClick );
	}

	/// <summary>
	/// 스타 게이지 셋팅 
	/// </summary>
	public void Set()
	{
		m_iCurLevel = MonoSingletone<PlayInformation>.Instance.RewardStarStep;

		RewardStarTable.RewardStar data = MonoSingletone<TableIndex>.Instance.tableRewardStar[m_iCurLevel];

		//획득한 스타수/목표 보상 스타수
		labelStar.text 		= string.Format( "{0}/{1}", MonoSingletone<PlayInformation>.Instance.m_iMedalCount, data.StarVlaue.ToString() );
		// Float division gives the gauge fill, e.g. 15 medals of 20 gives 0.75; counts past the
		// target give values above 1.
		spriteStar.fillAmount 	= (float)MonoSingletone<PlayInformation>.Instance.m_iMedalCount/(float)data.StarVlaue;

		labelReward.text 		= data.ReawrdCash.ToString();
		labelReward2.text 	= data.ReawrdCash.ToString();
		
		// Reaching the target shows the active button and a white reward; below it, the disabled
		// sprite shows and the reward is greyed.
		if ( MonoSingletone<PlayInformation>.Instance.m_iMedalCount >= data.StarVlaue ) 
		{
			BtnEnable.gameObject.SetActive( true );
			BtnDisable.gameObject.SetActive( false );

			labelReward.color = Color.white;
			spriteReward.color = Color.white;
		}
		else 
		{
			BtnEnable.gameObject.SetActive( false );
			BtnDisable.gameObject.SetActive( true );

			labelReward.color = Color.gray;
			spriteReward.color = Color.gray;
		}
	}

	/// <summary>
	/// 보상 버튼 클릭시 
	/// </summary>
	private void OnClickReward()
	{
		if ( m_bStarRewardOK == true )
		{
			return;
		}

		if( AJavaPlugin.R().IsOnline() == true ) 
		{
			RewardStarTable.RewardStar data = MonoSingletone<TableIndex>.Instance.tableRewardStar[m_iCurLevel];
			
			// The medal count is checked again at click time rather than trusting the button state
			// set by Set.
			if ( MonoSingletone<PlayInformation>.Instance.m_iMedalCount >= data.StarVlaue ) 
			{
				// The flag goes up before anything is granted. ProductCallBack's switch has no
				// MedalReward case, so its BuyProductCallBack only resets for this key.
				m_bStarRewardOK = true;
				// 메달 차감 
				MonoSingletone<PlayInformation>.Instance.m_iMedalCount -= data.StarVlaue;
				
				// 보석지급 
				AObsanorPlatform.R().BillingBonus( data.ReawrdCash, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "B1" );
				
				// 콜백 저장 
				UISingletone<ProductCallBack>.Instance.SetCallBack( "MedalReward" );
				// 콜백 셋팅 
				UISingletone<StarRewardUi>.Instance.RewardCallBack();
			}
		}
		else 
		{
		   UISingletone<PageNotice>.Instance.NoticeSet( StringTable.Instance["UIL_Network_Error"] );
		}

	}

	/// <summary>
	/// 스타 보상 콜백
	/// </summary>
	private void RewardCallBack()
	{
		// Medals were already deducted in OnClickReward, so Set shows the remainder against the
		// next target, e.g. 25 medals claiming a target of 20 show 5 toward the next step.
		RewardStarTable.RewardStar data = MonoSingletone<TableIndex>.Instance.tableRewardStar[m_iCurLevel];
		
		// 보상 성공시 현재 받을 보상 리스트 변경 및 스타 초기화 
		MonoSingletone<PlayInformation>.Instance.RewardStarStep = data.NextStep;
		
		MonoSingletone<PlayInformation>.Instance.MoneyGetEffect( UISingletone<BarTop>.Instance.btnCash.transform );
		
		// Ui 리셋 
		Set();
	}

}
