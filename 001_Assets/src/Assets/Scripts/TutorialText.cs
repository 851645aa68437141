/*
 * Runs the tutorial dialog. TextShow puts text in the dialog, BtnSet stores which step the
 * next-step button advances, and EventStep, bound to that button in Awake, maps the stored step
 * name to the next TutorialManager or TutorialGun step. A transition runs only while the manager's
 * current step number still matches the name, so a stale or repeated click does nothing. Skip
 * opens a confirmation notice instead of ending the tutorial directly.
 */
using UnityEngine;

/// <summary>
/// 튜토리얼 UI
/// </summary>
public class TutorialText  : MonoBehaviour
{
	/// <summary>
	/// 다이얼로그
	/// </summary>
	public UILabel m_kLabelText;
	public UIButton m_kBtnNextStep;

	public GameObject m_kObjDialog;

	/// <summary>
	/// Set true by TextShow; this class never sets it back or hides the dialog.
	/// </summary>
	public bool bDialogActive = false;

	public GameObject m_kFrontPanel = null;
	public GameObject m_kClickEffect = null;

	/// <summary>
	/// Step key read by EventStep; while it is empty, a click matches no case.
	/// </summary>
	private string m_szEventStep = string.Empty;

	/// <summary>
	/// 튜토리얼 Skip 버튼
	/// </summary>
	public UIButton m_kBtn_Skip;


	// 튜토리얼이 보여줄 텍스트
	public void TextShow( string szText )
	{
		// 텍스트 지정 
		m_kObjDialog.SetActive( true );

		m_kLabelText.text = szText;
		
		bDialogActive = true;
	}

	public void BtnSet( string szStepNum , bool bActive = true)
	{
		// With bActive false the previous key is kept, so the button still advances the step set
		// last.
		if(bActive == false)
		{
			return;
		}

		m_szEventStep = szStepNum;
	}

	
	/// <summary>
	/// Both bindings resolve methods by name, so renaming EventStep or OnClickSkip breaks the
	/// buttons. The click effect is hidden only when one is assigned.
	/// </summary>
	public void Awake()
	{
		// 다음 스텝 버튼 Action 바인딩
		EventDelegate btnNext 	= new EventDelegate( this, "EventStep" );
		EventDelegate.Add(m_kBtnNextStep.onClick, btnNext);

		// 튜토리얼 Skip 버튼 Action 바인딩
		EventDelegate btnSkip 	= new EventDelegate( this, "OnClickSkip" );
		EventDelegate.Add(m_kBtn_Skip.onClick, btnSkip);

		if ( m_kClickEffect != null )
		{
			m_kClickEffect.gameObject.SetActive( false );
		}
	}

	
	/// <summary>
	/// 튜토리얼 Skip 
	/// </summary>
	private void OnClickSkip()
	{
		// No owner object is passed; the "TutorialSkip" key identifies the action to the notice.
		UISingletone<PageEventNotice>.Instance.EventNoticeSet( StringTable.Instance["Tutorial_Skip"], "TutorialSkip", null );
	}

	
	public void EventStep()
	{
		// Names encode chapter and step, and each must match m_iStep as chapter times 100 plus
		// step: "Step_3_11" needs 311 and moves on to Step_3_12. Names with no case, such as
		// "Step_2_2", do nothing.
		switch ( m_szEventStep ) 
		{
			
			case "Step_1_1":
				// If the manager has already moved past 101, this click is ignored rather than
				// skipping ahead.
				if ( TutorialManager.instance.m_iStep == 101 )
					TutorialManager.instance.Step_1_2();
				break;
			
			case "Step_1_2":
				if ( TutorialManager.instance.m_iStep == 102 )
					TutorialManager.instance.Step_1_3();
				break;
			
			case "Step_2_1":
				if ( TutorialManager.instance.m_iStep == 201 )
					TutorialManager.instance.Step_2_2();
				break;
			
			case "Step_2_3":
				if ( TutorialManager.instance.m_iStep == 203 )
					TutorialManager.instance.Step_2_4();
				break;
			
			case "Step_2_5":
				if ( TutorialManager.instance.m_iStep == 205 )
					TutorialManager.instance.Step_2_6();
				break;



			case "Step_3_1":
				if ( TutorialManager.instance.m_iStep == 301 )
					TutorialManager.instance.Step_3_2();
				break;
			
			case "Step_3_3":
				if ( TutorialManager.instance.m_iStep == 303 )
					TutorialManager.instance.Step_3_4();
				break;

			case "Step_3_5":
				if ( TutorialManager.instance.m_iStep == 305 )
					TutorialManager.instance.Step_3_6();
				break;

			case "Step_3_6":
				if ( TutorialManager.instance.m_iStep == 306 )
					TutorialManager.instance.Step_3_7();
				break;

			case "Step_3_8":
				if ( TutorialManager.instance.m_iStep == 308 )
					TutorialManager.instance.Step_3_9();
				break;

			case "Step_3_9":
				if ( TutorialManager.instance.m_iStep == 309 )
					TutorialManager.instance.Step_3_10();
				break;

			case "Step_3_11":
				if ( TutorialManager.instance.m_iStep == 311 )
					TutorialManager.instance.Step_3_12();
				break;

			case "Step_3_12":
				if ( TutorialManager.instance.m_iStep == 312 )
					TutorialManager.instance.Step_3_13();
				break;
			
			case "Step_3_14":
				if ( TutorialManager.instance.m_iStep == 314 )
					TutorialManager.instance.Step_3_15();
				break;
			
			case "Step_3_19":
				if ( TutorialManager.instance.m_iStep == 319 )
					TutorialManager.instance.Step_3_20();
				break;



			case "Step_4_1":
				if ( TutorialManager.instance.m_iStep == 401 )
					TutorialManager.instance.Step_4_2();
				break;
			
			case "Step_4_3":
				if ( TutorialManager.instance.m_iStep == 403 )
					TutorialManager.instance.Step_4_4();
				break;
			
			case "Step_4_5":
				if ( TutorialManager.instance.m_iStep == 405 )
					TutorialManager.instance.Step_4_6();
				break;

			case "Step_4_7":
				if ( TutorialManager.instance.m_iStep == 407 )
					TutorialManager.instance.Step_4_8();
				break;

			case "Step_4_9":
				if ( TutorialManager.instance.m_iStep == 409 )
					TutorialManager.instance.Step_4_10();
				break;

			case "Step_4_11":
				if ( TutorialManager.instance.m_iStep == 411 )
					TutorialManager.instance.Step_4_12();
				break;

			case "Step_4_13":
				if ( TutorialManager.instance.m_iStep == 413 )
					TutorialManager.instance.Step_4_14();
				break;
			
			case "Step_4_18":
				if ( TutorialManager.instance.m_iStep == 418 )
					TutorialManager.instance.Step_4_19();
				break;
			
			case "Step_4_20":
				if ( TutorialManager.instance.m_iStep == 420 )
					TutorialManager.instance.Step_4_21();
				break;


						// The gun tutorial checks its own TutorialGun step counter, with the same
						// chapter-times-100 numbering.
						case "Gun_Step_1_2":
						 if ( TutorialGun.instance.m_iStep == 102 )
						 		TutorialGun.instance.Step_1_3();
						 break;

		}
	}
}
