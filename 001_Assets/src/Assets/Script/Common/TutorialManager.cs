/*
 * Runs a fixed, step-by-step tutorial across the lobby and in-game screens. Each public Step_X_Y
 * method sets up one step, and the following step is started from outside, either by name through
 * StepName or by a direct call. The steps share three pieces of state: m_iStep, which records the
 * last step entered; kObjTransform, which remembers a UI element's original parent while that
 * element sits on the tutorial's front panel; and the lazily created overlay held in ObjTutorial
 * and m_kTuTorial. A highlighting step and the step after it must run as a pair, because the
 * second restores the parent that the first saved. Progress that must survive a restart is written
 * to PlayInformation.TutorialStep, and Init maps that saved value back to the step where the
 * tutorial resumes.
 */
using UnityEngine;

/// <summary>
/// Init stores this component in the static instance field, and Step_4_21 sets that field back to
/// null at the end of the sequence.
/// </summary>
public class TutorialManager : MonoBehaviour {

	/// <summary>
	/// Static handle to the running tutorial. It is assigned in Init and cleared in Step_4_21.
	/// </summary>
	public static TutorialManager instance = null;

	/// <summary>
	/// Code of the last step entered, written as group times 100 plus sub-step, so Step_3_19 stores
	/// 319. It starts at 0. Step_2_1, Step_3_19 and Step_4_18 compare it with the step that must
	/// come just before them.
	/// </summary>
	public int m_iStep;
	/// <summary>
	/// Loaded in Init and used only by TextShow to build the overlay, so Init must run before any
	/// step that shows text.
	/// </summary>
	GameObject PrefabTutorial;
	/// <summary>
	/// Overlay instance created from PrefabTutorial. Steps hide it with SetActive(false) rather
	/// than destroying it, so TextShow can reuse it later.
	/// </summary>
	public GameObject ObjTutorial;
	/// <summary>
	/// TutorialText component on ObjTutorial. Through it the steps reach the dialog, the front
	/// panel and the click effect.
	/// </summary>
	public TutorialText m_kTuTorial;

	/// <summary>
	/// Original parents of elements moved onto the front panel, indexed by the slot the saving step
	/// used. The array is allocated only at the end of Init, so the step Init resumes runs while
	/// this is still null.
	/// </summary>
	Transform[] kObjTransform;

	/// <summary>
	/// Set to true by Step_3_13 and Step_4_12 while the back button is lifted onto the front panel.
	/// Set back to false by Step_3_14 and Step_4_13. This class only writes the flag.
	/// </summary>
	public bool bBackButtonEvent; 
	/// <summary>
	/// When true, each highlighting step returns right after hiding the dialog and before any
	/// reparenting or click effect. No code here sets it.
	/// </summary>
	public bool bTutorialSkip;
	/// <summary>
	/// Loads the overlay prefab, publishes this instance, and resumes the tutorial from the
	/// persisted TutorialStep. Call this before any Step method.
	/// </summary>
	public void Init()
	{
		PrefabTutorial = (GameObject)Resources.Load("SystemPrefab/Prefab_Tutorial");
		TutorialManager.instance = this;

		// The saved value picks the resume step: 0 or 1 goes to Step_1_1, 2 to Step_3_3, 3 to
		// Step_3_14, 4 to Step_4_3 and 5 to Step_4_13. Any other value, such as the 6 written by
		// Step_4_21, starts nothing.
		switch( MonoSingletone<PlayInformation>.Instance.TutorialStep)
		{
		// 0 means nothing saved yet. 1 is the value Step_1_1 itself saves. Both restart at the
		// first step.
		case 0:
			Step_1_1 ();
			break;
		case 1:
			Step_1_1 ();
			break;
		case 2:
			Step_3_3 ();
			break;
		case 3:
			Step_3_14();
			break;
		case 4:
			Step_4_3();
			break;
		case 5:
			Step_4_13();
			break;
		}

		// Allocated after the switch on purpose of order here: the resumed step sees a null array.
		// Step_3_14 and Step_4_13 test for null to skip restoring a parent nobody saved. After
		// this line, every later step can use slots 0 and 1.
		kObjTransform = new Transform[3];
	}

	/// <summary>
	/// Shows a message on the overlay. It creates the overlay on first use, or again if either
	/// reference has been lost, then activates it and hands the text to TutorialText.
	/// </summary>
	void TextShow( string szText )
	{
		// Either reference being null triggers a full re-instantiation, so the two stay from the
		// same instance.
		if( ObjTutorial == null || m_kTuTorial == null )
		{
			ObjTutorial = Instantiate(PrefabTutorial) as GameObject;
			// The overlay goes under the lobby root if a LobbyMain exists, otherwise under the
			// play root. If neither exists, it stays unparented.
			if( MonoSingletone<LobbyMain>.Instance != null )
				ObjTutorial.transform.parent = MonoSingletone<LobbyMain>.Instance.gameObject.transform;
			else if( MonoSingletone<PlayMain>.Instance != null )
				ObjTutorial.transform.parent = MonoSingletone<PlayMain>.Instance.gameObject.transform;
			// Reset after parenting, so the overlay sits at its parent's origin at unit scale,
			// whatever the parent's transform is.
			ObjTutorial.transform.localPosition = Vector3.zero;
			ObjTutorial.transform.localScale = Vector3.one;
			m_kTuTorial = ObjTutorial.GetComponent<TutorialText>();
		}

		// Needed because several steps hide the overlay while keeping the instance.
		ObjTutorial.gameObject.SetActive( true );
		
		m_kTuTorial.TextShow( szText );
	}

	/// <summary>
	/// Starts a step from its method name through Unity's Invoke with zero delay. The step runs
	/// later, from Unity's scheduler, not inside the caller's stack. An unknown name starts
	/// nothing.
	/// </summary>
	public void StepName( string stName )
	{
		Invoke( stName, 0 );
	}

	#region Rpg
	#region Step 1
	/// <summary>
	/// First step. Shows the first message and records TutorialStep 1, so a restart before the next
	/// save resumes here.
	/// </summary>
	public void Step_1_1()		//1-1 인벤토리 설명
	{
		m_iStep = 101;

		string szMessage = StringTable.Instance["Tutorial_01"];
		TextShow(szMessage.Convert());
		// Passes this step's own name along with the button setup. Every text step does the same
		// with its own name.
		m_kTuTorial.BtnSet("Step_1_1",true);
		MonoSingletone<PlayInformation>.Instance.TutorialStep = 1;
		// Saved right away, so the value holds even if the app closes during this step.
		MonoSingletone<PlayInformation>.Instance.Save(false);
	}

	public void Step_1_2()		//1-2 인벤토리 버튼 안내
	{
		// Every step stores its code before doing anything else, so guards in later steps see
		// where the sequence stands.
		m_iStep = 102;

		// Most steps clear this flag on the overlay before changing what it shows.
		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		string szMessage = StringTable.Instance["Tutorial_02"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_1_2",true);
	}

	public void Step_1_3()		//1-3 인벤토리 열기
	{
		m_iStep = 103;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		// Hides the dialog box but keeps the overlay active, so only the highlight and click
		// effect remain.
		m_kTuTorial.m_kObjDialog.SetActive( false );

		// Raises the bottom bar's panel depth to 2002 while its button is highlighted. Step_1_4
		// sets it to 2 afterwards.
		UISingletone<BarBottom>.Instance.gameObject.GetComponent<UIPanel>().depth = 2002;
		// Turns on the bottom-bar button for this handler name for the tutorial. Step_1_4 calls
		// TutorialBtnReset to undo it.
		UISingletone<BarBottom>.Instance.TutorialBtnEnable("PageAreaBtnClick");
		// The click effect is parented to the target button and zeroed locally, so it sits on the
		// button wherever the button is.
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<BarBottom>.Instance.btnPageAreaSelect.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}

	/// <summary>
	/// First undoes Step_1_3's bottom-bar changes, then lifts the first point of the first area
	/// onto the front panel.
	/// </summary>
	public void Step_1_4()		//1-4 지역 리스트 안내
	{
		m_iStep = 104;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		UISingletone<BarBottom>.Instance.TutorialBtnReset();
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		UISingletone<BarBottom>.Instance.gameObject.GetComponent<UIPanel>().depth = 2;

		// The undo above runs even when skipping. Only the highlight below is skipped.
		if( bTutorialSkip ) return;
		// Slot 0 keeps the point's original parent. Step_1_5 puts it back.
		kObjTransform[0] = UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[0].transform.parent;
		UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[0].transform.parent = m_kTuTorial.m_kFrontPanel.transform;
		// Toggling the front panel off and on re-runs its children's disable/enable handling after
		// the reparent.
		m_kTuTorial.m_kFrontPanel.SetActive( false );
		m_kTuTorial.m_kFrontPanel.SetActive( true );
		
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[0].transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// Returns the area point to the parent saved in slot 0, then points the click effect at the
	/// stage start button.
	/// </summary>
	public void Step_1_5()		//1-5 지역 리스트 안내2
	{
		m_iStep = 105;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[0].transform.parent = kObjTransform[0];
		// Same off/on toggle, this time on the moved element, after it is back under its old
		// parent.
		UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[0].gameObject.SetActive( false );
		UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[0].gameObject.SetActive( true );

		// Raises the stage start move panel to 2002 while its button is highlighted. Step_1_6 sets
		// it to 3.
		UISingletone<StageStart>.Instance.m_kMovePanel.depth = 2002;
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<StageStart>.Instance.btnStart.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}

	/// <summary>
	/// Ends the lobby part of group 1. It hides the click effect and the whole overlay. The value
	/// 106 is what Step_2_1 waits for.
	/// </summary>
	public void Step_1_6()		//1-6 지역 설명
	{
		m_iStep = 106;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		UISingletone<StageStart>.Instance.m_kMovePanel.depth = 3;
		ObjTutorial.gameObject.SetActive( false );
	}
	#endregion

	#region Step 2
	public void Step_2_1()		//2-1 인게임 시작 설명
	{
		// Runs only straight after Step_1_6. Any other m_iStep, including a fresh 0, makes this a
		// no-op.
		if( m_iStep != 106 ) return;

		m_iStep = 201;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		string szMessage = StringTable.Instance["Tutorial_03"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_2_1",true);
		// Pauses play while the message is shown. Step_2_2 resumes by setting Pause to false.
		UISingletone<MapMenu>.Instance.TutorialPause();
	}

	/// <summary>
	/// Closes the overlay and unpauses the game started in Step_2_1.
	/// </summary>
	public void Step_2_2()		//2-2 인게임 재개
	{
		m_iStep = 202;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		ObjTutorial.gameObject.SetActive( false );
		UISingletone<MapMenu>.Instance.Pause = false;
	}

	public void Step_2_3()		//2-3 인게임 리로드 설명
	{
		// The same show-and-pause pattern as Step_2_1, resumed later by Step_2_6.
		m_iStep = 203;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		string szMessage = StringTable.Instance["Tutorial_04"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_2_3",true);
		UISingletone<MapMenu>.Instance.TutorialPause();
	}

	/// <summary>
	/// Lifts the reload button onto the front panel with a click effect on it. Step_2_5 restores it
	/// from slot 0.
	/// </summary>
	public void Step_2_4()		//2-4 인게임 리로드 버튼 안내
	{
		m_iStep = 204;

		m_kTuTorial.m_kObjDialog.SetActive( false );
		if( bTutorialSkip ) return;
		kObjTransform[0] = MonoSingletone<FpsUiProcess>.Instance.btnReload.transform.parent;
		MonoSingletone<FpsUiProcess>.Instance.btnReload.transform.parent = m_kTuTorial.m_kFrontPanel.transform;
		m_kTuTorial.m_kFrontPanel.SetActive( false );
		m_kTuTorial.m_kFrontPanel.SetActive( true );
		
		m_kTuTorial.m_kClickEffect.transform.parent = MonoSingletone<FpsUiProcess>.Instance.btnReload.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}

	/// <summary>
	/// Restores the reload button, then shows the next message and pauses again.
	/// </summary>
	public void Step_2_5()		//2-5 인게임 리로드 버튼 안내2
	{
		m_iStep = 205;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		MonoSingletone<FpsUiProcess>.Instance.btnReload.transform.parent = kObjTransform[0];
		MonoSingletone<FpsUiProcess>.Instance.btnReload.gameObject.SetActive( false );
		MonoSingletone<FpsUiProcess>.Instance.btnReload.gameObject.SetActive( true );
		string szMessage = StringTable.Instance["Tutorial_05"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_2_5",true);
		UISingletone<MapMenu>.Instance.TutorialPause();
	}

	/// <summary>
	/// Closes the overlay and unpauses, which ends group 2.
	/// </summary>
	public void Step_2_6()		//2-6 인게임 리로드 설명후 재개
	{
		m_iStep = 206;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		ObjTutorial.gameObject.SetActive( false );
		UISingletone<MapMenu>.Instance.Pause = false;
	}
	#endregion
	
	#region Step 3
	/// <summary>
	/// Entry into group 3. It shows Step_3_3's message, then records TutorialStep 2, which is the
	/// value Init maps back to Step_3_3.
	/// </summary>
	public void Step_3_1()		// 3-1 인벤토리 설명(보스부터) 3-2 인벤토리 버튼 안내
	{
		Step_3_3();
		MonoSingletone<PlayInformation>.Instance.TutorialStep = 2;
		MonoSingletone<PlayInformation>.Instance.Save(false);
	}

	/// <summary>
	/// Lifts the top bar's back button onto the front panel without a click effect. Step_3_3
	/// restores it when it follows this step.
	/// </summary>
	public void Step_3_2()		//3-2 인벤토리 버튼 안내
	{
		m_iStep = 302;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kObjDialog.SetActive( false );
		if( bTutorialSkip ) return;
		kObjTransform[0] = UISingletone<BarTop>.Instance.btnBack.transform.parent;
		UISingletone<BarTop>.Instance.btnBack.transform.parent = m_kTuTorial.m_kFrontPanel.transform;
		m_kTuTorial.m_kFrontPanel.SetActive( false );
		m_kTuTorial.m_kFrontPanel.SetActive( true );
	}

	public void Step_3_3()		//3-3 인벤토리 열기
	{
		// The back button was lifted only if Step_3_2 was the last step, 302. When arriving from
		// Step_3_1 or Init, nothing is restored.
		if( m_iStep == 302 )
		{
			UISingletone<BarTop>.Instance.btnBack.transform.parent = kObjTransform[0];
			UISingletone<BarTop>.Instance.btnBack.gameObject.SetActive( false );
			UISingletone<BarTop>.Instance.btnBack.gameObject.SetActive( true );
		}

		m_iStep = 303;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		string szMessage = StringTable.Instance["Tutorial_07"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_3_3",true);
	}

	public void Step_3_4()		//3-4 스킬 버튼 안내
	{
		// Same bottom-bar highlight as Step_1_3, on the skill page button. Step_3_5 resets the
		// button and the depth.
		m_iStep = 304;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kObjDialog.SetActive( false );
		UISingletone<BarBottom>.Instance.gameObject.GetComponent<UIPanel>().depth = 2002;
		UISingletone<BarBottom>.Instance.TutorialBtnEnable("PageSkillBtnClick");
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<BarBottom>.Instance.btnPageSkill.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}

	public void Step_3_5()		//3-5 스킬 버튼 안내 설명
	{
		m_iStep = 305;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		UISingletone<BarBottom>.Instance.TutorialBtnReset();
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		UISingletone<BarBottom>.Instance.gameObject.GetComponent<UIPanel>().depth = 2;
		string szMessage = StringTable.Instance["Tutorial_08"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_3_5",true);
	}

	public void Step_3_6()		//3-6 스킬 인벤토리 설명
	{
		// A plain text step with no highlight.
		m_iStep = 306;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		string szMessage = StringTable.Instance["Tutorial_09"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_3_6",true);
	}
	
	/// <summary>
	/// Lifts two elements at once: slot 0 keeps the first skill entry's parent and slot 1 keeps the
	/// upgrade button's parent. Step_3_8 restores both.
	/// </summary>
	public void Step_3_7()		//3-7 스킬 리스트 안내
	{
		m_iStep = 307;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kObjDialog.SetActive( false );

		if( bTutorialSkip ) return;
		kObjTransform[0] = UISingletone<PageSkill>.Instance.listSkills[0].transform.parent;
		kObjTransform[1] = UISingletone<PageSkill>.Instance.btnUpgrade.transform.parent;

		UISingletone<PageSkill>.Instance.listSkills[0].transform.parent = m_kTuTorial.m_kFrontPanel.transform;
		UISingletone<PageSkill>.Instance.btnUpgrade.transform.parent = m_kTuTorial.m_kFrontPanel.transform;

		// Selects the first skill after it has moved, so the upgrade button acts on that skill
		// during the highlight.
		UISingletone<PageSkill>.Instance.listSkills[0].OnClickSelect();

		m_kTuTorial.m_kFrontPanel.SetActive( false );
		m_kTuTorial.m_kFrontPanel.SetActive( true );
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<PageSkill>.Instance.btnUpgrade.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}
	
	public void Step_3_8()		//3-8 스킬 업
	{
		// Restores the two elements saved by Step_3_7 and records TutorialStep 3, which Init maps
		// to Step_3_14.
		m_iStep = 308;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		
		// Sets the second toggle and then calls its handler explicitly, so the page switches right
		// away.
		UISingletone<PageSkill>.Instance.toggle2.value = true;
		UISingletone<PageSkill>.Instance.Toggle2();

		UISingletone<PageSkill>.Instance.listSkills[0].transform.parent = kObjTransform[0];
		UISingletone<PageSkill>.Instance.btnUpgrade.transform.parent = kObjTransform[1];

		UISingletone<PageSkill>.Instance.listSkills[0].gameObject.SetActive( false );
		UISingletone<PageSkill>.Instance.listSkills[0].gameObject.SetActive( true );
		UISingletone<PageSkill>.Instance.btnUpgrade.gameObject.SetActive( false );
		UISingletone<PageSkill>.Instance.btnUpgrade.gameObject.SetActive( true );
		
		string szMessage = StringTable.Instance["Tutorial_10"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_3_8",true);
		MonoSingletone<PlayInformation>.Instance.TutorialStep = 3;
		MonoSingletone<PlayInformation>.Instance.Save(false);
	}
	
	public void Step_3_9()		//3-9 스킬 인게임에서 사용
	{
		m_iStep = 309;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		string szMessage = StringTable.Instance["Tutorial_11"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_3_9",true);
	}

	/// <summary>
	/// Repeats Step_3_7's two-slot highlight. Step_3_11 restores from the same slots.
	/// </summary>
	public void Step_3_10()		//3-10 스킬 리스트 안내
	{
		m_iStep = 310;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kObjDialog.SetActive( false );

		if( bTutorialSkip ) return;
		kObjTransform[0] = UISingletone<PageSkill>.Instance.listSkills[0].transform.parent;
		kObjTransform[1] = UISingletone<PageSkill>.Instance.btnUpgrade.transform.parent;

		UISingletone<PageSkill>.Instance.listSkills[0].transform.parent = m_kTuTorial.m_kFrontPanel.transform;
		UISingletone<PageSkill>.Instance.btnUpgrade.transform.parent = m_kTuTorial.m_kFrontPanel.transform;

		UISingletone<PageSkill>.Instance.listSkills[0].OnClickSelect();
		
		m_kTuTorial.m_kFrontPanel.SetActive( false );
		m_kTuTorial.m_kFrontPanel.SetActive( true );
		
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<PageSkill>.Instance.btnUpgrade.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}

	/// <summary>
	/// Restores the skill entry and upgrade button saved by Step_3_10, then shows the next message.
	/// </summary>
	public void Step_3_11()		//3-11 스킬 착용
	{
		m_iStep = 311;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		UISingletone<PageSkill>.Instance.listSkills[0].transform.parent = kObjTransform[0];
		UISingletone<PageSkill>.Instance.btnUpgrade.transform.parent = kObjTransform[1];

		UISingletone<PageSkill>.Instance.listSkills[0].gameObject.SetActive( false );
		UISingletone<PageSkill>.Instance.listSkills[0].gameObject.SetActive( true );
		UISingletone<PageSkill>.Instance.btnUpgrade.gameObject.SetActive( false );
		UISingletone<PageSkill>.Instance.btnUpgrade.gameObject.SetActive( true );
		
		string szMessage = StringTable.Instance["Tutorial_12"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_3_11",true);
	}
	
	public void Step_3_12()		//3-12 스킬 착용후 인게임 가서 확인
	{
		// A plain text step with no highlight.
		m_iStep = 312;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		string szMessage = StringTable.Instance["Tutorial_13"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_3_12",true);
	}

	public void Step_3_13()		//3-13 스킬 인벤토리 열기
	{
		// Lifts the back button with a click effect and raises bBackButtonEvent while it is
		// lifted.
		m_iStep = 313;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kObjDialog.SetActive( false );
		if( bTutorialSkip ) return;
		kObjTransform[0] = UISingletone<BarTop>.Instance.btnBack.transform.parent;
		UISingletone<BarTop>.Instance.btnBack.transform.parent = m_kTuTorial.m_kFrontPanel.transform;
		m_kTuTorial.m_kFrontPanel.SetActive( false );
		m_kTuTorial.m_kFrontPanel.SetActive( true );

		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<BarTop>.Instance.btnBack.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
		bBackButtonEvent = true;
	}
	
	public void Step_3_14()		//3-14 지역으로 가서 어떤 지역으로 가는지 설명
	{
		// Reached either after Step_3_13 or straight from Init when TutorialStep is 3.
		m_iStep = 314;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		// A null array means the call came from Init before allocation, so no back button was
		// lifted and nothing is restored.
		if( kObjTransform != null )
		{
			m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
			UISingletone<BarTop>.Instance.btnBack.transform.parent = kObjTransform[0];
			UISingletone<BarTop>.Instance.btnBack.gameObject.SetActive( false );
			UISingletone<BarTop>.Instance.btnBack.gameObject.SetActive( true );
		}
		
		string szMessage = StringTable.Instance["Tutorial_14"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_3_14",true);

		// Cleared on both paths, since the back button is no longer highlighted.
		bBackButtonEvent = false;
	}

	/// <summary>
	/// Same bottom-bar highlight as Step_1_3, this time leading toward the next area point.
	/// </summary>
	public void Step_3_15()		//3-15 지역 열기
	{
		m_iStep = 315;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kObjDialog.SetActive( false );
		UISingletone<BarBottom>.Instance.gameObject.GetComponent<UIPanel>().depth = 2002;
		UISingletone<BarBottom>.Instance.TutorialBtnEnable("PageAreaBtnClick");
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<BarBottom>.Instance.btnPageAreaSelect.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}

	/// <summary>
	/// Like Step_1_4, but highlights the second point of the first area.
	/// </summary>
	public void Step_3_16()		//3-16 지역 리스트 안내
	{
		m_iStep = 316;
		
		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		UISingletone<BarBottom>.Instance.TutorialBtnReset();
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		UISingletone<BarBottom>.Instance.gameObject.GetComponent<UIPanel>().depth = 2;

		if( bTutorialSkip ) return;
		kObjTransform[0] = UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[1].transform.parent;
		UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[1].transform.parent = m_kTuTorial.m_kFrontPanel.transform;
		m_kTuTorial.m_kFrontPanel.SetActive( false );
		m_kTuTorial.m_kFrontPanel.SetActive( true );
		
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[1].transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// Like Step_1_5: restores the second point from slot 0 and highlights the stage start button.
	/// </summary>
	public void Step_3_17()		//3-17 지역 리스트 안내2
	{
		m_iStep = 317;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[1].transform.parent = kObjTransform[0];
		UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[1].gameObject.SetActive( false );
		UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[1].gameObject.SetActive( true );
		
		UISingletone<StageStart>.Instance.m_kMovePanel.depth = 2002;
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<StageStart>.Instance.btnStart.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}

	/// <summary>
	/// Hand-off to the stage. It hides the overlay and leaves m_iStep at 318 for Step_3_19's guard.
	/// </summary>
	public void Step_3_18()		//3-18 튜토리얼 보스전 - 스킬 설명
	{
		m_iStep = 318;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		UISingletone<StageStart>.Instance.m_kMovePanel.depth = 3;
		ObjTutorial.gameObject.SetActive( false );
	}

	public void Step_3_19()		//3-19 보스 조작 법
	{
		// Runs only straight after Step_3_18, with the same rule as Step_2_1.
		if( m_iStep != 318 ) return;

		m_iStep = 319;
		
		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		string szMessage = StringTable.Instance["Tutorial_15"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_3_19",true);
		UISingletone<MapMenu>.Instance.TutorialPause();
	}

	/// <summary>
	/// Lifts the first in-game skill button. Like Step_2_4, it leaves bDialogActive as it is.
	/// </summary>
	public void Step_3_20()		//3-20 스킬 버튼 (예전 대쉬)
	{
		m_iStep = 320;
		m_kTuTorial.m_kObjDialog.SetActive( false );

		if( bTutorialSkip ) return;
		kObjTransform[0] = MonoSingletone<FpsUiProcess>.Instance.btnSkills[0].transform.parent;
		MonoSingletone<FpsUiProcess>.Instance.btnSkills[0].transform.parent = m_kTuTorial.m_kFrontPanel.transform;
		m_kTuTorial.m_kFrontPanel.SetActive( false );
		m_kTuTorial.m_kFrontPanel.SetActive( true );
		
		m_kTuTorial.m_kClickEffect.transform.parent = MonoSingletone<FpsUiProcess>.Instance.btnSkills[0].transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}

	/// <summary>
	/// Restores the skill button, closes the overlay and unpauses, which ends group 3.
	/// </summary>
	public void Step_3_21()		//3-21 스킬 버튼 안내2
	{
		m_iStep = 321;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		MonoSingletone<FpsUiProcess>.Instance.btnSkills[0].transform.parent = kObjTransform[0];
		MonoSingletone<FpsUiProcess>.Instance.btnSkills[0].gameObject.SetActive( false );
		MonoSingletone<FpsUiProcess>.Instance.btnSkills[0].gameObject.SetActive( true );
		ObjTutorial.gameObject.SetActive( false );
		UISingletone<MapMenu>.Instance.Pause = false;
	}
	#endregion
	#endregion


	#region FPS
	#region Step 4
	/// <summary>
	/// Entry into group 4. It shows Step_4_3's message, then records TutorialStep 4, which Init
	/// maps back to Step_4_3.
	/// </summary>
	public void Step_4_1()		//4-1 총 인벤토리 설명 (튜토리얼 보스 클리어후)
	{
		Step_4_3();
		MonoSingletone<PlayInformation>.Instance.TutorialStep = 4;
		MonoSingletone<PlayInformation>.Instance.Save(false);
	}
	
	/// <summary>
	/// Group 4 counterpart of Step_3_2. Step_4_3 restores the back button when it follows this
	/// step.
	/// </summary>
	public void Step_4_2()		//4-2 총 인벤토리 버튼 안내
	{
		m_iStep = 402;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kObjDialog.SetActive( false );
		if( bTutorialSkip ) return;
		kObjTransform[0] = UISingletone<BarTop>.Instance.btnBack.transform.parent;
		UISingletone<BarTop>.Instance.btnBack.transform.parent = m_kTuTorial.m_kFrontPanel.transform;
		m_kTuTorial.m_kFrontPanel.SetActive( false );
		m_kTuTorial.m_kFrontPanel.SetActive( true );
	}

	public void Step_4_3()		//4-3 총 인벤토리 열기
	{
		// Restores only when the previous step was Step_4_2, with the same rule as Step_3_3.
		if( m_iStep == 402 )
		{
			UISingletone<BarTop>.Instance.btnBack.transform.parent = kObjTransform[0];
			UISingletone<BarTop>.Instance.btnBack.gameObject.SetActive( false );
			UISingletone<BarTop>.Instance.btnBack.gameObject.SetActive( true );
		}

		m_iStep = 403;
		
		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		string szMessage = StringTable.Instance["Tutorial_17"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_4_3",true);
	}
	
	/// <summary>
	/// Same bottom-bar highlight as Step_1_3, on the gun page button. Step_4_5 resets the button
	/// and the depth.
	/// </summary>
	public void Step_4_4()		//4-4 총 버튼 안내
	{
		m_iStep = 404;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kObjDialog.SetActive( false );
		UISingletone<BarBottom>.Instance.gameObject.GetComponent<UIPanel>().depth = 2002;
		UISingletone<BarBottom>.Instance.TutorialBtnEnable("PageGunBtnClick");
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<BarBottom>.Instance.btnPageGun.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}

	public void Step_4_5()		//4-5 총 버튼 안내 설명
	{
		m_iStep = 405;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		UISingletone<BarBottom>.Instance.TutorialBtnReset();
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		UISingletone<BarBottom>.Instance.gameObject.GetComponent<UIPanel>().depth = 2;
		string szMessage = StringTable.Instance["Tutorial_18"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_4_5",true);
	}

	public void Step_4_6()		//4-6 총 리스트 안내
	{
		// Highlights the gun list entry at index 1.
		m_iStep = 406;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kObjDialog.SetActive( false );

		if( bTutorialSkip ) return;

		// If that entry is null, nothing is saved or moved. Step_4_7 makes the same check before
		// restoring.
		if( UISingletone<PageGun>.Instance.listObject[1] != null )
		{
			kObjTransform[0] = UISingletone<PageGun>.Instance.listObject[1].transform.parent;
			UISingletone<PageGun>.Instance.listObject[1].transform.parent = m_kTuTorial.m_kFrontPanel.transform;
			m_kTuTorial.m_kFrontPanel.SetActive( false );
			m_kTuTorial.m_kFrontPanel.SetActive( true );
			
			m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<PageGun>.Instance.listObject[1].transform;
			m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
			m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
		}
	}

	public void Step_4_7()		//4-7 총 리스트 안내2
	{
		m_iStep = 407;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		if( UISingletone<PageGun>.Instance.listObject[1] != null )
		{
			UISingletone<PageGun>.Instance.listObject[1].transform.parent = kObjTransform[0];
			UISingletone<PageGun>.Instance.listObject[1].gameObject.SetActive( false );
			UISingletone<PageGun>.Instance.listObject[1].gameObject.SetActive( true );
		}
		string szMessage = StringTable.Instance["Tutorial_19"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_4_7",true);
	}

	/// <summary>
	/// Lifts the equip button with a click effect. Step_4_9 restores it from slot 0.
	/// </summary>
	public void Step_4_8()		//4-8 총 착용
	{
		m_iStep = 408;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kObjDialog.SetActive( false );
		if( bTutorialSkip ) return;

		kObjTransform[0] = UISingletone<PageGun>.Instance.btnEquip.transform.parent;
		UISingletone<PageGun>.Instance.btnEquip.transform.parent = m_kTuTorial.m_kFrontPanel.transform;
		m_kTuTorial.m_kFrontPanel.SetActive( false );
		m_kTuTorial.m_kFrontPanel.SetActive( true );
		
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<PageGun>.Instance.btnEquip.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}

	public void Step_4_9()		//4-9 총 착용 2
	{
		m_iStep = 409;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		UISingletone<PageGun>.Instance.btnEquip.transform.parent = kObjTransform[0];
		UISingletone<PageGun>.Instance.btnEquip.gameObject.SetActive( false );
		UISingletone<PageGun>.Instance.btnEquip.gameObject.SetActive( true );

		string szMessage = StringTable.Instance["Tutorial_20"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_4_9",true);
	}

	/// <summary>
	/// Raises the equip menu to 2002 and calls TutorialBtnEnable(false, 0) while slot button 1 is
	/// highlighted. Step_4_11 calls it with true and sets depth 2.
	/// </summary>
	public void Step_4_10()		//4-10 총 슬롯 열기
	{
		m_iStep = 410;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kObjDialog.SetActive( false );
		UISingletone<GunEquipMenu>.Instance.gameObject.GetComponent<UIPanel>().depth = 2002;
		UISingletone<GunEquipMenu>.Instance.TutorialBtnEnable( false, 0 );
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<GunEquipMenu>.Instance.btnSlot[1].transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
		
	}

	public void Step_4_11()		//4-11 총 슬롯 부품 착용
	{
		// Undoes Step_4_10 and records TutorialStep 5, which Init maps to Step_4_13.
		m_iStep = 411;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		UISingletone<GunEquipMenu>.Instance.gameObject.GetComponent<UIPanel>().depth = 2;
		UISingletone<GunEquipMenu>.Instance.TutorialBtnEnable( true, 0 );
		
		string szMessage = StringTable.Instance["Tutorial_21"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_4_11",true);

		MonoSingletone<PlayInformation>.Instance.TutorialStep = 5;
		MonoSingletone<PlayInformation>.Instance.Save(false);
	}

	/// <summary>
	/// Group 4 counterpart of Step_3_13. It lifts the back button and raises bBackButtonEvent.
	/// </summary>
	public void Step_4_12()		//4-12 총 인벤토리 열기
	{
		m_iStep = 412;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kObjDialog.SetActive( false );

		if( bTutorialSkip ) return;

		kObjTransform[0] = UISingletone<BarTop>.Instance.btnBack.transform.parent;
		UISingletone<BarTop>.Instance.btnBack.transform.parent = m_kTuTorial.m_kFrontPanel.transform;
		m_kTuTorial.m_kFrontPanel.SetActive( false );
		m_kTuTorial.m_kFrontPanel.SetActive( true );
		
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<BarTop>.Instance.btnBack.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
		bBackButtonEvent = true;
	}

	public void Step_4_13()		//4-13 지역으로 가서 어떤 지역으로 가는지 설명
	{
		m_iStep = 413;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		// Same null test as Step_3_14: from Init the array is still null, so the restore is
		// skipped.
		if( kObjTransform != null )
		{
			m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
			UISingletone<BarTop>.Instance.btnBack.transform.parent = kObjTransform[0];
			UISingletone<BarTop>.Instance.btnBack.gameObject.SetActive( false );
			UISingletone<BarTop>.Instance.btnBack.gameObject.SetActive( true );
		}
		string szMessage = StringTable.Instance["Tutorial_22"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_4_13",true);

		bBackButtonEvent = false;
	}

	/// <summary>
	/// Same bottom-bar highlight as Step_1_3, this time leading toward the next area point.
	/// </summary>
	public void Step_4_14()		//4-14 지역 열기
	{
		m_iStep = 414;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kObjDialog.SetActive( false );
		UISingletone<BarBottom>.Instance.gameObject.GetComponent<UIPanel>().depth = 2002;
		UISingletone<BarBottom>.Instance.TutorialBtnEnable("PageAreaBtnClick");
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<BarBottom>.Instance.btnPageAreaSelect.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}

	/// <summary>
	/// Like Step_1_4, but highlights the third point of the first area.
	/// </summary>
	public void Step_4_15()		//4-15 지역 리스트 안내
	{
		m_iStep = 415;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		UISingletone<BarBottom>.Instance.TutorialBtnReset();
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		UISingletone<BarBottom>.Instance.gameObject.GetComponent<UIPanel>().depth = 2;
		if( bTutorialSkip ) return;
		kObjTransform[0] = UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[2].transform.parent;
		UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[2].transform.parent = m_kTuTorial.m_kFrontPanel.transform;
		m_kTuTorial.m_kFrontPanel.SetActive( false );
		m_kTuTorial.m_kFrontPanel.SetActive( true );
		
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[2].transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}

	/// <summary>
	/// Like Step_1_5: restores the third point from slot 0 and highlights the stage start button.
	/// </summary>
	public void Step_4_16()		//4-16 지역 리스트 안내2
	{
		m_iStep = 416;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[2].transform.parent = kObjTransform[0];
		UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[2].gameObject.SetActive( false );
		UISingletone<PageAreaSelect>.Instance.listArea[0].listPoint[2].gameObject.SetActive( true );
		
		UISingletone<StageStart>.Instance.m_kMovePanel.depth = 2002;
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<StageStart>.Instance.btnStart.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}

	/// <summary>
	/// Hand-off to the stage. It hides the overlay and leaves m_iStep at 417 for Step_4_18's guard.
	/// </summary>
	public void Step_4_17()		//4-17 튜토리얼 보스전 - 스킬 설명
	{
		m_iStep = 417;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		UISingletone<StageStart>.Instance.m_kMovePanel.depth = 3;
		ObjTutorial.gameObject.SetActive( false );
	}

	public void Step_4_18()		//4-18 보스 조작 법
	{
		// Runs only straight after Step_4_17.
		if( m_iStep != 417 ) return;

		m_iStep = 418;
		
		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		string szMessage = StringTable.Instance["Tutorial_23"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_4_18",true);
		UISingletone<MapMenu>.Instance.TutorialPause();
	}

	/// <summary>
	/// Lifts the in-game gun change button. Like Step_3_20, it leaves bDialogActive as it is.
	/// </summary>
	public void Step_4_19()		//4-19  버튼 (예전 무기 교체)
	{
		m_iStep = 419;
		m_kTuTorial.m_kObjDialog.SetActive( false );

		if( bTutorialSkip ) return;

		kObjTransform[0] = MonoSingletone<FpsUiProcess>.Instance.btnGunChange.transform.parent;
		MonoSingletone<FpsUiProcess>.Instance.btnGunChange.transform.parent = m_kTuTorial.m_kFrontPanel.transform;
		m_kTuTorial.m_kFrontPanel.SetActive( false );
		m_kTuTorial.m_kFrontPanel.SetActive( true );
		
		m_kTuTorial.m_kClickEffect.transform.parent = MonoSingletone<FpsUiProcess>.Instance.btnGunChange.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( true );
	}

	/// <summary>
	/// Restores the gun change button from slot 0 and shows the next message. The game stays paused
	/// from Step_4_18.
	/// </summary>
	public void Step_4_20()		//4-20  버튼 (예전 무기 교체) 안내2
	{
		m_iStep = 420;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive( false );
		MonoSingletone<FpsUiProcess>.Instance.btnGunChange.transform.parent = kObjTransform[0];
		MonoSingletone<FpsUiProcess>.Instance.btnGunChange.gameObject.SetActive( false );
		MonoSingletone<FpsUiProcess>.Instance.btnGunChange.gameObject.SetActive( true );
		string szMessage = StringTable.Instance["Tutorial_24"];
		TextShow(szMessage.Convert());
		m_kTuTorial.BtnSet("Step_4_20",true);
	}

	/// <summary>
	/// Last step. It closes the overlay, unpauses, and marks the tutorial finished.
	/// </summary>
	public void Step_4_21()		//4-21 버튼 (예전 무기 교체) 안내2
	{
		m_iStep = 421;

		if( m_kTuTorial != null )
			m_kTuTorial.bDialogActive = false;
		ObjTutorial.gameObject.SetActive( false );
		UISingletone<MapMenu>.Instance.Pause = false;
		// Step 6 has no case in Init, so a later Init starts no step.
		MonoSingletone<PlayInformation>.Instance.TutorialStep = 6;
		// 이벤트 상품 변경
		if( MonoSingletone<PlayInformation>.Instance.EventPack4 == 3 )
			MonoSingletone<PlayInformation>.Instance.EventPack4 = 2;
		// Saves TutorialStep 6 together with any EventPack4 change made just above.
		MonoSingletone<PlayInformation>.Instance.Save(false);
		// Clearing both the static handle and the lobby's reference lets other code treat the
		// tutorial as gone. Call no further Step methods on this instance after this.
		TutorialManager.instance = null;
		MonoSingletone<LobbyMain>.Instance.m_kTutorialManager = null;
	}

	#endregion
	#endregion
}
