/*
 * Drives the lobby scene. Start picks the first page from state stored in PlayInformation: a fresh
 * launch, a running tutorial, or a return from a map with a recorded event. It then shows the top
 * bar, checks for a level-up and starts lobby music. Pages keep a three-deep history (preprePage,
 * prePage, curPage) that PageChange pushes onto and EventBack pops, while popups use a two-slot
 * pair (prePopup, curPopup) set by PopupShow and restored by ResetCurPopup. Update routes Escape
 * or a Q release to whichever layer is on top.
 */
using System;
using AdvancedInspector;
using UnityEngine;

[AdvancedInspector]
public class LobbyMain : MainBase<LobbyMain>
{
	[SerializeField][InspectAttribute]
	public Camera camera;

	/// <summary>
	/// Page that EventBack returns to; Start sometimes sets it to a page other than the one shown,
	/// e.g. PageAreaSelect shown with PageModeSelect as its back target.
	/// </summary>
	[InspectAttribute][SerializeField]
	public UISingletoneBase prePage { get; private set; }

	/// <summary>
	/// Second step of back history; EventBack moves it into prePage and refills it with PageMain,
	/// so history deeper than two steps collapses to PageMain.
	/// </summary>
	public UISingletoneBase preprePage { get; private set; }

	[SerializeField]
	public UISingletoneBase curPage { get; private set; }

	/// <summary>
	/// Only one earlier popup is remembered; opening a third popup overwrites it.
	/// </summary>
	[SerializeField]
	public UISingletoneBase prePopup { get; private set; }

	[SerializeField]
	public UISingletoneBase curPopup { get; private set; }

	public TutorialManager m_kTutorialManager;

	public TutorialGun m_kTutorialGun;

	[SerializeField][InspectAttribute]
	public AudioClip m_kLobbySound;

	[SerializeField][InspectAttribute]
	public bool bTutorialGunEvent = false;

	/// <summary>
	/// Copied from PlayInformation.currentmap in Start before that value is reset to -1, then used
	/// as the key into tableMap.
	/// </summary>
	public int curMapIndex;

	/// <summary>
	/// Instance created by CheckOpenMode; non-null while that popup is on screen, and Update closes
	/// it before any regular popup.
	/// </summary>
	private GameObject kObjMode;

	/// <summary>
	/// Set to true by EventBack when going back to PageAreaSelect; nothing in this class clears it.
	/// </summary>
	public bool bEventBack = false;

	/// <summary>
	/// Proceeds only when AObsanorPlatform.R() returns an object; otherwise the lobby is
	/// deactivated and scene 0 is loaded. prePage and preprePage start at PageMain so Back has a
	/// target before any PageChange.
	/// </summary>
	private void Init()
	{
		if (null != AObsanorPlatform.R())
		{
			prePage = UISingletone<PageMain>.Instance;
			preprePage = UISingletone<PageMain>.Instance;
			MonoSingletone<UiCharacterObject>.GInstance.ExternalAwake();
			MonoSingletone<PlayInformation>.GInstance.ExternalAwake();
			AwakeAllSingletoneBase();
			ExpandFontTexture();
			DefaultLanguage();
		}
		else
		{
			base.gameObject.SetActive(false);
			Application.LoadLevel(0);
		}
	}

	private void Start()
	{
		AObsanorPlatform.R().RequestBillingItemList();
		// The bottom bar and the main pages are hidden first so that only the page chosen below
		// ends up visible.
		UISingletone<BarBottom>.Instance.IsShow = false;
		AllPageHide();
		// The login date is checked and saved before any branch runs, so daily data resets even
		// when a tutorial starts.
		CheckLoginDate();
		// StartgameeValue marks the first lobby entry after launch; it is cleared at the end of
		// this branch, so later entries take the other branches.
		if (MonoSingletone<PlayInformation>.Instance.StartgameeValue)
		{
			AJavaPlugin.R().RewardPushAlarm();
			ANetwork.R().bStartRanking = true;
			ANetwork.R().RequestMyRanking();
			ANetwork.R().MedalRequest(0, 0, 0);
			AObsanorPlatform.R().SyncServerTime(true, false);
			PageChange(UISingletone<PageMain>.Instance);
			prePage = UISingletone<PageMain>.Instance;
			preprePage = UISingletone<PageMain>.Instance;
			// Step 0 also requests backup data; in both cases a TutorialManager is added to the
			// PlayInformation object unless the step is 6.
			if (MonoSingletone<PlayInformation>.Instance.TutorialStep == 0)
			{
				ANetwork.R().RequestBackupData();
				if (MonoSingletone<PlayInformation>.Instance.TutorialStep != 6)
				{
					m_kTutorialManager = MonoSingletone<PlayInformation>.Instance.gameObject.AddComponent<TutorialManager>();
					m_kTutorialManager.Init();
				}
			}
			else if (MonoSingletone<PlayInformation>.Instance.TutorialStep != 6)
			{
				m_kTutorialManager = MonoSingletone<PlayInformation>.Instance.gameObject.AddComponent<TutorialManager>();
				m_kTutorialManager.Init();
			}
			if (MonoSingletone<PlayInformation>.Instance.StageFirstFail != 2)
			{
				m_kTutorialGun = new TutorialGun();
				m_kTutorialGun.Init();
			}
			// The ad needs both the platform flag equal to 1 and the ad service reporting ready.
			if (AObsanorPlatform.R().GetReadyUnityAD() == 1 && AAdvertise.instance.IsReadyUnityAD())
			{
				AAdvertise.instance.ShowADMob();
			}
			MonoSingletone<PlayInformation>.Instance.StartgameeValue = false;
		}
		else if ((bool)TutorialManager.instance)
		{
			// A running TutorialManager resumes here: steps 206 and 321 continue with Step_3_1 and
			// Step_4_1, and any other step just lands on PageMain.
			PageChange(UISingletone<PageMain>.Instance);
			prePage = UISingletone<PageMain>.Instance;
			preprePage = UISingletone<PageMain>.Instance;
			switch (TutorialManager.instance.m_iStep)
			{
			case 206:
				TutorialManager.instance.Step_3_1();
				break;
			case 321:
				TutorialManager.instance.Step_4_1();
				break;
			}
		}
		else
		{
			// currentmap above -1 means a map was played, and currentmapEvent chooses the page to
			// reopen and the page Back leads to, e.g. event 5 opens PageHellLiftMode with
			// PageModeSelect behind it. Case -1 resets only the map, not the event; a value not
			// listed shows no page.
			curMapIndex = MonoSingletone<PlayInformation>.Instance.currentmap;
			if (MonoSingletone<PlayInformation>.Instance.currentmap > -1)
			{
				switch (MonoSingletone<PlayInformation>.Instance.currentmapEvent)
				{
				case -1:
					PageChange(UISingletone<PageAreaSelect>.Instance);
					prePage = UISingletone<PageModeSelect>.Instance;
					MonoSingletone<PlayInformation>.Instance.CurrentMap(-1);
					break;
				case 0:
					PageChange(UISingletone<PageMain>.Instance);
					prePage = UISingletone<PageMain>.Instance;
					MonoSingletone<PlayInformation>.Instance.CurrentMap(-1);
					MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(-1);
					break;
				case 1:
					PageChange(UISingletone<PageAreaSelect>.Instance);
					prePage = UISingletone<PageModeSelect>.Instance;
					MonoSingletone<PlayInformation>.Instance.CurrentMap(-1);
					MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(-1);
					break;
				case 3:
					// Event 3 goes through MyWeaponInfo.PageMainGunClick instead of calling
					// PageChange directly.
					UISingletone<MyWeaponInfo>.Instance.PageMainGunClick();
					prePage = UISingletone<PageMain>.Instance;
					MonoSingletone<PlayInformation>.Instance.CurrentMap(-1);
					MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(-1);
					break;
				case 4:
					PageChange(UISingletone<PageSkill>.Instance);
					prePage = UISingletone<PageMain>.Instance;
					MonoSingletone<PlayInformation>.Instance.CurrentMap(-1);
					MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(-1);
					break;
				case 5:
					PageChange(UISingletone<PageHellLiftMode>.Instance);
					prePage = UISingletone<PageModeSelect>.Instance;
					MonoSingletone<PlayInformation>.Instance.CurrentMap(-1);
					MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(-1);
					break;
				case 6:
					PageChange(UISingletone<PageInfiniteMode>.Instance);
					prePage = UISingletone<PageModeSelect>.Instance;
					MonoSingletone<PlayInformation>.Instance.CurrentMap(-1);
					MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(-1);
					break;
				}
			}
			else
			{
				PageChange(UISingletone<PageMain>.Instance);
				prePage = UISingletone<PageMain>.Instance;
			}
			// preprePage becomes PageMain whichever case was taken.
			preprePage = UISingletone<PageMain>.Instance;
			if (AObsanorPlatform.R().GetReadyUnityAD() == 1)
			{
				CheckGoogleAdd();
			}
			// Sale popups are checked only when no gun tutorial exists or its step is 0.
			if (TutorialGun.instance != null)
			{
				if (TutorialGun.instance.m_iStep == 0)
				{
					CheckSaleEvent();
				}
			}
			else
			{
				CheckSaleEvent();
			}
			CheckAppraise();
			// While bStageFirstClear is false and the map's stage index is one of those listed,
			// CheckOpenMode announces a new difficulty for that stage's group; the flag is then
			// set so the check does not repeat.
			if (!MonoSingletone<PlayInformation>.Instance.bStageFirstClear)
			{
				MapTable.Map map = MonoSingletone<TableIndex>.Instance.tableMap[curMapIndex];
				switch (map.StageIndex)
				{
				case 104:
				case 205:
				case 304:
				case 404:
				case 504:
				case 605:
				case 704:
					CheckOpenMode(map.GroupIndex, MonoSingletone<PlayInformation>.Instance.Diffculty);
					break;
				}
			}
			MonoSingletone<PlayInformation>.Instance.bStageFirstClear = true;
		}
		UISingletone<BarTop>.Instance.IsShow = true;
		// Runs after every branch; a level-up shows its effect through EffectTime after a 0.5
		// second delay.
		CheckLevelUp(true);
		MonoSingletone<AudioPlayer>.Instance.PlayBgm(m_kLobbySound, 0.6f);
		MonoSingletone<AudioPlayer>.Instance.SetVolume();
	}

	public void DefaultLanguage()
	{
		SetLanguage(MonoSingletone<PlayInformation>.GInstance.language);
	}

	/// <summary>
	/// Hides the pages directly without touching curPage, so history still points at whatever was
	/// set before.
	/// </summary>
	public void AllPageHide()
	{
		UISingletone<PageMain>.Instance.IsShow = false;
		UISingletone<PageAreaSelect>.Instance.IsShow = false;
		UISingletone<PageGun>.Instance.IsShow = false;
		UISingletone<PageMission>.Instance.IsShow = false;
		UISingletone<PageShop>.Instance.IsShow = false;
		UISingletone<PageSkill>.Instance.IsShow = false;
	}

	/// <summary>
	/// When IsDayAchievementChange reports a change, daily game data and achievements are reset and
	/// new ones drawn, before logindate is overwritten with the current time and saved.
	/// </summary>
	public void CheckLoginDate()
	{
		if (MonoSingletone<PlayInformation>.Instance.IsDayAchievementChange())
		{
			MonoSingletone<PlayInformation>.Instance.ResetGameData(AchievementsTable.Type.Day);
			MonoSingletone<PlayInformation>.Instance.ResetDayAchievment();
			MonoSingletone<PlayInformation>.Instance.GetNewDayAchievement();
		}
		MonoSingletone<PlayInformation>.Instance.logindate = DateTime.Now;
		MonoSingletone<PlayInformation>.Instance.Save(false);
	}

	public void CheckGoogleAdd()
	{
		if (!TutorialManager.instance)
		{
			// Integer Random.Range excludes the upper bound, so num is 1 to 4 and the cash popup
			// appears with a 1 in 4 chance, never during a tutorial.
			int num = UnityEngine.Random.Range(1, 5);
			if (num == 1)
			{
				PopupShow(UISingletone<AddPlusCashPopup>.Instance);
			}
		}
	}

	/// <summary>
	/// Difficulty 2 shows nothing. Difficulty 0 loads the Hard prefab labelled with the normal
	/// difficulty string, difficulty 1 the Hell prefab labelled with the hard string; the label is
	/// the formatted area name followed by that string.
	/// </summary>
	public void CheckOpenMode(int iArea, int iDifficulty)
	{
		if (iDifficulty == 2)
		{
			return;
		}
		if (iDifficulty == 0)
		{
			GameObject original = (GameObject)Resources.Load("SystemPrefab/Modeeffect_Hard");
			kObjMode = UnityEngine.Object.Instantiate(original) as GameObject;
			string text = string.Format(StringTable.Instance["UIL_AreaName"], iArea) + " " + StringTable.Instance["UIL_Stage_Difficulty_Nomal"];
			kObjMode.transform.FindChild("Label").GetComponent<UILabel>().text = text;
			// The delegate resolves its target by method name, so renaming CloseModePopup would
			// silently unhook the OK button.
			EventDelegate eventDelegate = new EventDelegate(this, "CloseModePopup");
			EventDelegate.Add(kObjMode.transform.FindChild("BtnOk").GetComponent<UIButton>().onClick, eventDelegate);
		}
		else if (iDifficulty == 1)
		{
			GameObject original2 = (GameObject)Resources.Load("SystemPrefab/Modeeffect_Hell");
			kObjMode = UnityEngine.Object.Instantiate(original2) as GameObject;
			string text2 = string.Format(StringTable.Instance["UIL_AreaName"], iArea) + " " + StringTable.Instance["UIL_Stage_Difficulty_Hard"];
			kObjMode.transform.FindChild("Label").GetComponent<UILabel>().text = text2;
			EventDelegate eventDelegate2 = new EventDelegate(this, "CloseModePopup");
			EventDelegate.Add(kObjMode.transform.FindChild("BtnOk").GetComponent<UIButton>().onClick, eventDelegate2);
		}
		// The instance is parented under the lobby with unit scale at the lobby's local origin.
		kObjMode.transform.parent = base.transform;
		kObjMode.transform.localScale = Vector3.one;
		kObjMode.transform.localPosition = Vector3.zero;
	}

	public void CloseModePopup()
	{
		UnityEngine.Object.Destroy(kObjMode);
	}

	public void CheckLevelUp(bool bStart)
	{
		if (MonoSingletone<PlayInformation>.Instance.CheckIsLevelup(bStart))
		{
			// Invoke also looks the method up by name; EffectTime must keep this name.
			Invoke("EffectTime", 0.5f);
		}
	}

	/// <summary>
	/// Outside tutorials and while AppraiseValue is nonzero, each call increments iAppraiseCount;
	/// on the call where it equals 4 the review notice shows and the count restarts at 0, so the
	/// notice appears every fifth qualifying entry.
	/// </summary>
	public void CheckAppraise()
	{
		if (!TutorialManager.instance && MonoSingletone<PlayInformation>.Instance.AppraiseValue != 0)
		{
			if (MonoSingletone<PlayInformation>.Instance.iAppraiseCount == 4)
			{
				UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_Review"].Convert(), true, false, 0);
				MonoSingletone<PlayInformation>.Instance.iAppraiseCount = 0;
			}
			else
			{
				MonoSingletone<PlayInformation>.Instance.iAppraiseCount++;
			}
		}
	}

	/// <summary>
	/// At most one pack is shown per call, checked in order 1 to 4; the shown pack drops from 2 to
	/// 1 so it is not offered again, and pack 4 also sets EventPack0 to 1.
	/// </summary>
	public void CheckSaleEvent()
	{
		if (MonoSingletone<PlayInformation>.Instance.EventPack1 == 2)
		{
			UISingletone<SaleEventPopup>.Instance.SaleEventShow(1, true);
			MonoSingletone<PlayInformation>.Instance.EventPack1 = 1;
		}
		else if (MonoSingletone<PlayInformation>.Instance.EventPack2 == 2)
		{
			UISingletone<SaleEventPopup>.Instance.SaleEventShow(2, true);
			MonoSingletone<PlayInformation>.Instance.EventPack2 = 1;
		}
		else if (MonoSingletone<PlayInformation>.Instance.EventPack3 == 2)
		{
			UISingletone<SaleEventPopup>.Instance.SaleEventShow(3, true);
			MonoSingletone<PlayInformation>.Instance.EventPack3 = 1;
		}
		else if (MonoSingletone<PlayInformation>.Instance.EventPack4 == 2)
		{
			UISingletone<SaleEventPopup>.Instance.SaleEventShow(4, true);
			MonoSingletone<PlayInformation>.Instance.EventPack0 = 1;
			MonoSingletone<PlayInformation>.Instance.EventPack4 = 1;
		}
	}

	private void EffectTime()
	{
		UISingletone<PageEffect>.Instance.LevelupEffec(MonoSingletone<PlayInformation>.Instance.level);
	}

	/// <summary>
	/// Non-page groups are ignored, and choosing the page already shown sends it CloseMethod
	/// without touching history. Otherwise history shifts one step: with Main then Shop shown,
	/// choosing Skill gives preprePage Main, prePage Shop, curPage Skill.
	/// </summary>
	public void PageChange(UISingletoneBase page)
	{
		if (page.GroupType != UISingletoneBase.eMenuType.Page)
		{
			return;
		}
		if (curPage == page)
		{
			curPage.SendMessage("CloseMethod", SendMessageOptions.DontRequireReceiver);
			return;
		}
		UISingletone<StarRewardUi>.Instance.IsShow = false;
		if ((bool)curPage)
		{
			curPage.IsShow = false;
		}
		preprePage = prePage;
		prePage = curPage;
		curPage = page;
		page.IsShow = true;
	}

	/// <summary>
	/// Update calls this only when curPopup is non-null; CloseMethod receives UiEvent.Null as its
	/// argument.
	/// </summary>
	public void EventPopupClose()
	{
		curPopup.SendMessage("CloseMethod", UiEvent.Null, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Pops the popup pair one level: the previous popup becomes current and its slot is emptied,
	/// so a second call clears curPopup.
	/// </summary>
	public void ResetCurPopup()
	{
		if (prePopup != null)
		{
			curPopup = prePopup;
			prePopup = null;
		}
		else
		{
			curPopup = null;
		}
	}

	/// <summary>
	/// Rejects null, non-popup groups and the popup already current. The old current popup moves to
	/// prePopup but is not hidden.
	/// </summary>
	public void PopupShow(UISingletoneBase popup)
	{
		if (!(popup == curPopup) && !(popup == null) && popup.GroupType == UISingletoneBase.eMenuType.Popup)
		{
			popup.IsShow = true;
			if (curPopup != null)
			{
				prePopup = curPopup;
			}
			curPopup = popup;
		}
	}

	/// <summary>
	/// Escape press or Q release both act as Back. Without TutorialManager the order is level-up
	/// display, gun tutorial dialog, mode popup, current popup, then page Back; while the gun
	/// tutorial step is above 0 and no dialog is open, the key does nothing.
	/// </summary>
	private void Update()
	{
		if (!Input.GetKeyDown(KeyCode.Escape) && !Input.GetKeyUp(KeyCode.Q))
		{
			return;
		}
		if (!TutorialManager.instance)
		{
			if (UISingletone<PageEffect>.Instance.rootLevelup.transform.gameObject.activeSelf)
			{
				UISingletone<PageEffect>.Instance.LevelDisplayMethod();
			}
			else if (TutorialGun.instance != null)
			{
				if (TutorialGun.instance.m_kTuTorial != null && TutorialGun.instance.m_kTuTorial.bDialogActive)
				{
					TutorialGun.instance.m_kTuTorial.EventStep();
				}
				else if (TutorialGun.instance.m_iStep <= 0)
				{
					if (kObjMode != null)
					{
						CloseModePopup();
					}
					else if (curPopup == null)
					{
						EventBack();
					}
					else
					{
						EventPopupClose();
					}
				}
			}
			else if (kObjMode != null)
			{
				CloseModePopup();
			}
			else if (curPopup == null)
			{
				EventBack();
			}
			else
			{
				EventPopupClose();
			}
		}
		else if (UISingletone<PageEffect>.Instance.rootLevelup.transform.gameObject.activeSelf)
		{
			UISingletone<PageEffect>.Instance.LevelDisplayMethod();
		}
		else if (UISingletone<PageEventNotice>.Instance.IsShow)
		{
			UISingletone<PageEventNotice>.Instance.IsShow = false;
			MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
		}
		else if ((bool)TutorialManager.instance.m_kTuTorial && TutorialManager.instance.m_kTuTorial.bDialogActive)
		{
			TutorialManager.instance.m_kTuTorial.EventStep();
		}
		else if (TutorialManager.instance.bBackButtonEvent)
		{
			UISingletone<BarTop>.Instance.TutorialBack();
		}
		else if (UISingletone<CommonPopup>.Instance.IsShow)
		{
			UISingletone<CommonPopup>.Instance.IsShow = false;
			MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
		}
		else
		{
			MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<CommonPopup>.Instance);
		}
	}

	/// <summary>
	/// When curPage equals prePage there is nowhere to go, so the page gets CloseMethod; on
	/// PageAreaSelect with a selected point, Back zooms out first. Otherwise history pops one step:
	/// from Main, Shop, Skill (oldest first), Back shows Shop with prePage Main and preprePage
	/// refilled with Main.
	/// </summary>
	public void EventBack()
	{
		if (curPage == prePage)
		{
			curPage.SendMessage("CloseMethod", SendMessageOptions.DontRequireReceiver);
			return;
		}
		if (curPage == UISingletone<PageAreaSelect>.Instance && UISingletone<PageAreaSelect>.Instance.CurrentPointui != null)
		{
			UISingletone<PageAreaSelect>.Instance.ZoomOut();
			return;
		}
		UISingletone<StarRewardUi>.Instance.IsShow = false;
		if (prePage == UISingletone<PageAreaSelect>.Instance)
		{
			bEventBack = true;
		}
		curPage.IsShow = false;
		prePage.IsShow = true;
		curPage = prePage;
		prePage = preprePage;
		preprePage = UISingletone<PageMain>.Instance;
		// With bTutorialGunEvent set, reaching PageMain by Back also rechecks the sale popups.
		if (bTutorialGunEvent && curPage == UISingletone<PageMain>.Instance)
		{
			CheckSaleEvent();
		}
	}

	/// <summary>
	/// Scales the pixel width to a view 720 units high: a 1920x1080 camera gives 1920 * 720 / 1080
	/// = 1280.
	/// </summary>
	public float ScreenWidth()
	{
		float width = camera.pixelRect.width;
		float height = camera.pixelRect.height;
		return width * 720f / height;
	}
}
