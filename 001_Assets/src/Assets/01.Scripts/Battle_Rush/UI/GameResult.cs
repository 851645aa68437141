/*
 * Builds the end-of-game result screen for three play modes: a regular stage result, a Hell Lift
 * run summary and an infinite rush round summary. Show is the entry point. It branches on
 * PlayInformation's play mode, fills labels, grants gold, exp, armor and achievement rewards into
 * PlayInformation, and saves. In the regular mode it then chains coroutines that reveal stars,
 * then rows, then the XP gauge and then rolling reward numbers. Every navigation handler resets
 * Time.timeScale to 1 and loads scene index 1 after raising a map event id on PlayInformation.
 * Init must run before any button responds, because it binds the handlers and caches the panel
 * that CoShowAction fades.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GardeVio;
using LitJson;

/// <summary>
/// One result screen, reached through UISingletone&lt;GameResult&gt;. The Hell Lift and infinite
/// panels are switched on in place of m_kObjResult rather than shown alongside it.
/// </summary>
public class GameResult : UISingletone<GameResult>
{
    #region [inspector]

    /// <summary>
    /// Root of the regular stage result panel. It is hidden whenever either special mode shows its
    /// own panel.
    /// </summary>
    [SerializeField]
    private GameObject m_kObjResult;
    [SerializeField]
    private GameObject m_kObjHellLiftResult;
    [SerializeField]
    private GameObject m_kObjInfiniteResult;
   
    /// <summary>
    /// Receives GameTopTime's elapsed time string in Show, not a mission name.
    /// </summary>
    [SerializeField]
    private UILabel labelMission;
    [SerializeField]
    private UILabel labelKills;
    [SerializeField]
    private UILabel labelHeadShot;

    /// <summary>
    /// XP gauge whose fillAmount is progress within the current level, 0 to 1. Show first sets it
    /// from the pre-reward xp, and XpShow then animates it.
    /// </summary>
    [SerializeField]
    private UISprite spriteXp;
    [SerializeField]
    private UILabel labelGold;
    /// <summary>
    /// Show's regular flow never writes this label; ObjMove rolls the stage medal count into it.
    /// </summary>
    [SerializeField]
    private UILabel labelCash;
    [SerializeField]
    private UILabel labelXp;
    [SerializeField]
    private UILabel labelLevel;

    [SerializeField]
    private UIButton btnOk;

    [SerializeField]
    private UITexture labelMissionSuccess;
    [SerializeField]
    private GameObject ObjMissionSuccess;
    [SerializeField]
    private UITexture labelMissionFail;
    [SerializeField]
    private GameObject ObjMissionFail;
    /// <summary>
    /// Sampled by CoShowAction with seconds since the fade started; the result becomes the panel
    /// alpha directly.
    /// </summary>
    [SerializeField]
    private AnimationCurve curveAnimation;

    [SerializeField]
    private AudioSource audioSuccess;
    [SerializeField]
    private AudioSource audioFail;

    /// <summary>
    /// These page buttons are bound by Init to onClickMoveGun, onClickMoveSkill, onClickMoveLobby
    /// and onClickArea.
    /// </summary>
    [SerializeField]
    public UIButton btnPageGun;
    [SerializeField]
    private UIButton btnPagaSkill;
    [SerializeField]
    private UIButton btnPageLobby;
    [SerializeField]
    private UIButton btnPageArea;

    /// <summary>
    /// Revealed one by one by ObjMove; the element at index 3 also starts the XP gauge animation.
    /// </summary>
    [SerializeField]
    private GameObject[] objList;

    /// <summary>
    /// Difficulty badges: Diffculty 0 shows neither, 1 shows spriteHard, and any other value shows
    /// spriteHell.
    /// </summary>
    [SerializeField]
    private UISprite spriteHard;
    [SerializeField]
    private UISprite spriteHell;

    /// <summary>
    /// Index 0 shows iMissionRewardGold and index 1 shows iMissionRewardExp. Each label is hidden
    /// when its amount is zero or less.
    /// </summary>
    [SerializeField]
    private UILabel[] labelMissionReward;

    /// <summary>
    /// Achievement rows. Slot i pairs with the i-th stage achievement, and unused slots are emptied
    /// with Set(null, false, false).
    /// </summary>
    [SerializeField]
    private List<ResultRewardIcon> listRewards = new List<ResultRewardIcon>();

    /// <summary>
    /// Item slots filled front to back: achievement reward items come first, then one ranking
    /// entry. Slots past the last filled one are disabled.
    /// </summary>
    [SerializeField]
    private List<ResultItem> listItems = new List<ResultItem>();

    /// <summary>
    /// ShowStar activates these in order, one per cleared stage achievement.
    /// </summary>
    [SerializeField]
    private List<UISprite> listStars = new List<UISprite>();

    #region hell life stage
    [SerializeField]
    private UITexture m_kTexture_Success;
    [SerializeField]
    private UITexture m_kTexture_Fail;

    [SerializeField]
    private GameObject m_kObj_Stage;
    /// <summary>
    /// Stage markers. Index 5 is hidden, and m_kObj_Stage is moved, when the zone has no map entry
    /// for stage 5.
    /// </summary>
    [SerializeField]
    private UISprite[] m_kSprite_Stage;
    /// <summary>
    /// Cleared-stage markers, lit up to the reached stage by HellLiftShow.
    /// </summary>
    [SerializeField]
    private UISprite[] m_kSprite_ClearStage;

    [SerializeField]
    private UILabel[] m_kLabel_Info; // {kill, headshot}
    [SerializeField]
    private UILabel m_kLabel_RewardGold;
    [SerializeField]
    private UILabel m_kLabel_RewardBonusGold;
    [SerializeField]
    private UILabel m_kLabel_RewardExp;
    [SerializeField]
    private UILabel m_kLabel_RewardBonusExp;
    [SerializeField]
    private UILabel m_kLabel_RewardMedal;

    /// <summary>
    /// HellLiftShow writes into the first six entries, one for each ArmorKind from 0 to 5.
    /// </summary>
    [SerializeField]
    private List<ResultItem> m_kList_ArmorItems = new List<ResultItem>();

    #endregion

    #region endless reward

    [SerializeField]
    private UILabel m_kLabel_Infi_Round;
    /// <summary>
    /// Index 0 shows kills and index 1 shows head hits, the same layout as m_kLabel_Info.
    /// </summary>
    [SerializeField]
    private UILabel[] m_kLabel_Infi_Info;
    [SerializeField]
    private UILabel m_kLabel_Infi_RewardGold;
    [SerializeField]
    private UILabel m_kLabel_Infi_RewardExp;
    
    /// <summary>
    /// Its label shows the revive price, or a dash once a revive was bought.
    /// </summary>
    [SerializeField]
    private UIButton m_btn_Revive;
    [SerializeField]
    private UILabel m_label_Revive;
    [SerializeField]
    private UIButton m_btn_Quit;

    /// <summary>
    /// Shown during the white fade before the reward roll, then hidden by onFinishedReward.
    /// </summary>
    [SerializeField]
    private GameObject m_Obj_Reward;
    [SerializeField]
    private UISprite m_sprite_White;
    [SerializeField]
    private UISprite m_sprite_Reward;
    /// <summary>
    /// Indices 0 to 3 are the icons for reward ranks 0 to 3. Index 4 is the shared armor icon,
    /// whose sprite is set per armor kind.
    /// </summary>
    [SerializeField]
    private GameObject[] m_objReward;
    [SerializeField]
    private UILabel m_labelReward;

    /// <summary>
    /// Set once a revive is bought and never cleared in this class, so every later InfiniteShow
    /// disables the revive button.
    /// </summary>
    bool m_isRevive;
    /// <summary>
    /// A gold value of 0 also means the reward was already granted; InfiniteReward relies on this.
    /// </summary>
    int m_iInfiniteRewardGold, m_iInfiniteRewardExp;   // 판이 끝날 때 받을 무한 모드 보상

    #endregion

    #endregion
    #region [member]
    private float startTime;
    /// <summary>
    /// Cached by Init. CoShowAction writes its alpha, so Init has to run first.
    /// </summary>
    private UIPanel panel;
    /// <summary>
    /// Handles of the three RewardNumber coroutines; ObjMove rebuilds the list each time it runs.
    /// </summary>
    private List<Coroutine> m_kCoroutine_RewardNumber;
    #endregion

	#region [member public]
	/// <summary>
	/// Copy of the last Show outcome, written only in the regular mode.
	/// </summary>
	public bool bisSuccess;
    /// <summary>
    /// Set from outside this class. ObjMove subtracts these from StageRecord.gold and
    /// StageRecord.xp, so 1500 gold earned with a 500 mission reward rolls up as 1000.
    /// </summary>
    public int iMissionRewardGold;
    public int iMissionRewardExp;
    #endregion

    int m_iPreXp;						// 임무 완료후 경험치 게이지로 보상되기 전의 누적된 경험치 값

    #region [property public get ]
    public UIButton BtnOk
    {
        get
        {
            return btnOk;
        }
    }
    #endregion

    /// <summary>
    /// Binds each button to its handler by method name and clears each reward row's IsRewardAction.
    /// It also records the start time and caches the UIPanel.
    /// </summary>
    private void Init()
    {
        // EventDelegate resolves the target by this string, so each handler must keep exactly the
        // name written here.
        EventDelegate del = new EventDelegate(this, "OkMethod");
        EventDelegate.Add(btnOk.onClick, del);

        del = new EventDelegate(this, "onClickMoveGun");
        EventDelegate.Add(btnPageGun.onClick, del);
        del = new EventDelegate(this, "onClickMoveSkill");
        EventDelegate.Add(btnPagaSkill.onClick, del);
        del = new EventDelegate(this, "onClickMoveLobby");
        EventDelegate.Add(btnPageLobby.onClick, del);
        del = new EventDelegate(this, "onClickArea");
        EventDelegate.Add(btnPageArea.onClick, del);

        // Revive and quit belong to the infinite panel, so they are bound only when the current
        // mode is infinite rush.
        if (MonoSingletone<PlayInformation>.Instance.GetPlayMode() == PlayInformation.eGamePlayMode.eINFINITE_RUSH)
        {
            del = new EventDelegate(this, "onClickRevive");
            EventDelegate.Add(m_btn_Revive.onClick, del);
            del = new EventDelegate(this, "onClickInfiniteMode");
            EventDelegate.Add(m_btn_Quit.onClick, del);
        }

        foreach(var iter in listRewards)
        {
            iter.IsRewardAction = false;
        }

        startTime = Time.time;
        panel = GetComponent<UIPanel>();
    }

    /// <summary>
    /// Fades the whole panel for five seconds. Each pass of about 10 ms sets panel.alpha to the
    /// curve's value at the elapsed time. When the loop ends, the last sampled alpha stays.
    /// </summary>
    IEnumerator CoShowAction()
    {
        float curTime = Time.time;
        while (Time.time - curTime < 5f)
        {
            float alphaValue = curveAnimation.Evaluate(Time.time - curTime);
            panel.alpha = alphaValue;
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Pressing the 5 key plays the reward animation on the second row. listRewards needs at least
    /// two entries for this.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            listRewards[1].RewardAction(1);
        }
    }

    /// <summary>
    /// Raises map event 3 first when the tutorial is at step 101. It then raises 5 in Hell Lift or
    /// 6 in infinite rush, so two events can be raised in order.
    /// </summary>
    public void OkMethod()
    {
        if (TutorialGun.instance != null)
        {
            if (TutorialGun.instance.m_iStep == 101) MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(3);
        }
        if (MonoSingletone<PlayInformation>.Instance.GetPlayMode() == PlayInformation.eGamePlayMode.eHELL_LIFT)
        {
            MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(5);
        }
        else if (MonoSingletone<PlayInformation>.Instance.GetPlayMode() == PlayInformation.eGamePlayMode.eINFINITE_RUSH)
        {
            MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(6);
        }
            
        // timeScale persists across scene loads, so it is restored to 1 before scene index 1 is
        // loaded.
        Time.timeScale = 1f;
        Application.LoadLevel(1);
    }

    /// <summary>
    /// The page handlers differ only in the map event id they pass before the same timeScale reset
    /// and scene load.
    /// </summary>
    void onClickMoveGun()
    {
        MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(3);
        Time.timeScale = 1f;
        Application.LoadLevel(1);
    }

    void onClickMoveSkill()
    {
        MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(4);
        Time.timeScale = 1f;
        Application.LoadLevel(1);
    }

    void onClickArea()
    {
        MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(1);
        Time.timeScale = 1f;
        Application.LoadLevel(1);
    }

    /// <summary>
    /// Refuses with a network notice when offline. Otherwise it charges for a revive, marks the
    /// revive as used, hides the screen and sets Revival. The pending infinite reward is left in
    /// place, and the next InfiniteShow overwrites it.
    /// </summary>
    void onClickRevive()
    {
        if (!AJavaPlugin.R().IsOnline())
        {
            UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_Network_Error"], false, false, 0);
            return;
        }
        // The price goes as a negated string, so a RiviveCount of 30 is sent as "-30".
        AObsanorPlatform.R().BillingApply(
            "100001",
            "InfiniteModeStart",
            (-MonoSingletone<TableIndex>.Instance.Config.RiviveCount).ToString(),
            true
            );
        m_isRevive = true;
        IsShow = false;
        AEndlessDungeon.R().Revival = true;
    }

    /// <summary>
    /// Grants the pending infinite reward through HellLiftReward and saves. Gold is zeroed
    /// afterwards, and a zero gold value returns at once, so the quit path and the lobby button
    /// cannot both pay out.
    /// </summary>
    void InfiniteReward()
    {
        if (m_iInfiniteRewardGold == 0)
            return;
        MonoSingletone<PlayInformation>.Instance.HellLiftReward(m_iInfiniteRewardGold, m_iInfiniteRewardExp);
        MonoSingletone<PlayInformation>.Instance.Save(true);
        m_iInfiniteRewardGold = 0;
    }

    /// <summary>
    /// Quit path of infinite rush. It grants the pending reward, swaps the result panel for the
    /// reward panel, and fades a white sprite from 0 to 1 over one second.
    /// </summary>
    void onClickInfiniteMode()
    {
        InfiniteReward();
        m_kObjInfiniteResult.gameObject.SetActive(false);
        m_Obj_Reward.gameObject.SetActive(true);
        m_sprite_White.gameObject.SetActive(true);

        // An existing TweenAlpha is reused, and one is added only when the sprite has none.
        TweenAlpha tweener = m_sprite_White.gameObject.GetComponent<TweenAlpha>();
        if (tweener == null)
            tweener = m_sprite_White.gameObject.AddComponent<TweenAlpha>();

        tweener.from = 0f;
        tweener.to = 1f;
        tweener.duration = 1f;
        tweener.PlayForward();

        // The reward roll starts when the tween finishes, not on a timer.
        EventDelegate del = new EventDelegate(this, "onFinishedReward");
        EventDelegate.Add(tweener.onFinished, del);
    }

    /// <summary>
    /// Rolls one random reward. Random.Range(0, 99) with ints yields 0 to 98, and dividing by 10
    /// gives a rank from 0 to 9 that indexes tableEndlessDungeonReward.
    /// </summary>
    void onFinishedReward()
    {
        m_sprite_White.gameObject.SetActive(false);
        m_Obj_Reward.gameObject.SetActive(false);
        m_sprite_Reward.gameObject.SetActive(true);

        int iRandomValue = Random.Range(0, 99);
        int iRank = iRandomValue / 10;
        EndlessDungeonReward.RoundData value = MonoSingletone<TableIndex>.Instance.tableEndlessDungeonReward[iRank];

        // The amount grows linearly with the round. For example, MinCount 100 and Round 20 at
        // round 4 give 100 + 20 * 3 = 160.
        int iRewardvalue = (int)(value.MinCount + value.Round * (AEndlessDungeon.R().Round - 1));

        m_labelReward.text = iRewardvalue.ToString();

        // Ranks 0 to 3 are cast to RewardType and credited by their own case, each with its own
        // icon. Ranks 4 to 9 become ArmorKind 0 to 5 on icon slot 4; rank 7 gives kind 3 and the
        // sprite Icon_I3.
        if (iRank < 4)
        {
            m_objReward[iRank].gameObject.SetActive(true);

            switch ((EndlessDungeonReward.RewardType)iRank)
            {
                case EndlessDungeonReward.RewardType.Cash:
                    // The cash bonus is stamped with the current local time, formatted as a
                    // string.
                    AObsanorPlatform.R().BillingBonus(iRewardvalue, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "B1", false);
                    break;
                case EndlessDungeonReward.RewardType.Gold:
                    MonoSingletone<PlayInformation>.Instance.BuyGoldCashCallBack(iRewardvalue);
                    break;
                case EndlessDungeonReward.RewardType.Energy:
                    MonoSingletone<PlayInformation>.Instance.AddAp(iRewardvalue);
                    break;
                case EndlessDungeonReward.RewardType.GoldMedal:
                    ANetwork.R().MedalRequest(1, iRewardvalue, 0);
                    break;
            }
        }
        else
        {
            m_objReward[4].gameObject.SetActive(true);
            m_objReward[4].GetComponent<UISprite>().spriteName = "Icon_I" + (iRank - 4);

            MonoSingletone<PlayInformation>.Instance.IncArmor((ArmorKind)(iRank - 4), iRewardvalue);
        }

        // A single save covers whichever branch ran; the OK button that InfiniteShow hid is then
        // shown.
        MonoSingletone<PlayInformation>.Instance.Save(true);

        btnOk.gameObject.SetActive(true);
    }

    /// <summary>
    /// The lobby button is also used in infinite rush, so it grants any pending reward first.
    /// InfiniteReward does nothing when none is pending.
    /// </summary>
    public void onClickMoveLobby()
    {
        InfiniteReward();
        MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(0);
        Time.timeScale = 1f;
        Application.LoadLevel(1);
    }

    /// <summary>
    /// Waits one second, then lights iCount stars 0.3 s apart; iCount must not exceed
    /// listStars.Count. Only on success does it chain into ObjMove, so the row reveal, XP gauge and
    /// rolling numbers run only after a win.
    /// </summary>
    IEnumerator ShowStar(int iCount, bool isSuccess)
    {
        int iT = 0;
        // The loop runs exactly once, acting as a single one-second wait.
        while (iT < 1)
        {
            iT++;
            yield return new WaitForSeconds(1f);
        }

        int iC = 0;
        while (iC < iCount)
        {
            listStars[iC].gameObject.SetActive(true);
            iC++;
            yield return new WaitForSeconds(0.3f);
        }

        if (isSuccess)
        {
            StartCoroutine("ObjMove");
        }
    }

    /// <summary>
    /// bSuccess가 false가 들어오면 점수 결과 출력.
    /// </summary>
    /// <param name="bSuccess"></param>
    /// <returns>true면 다음 스테이지 진입, false면 결과 출력</returns>
    private bool ShowHellLiftModeResult(bool bSuccess)
    {
        if (bSuccess)
        {
            // When another stage follows, no summary is built and Show returns immediately.
            if (MonoSingletone<PlayInformation>.Instance.StartNextHellLiftStage())
            {
                return true;
            }
            else
            {
                HellLiftShow(true);
            }
        }
        else
        {
            HellLiftShow(false);
        }

        // Hell Lift uses the shared IsShow flag but replaces the regular panel with its own.
        IsShow = true;
        m_kObjResult.gameObject.SetActive(false);
        m_kObjHellLiftResult.gameObject.SetActive(true);

        return false;
    }

    /// <summary>
    /// Infinite rush shows only its own panel; both the regular and Hell Lift roots are hidden.
    /// </summary>
    private void ShowInfinieModeResult(bool bSuccess)
    {
        InfiniteShow(bSuccess);

        IsShow = true;
        m_kObjResult.gameObject.SetActive(false);
        m_kObjHellLiftResult.gameObject.SetActive(false);
        m_kObjInfiniteResult.gameObject.SetActive(true);
    }

    /// <summary>
    /// Entry point after a game ends. Hell Lift and infinite rush hand off to their own builders.
    /// Every other mode runs the regular flow, where clears and achievements are written before the
    /// star count is read, so the stars include this run's clears.
    /// </summary>
    public void Show(bool isSuccess)
    {
        switch(MonoSingletone<PlayInformation>.Instance.GetPlayMode())
        {
            case PlayInformation.eGamePlayMode.eHELL_LIFT:
                {
                    if (ShowHellLiftModeResult(isSuccess))
                    {
                        return;//본 스테이지로 이동
                    }
                }
                break;

            case PlayInformation.eGamePlayMode.eINFINITE_RUSH:
                {
                    ShowInfinieModeResult(isSuccess);
                }
                break;

            default:
                // Stops the top timer before its ElapsedTime and TimeString are read further down.
                UISingletone<GameTopTime>.Instance.GameOver();
                Screen.lockCursor = false;

                IsShow = true;
                bisSuccess = isSuccess;
                StartCoroutine(CoShowAction());

                MonoSingletone<AudioPlayer>.Instance.PlayBgmStop();
                // Firing is turned off while the result is on screen.
                MonoSingletone<WeaponManager>.Instance.IsFireEnable = false;

                //이걸 먼저 해줘야 작업이 완료된 후 체크가 가능하다!!
                if (isSuccess)
                {
                    // bStageFirstClear is set false when IsClearedStage reports this stage as not
                    // yet cleared at this difficulty. The check must stay ahead of ClearStage
                    // below.
                    if (!MonoSingletone<PlayInformation>.Instance.IsClearedStage(
                        MonoSingletone<PlayInformation>.Instance.Diffculty,
                        MonoSingletone<PlayInformation>.Instance.currentmap))
                        MonoSingletone<PlayInformation>.Instance.bStageFirstClear = false;

                    labelMissionSuccess.gameObject.SetActive(true);
                    labelMissionFail.gameObject.SetActive(false);
                    ObjMissionSuccess.SetActive(true);
                    ObjMissionFail.SetActive(false);
                    MonoSingletone<AudioPlayer>.Instance.PlayOneShot(audioSuccess.clip, 1f);

                    if (MonoSingletone<PlayInformation>.Instance.Diffculty == 0)
                    {
                        spriteHard.gameObject.SetActive(false);
                        spriteHell.gameObject.SetActive(false);
                    }
                    else if (MonoSingletone<PlayInformation>.Instance.Diffculty == 1)
                    {
                        spriteHard.gameObject.SetActive(true);
                        spriteHell.gameObject.SetActive(false);
                    }
                    else
                    {
                        spriteHard.gameObject.SetActive(false);
                        spriteHell.gameObject.SetActive(true);
                    }
                }
                else
                {
                    labelMissionSuccess.gameObject.SetActive(false);
                    labelMissionFail.gameObject.SetActive(true);
                    ObjMissionSuccess.SetActive(false);
                    ObjMissionFail.SetActive(true);
                    MonoSingletone<AudioPlayer>.Instance.PlayOneShot(audioFail.clip, 1f);

                    // On failure, EventPackCheck may move an event pack state from 3 back to 2.
                    EventPackCheck(MonoSingletone<PlayInformation>.Instance.currentmap);
                }

                // All item slots start disabled; the success branch enables the ones it fills.
                for (int i = 0; i < listItems.Count; ++i)
                {
                    listItems[i].IsEnable = false;
                }

                // The xp is read here, before any reward is applied below, so the gauge can start
                // from the old value.
                m_iPreXp = MonoSingletone<PlayInformation>.Instance.xp;						// 경험치 추가가 되기전의 xp 값 백업
                {
                    int expPrev;
                    int expNext;
                    int level = MonoSingletone<TableIndex>.Instance.tableLevel.GetLevelExperience(m_iPreXp, out expPrev, out expNext);
                    // Progress within the level: with expPrev 1000, expNext 2000 and xp 1500,
                    // fillAmount is 0.5.
                    spriteXp.fillAmount = (float)(m_iPreXp - expPrev) / (float)(expNext - expPrev);
                    labelLevel.text = "Lv." + level;
                }

                if (isSuccess)
                {
                    // With launch event 1, specific map indices open event quests 0 to 5 in the
                    // order of these cases.
                    switch (AObsanorPlatform.R().GetLunchingEvent())
                    {
                        case 1:
                            switch (MonoSingletone<PlayInformation>.Instance.currentmap)
                            {
                                case 102:
                                    UISingletone<EventQuestPopup>.Instance.EventQuestShow(0);
                                    break;

                                case 103:
                                    UISingletone<EventQuestPopup>.Instance.EventQuestShow(1);

                                    // On map 103 at Diffculty 0, the tutorial advances to Step_1_1
                                    // only when it exists and gun 2 is owned but below its max
                                    // damage upgrade.
                                    if(MonoSingletone<PlayInformation>.Instance.Diffculty == 0
                                        && TutorialGun.instance != null
                                        && MonoSingletone<PlayInformation>.Instance.HaveGun(2))
                                    {
                                        int iUpgradeLevel = MonoSingletone<PlayInformation>.Instance.GetGunLevel(2, GunAbilityKind.Damage);
                                        WeaponTable.WeaponInfo info =  MonoSingletone<TableIndex>.Instance.tableWeapon[2];

                                        if(iUpgradeLevel < info.MaxUpgradeLevel)
                                        {
                                            TutorialGun.instance.Step_1_1();
                                        }
                                    }
                                    
                                    break;

                                case 200:
                                    UISingletone<EventQuestPopup>.Instance.EventQuestShow(2);
                                    break;

                                case 301:
                                    UISingletone<EventQuestPopup>.Instance.EventQuestShow(3);
                                    break;

                                case 404:
                                    UISingletone<EventQuestPopup>.Instance.EventQuestShow(4);
                                    break;

                                case 605:
                                    UISingletone<EventQuestPopup>.Instance.EventQuestShow(5);
                                    break;
                            }
                            break;
                    }

                    // Play time is recorded and the stage marked cleared before the achievements
                    // are checked.
                    MonoSingletone<PlayInformation>.Instance.SpendTime(UISingletone<GameTopTime>.Instance.ElapsedTime);
                    MonoSingletone<PlayInformation>.Instance.ClearStage(MonoSingletone<PlayInformation>.Instance.currentmap);

                    List<AchievementsTable.Achievements> listAchi;
                    List<int> listClear;

                    listAchi = MonoSingletone<PlayInformation>.Instance.GetStageAchievements(MonoSingletone<PlayInformation>.Instance.currentmap);
                    listClear = MonoSingletone<PlayInformation>.Instance.CheckStageAchievement(MonoSingletone<PlayInformation>.Instance.currentmap);

                    // Next free slot in listItems, shared by achievement items and the ranking
                    // entry; listItems must hold enough slots for both.
                    int iIndex = 0;

                    for (int i = 0; i < listRewards.Count; ++i)
                    {
                        if (i < listAchi.Count)
                        {
                            // List<int>.Find returns 0 when nothing matches, so bClear is true
                            // only when CheckStageAchievement returned this achievement's nonzero
                            // Index.
                            bool bClear = listClear.Find(delegate(int data)
                            {
                                return data == listAchi[i].Index;
                            }) != 0;

                            if (bClear)
                            {
                                if (listAchi[i].RewardItem > 0)
                                {
                                    listItems[iIndex++].ItemResult(listAchi[i].RewardItem);
                                }

                                // Reward and clear flag are written before IsClearAchievement is
                                // read below, so a row cleared now shows as cleared.
                                MonoSingletone<PlayInformation>.Instance.Reward(listAchi[i].Index, true);
                                MonoSingletone<PlayInformation>.Instance.ClearAchievement(listAchi[i].Index);

                                // The row index doubles as the animation argument, so row 2 passes
                                // 2f.
                                listRewards[i].RewardAction((float)i);
                            }

                            bool bClearAchievement = MonoSingletone<PlayInformation>.Instance.IsClearAchievement(listAchi[i].Index);

                            listRewards[i].Set(listAchi[i], bClearAchievement, bClear);
                        }
                        else
                        {
                            listRewards[i].Set(null, false, false);
                        }
                    }

                    if (iMissionRewardGold > 0)
                    {
                        labelMissionReward[0].text = string.Format("+ {0:N0}", iMissionRewardGold.ToString());
                        labelMissionReward[0].gameObject.SetActive(true);
                    }
                    else
                    {
                        labelMissionReward[0].gameObject.SetActive(false);
                    }
                    if (iMissionRewardExp > 0)
                    {
                        labelMissionReward[1].text = string.Format("+ {0:N0}", iMissionRewardExp.ToString());
                        labelMissionReward[1].gameObject.SetActive(true);
                    }
                    else
                    {
                        labelMissionReward[1].gameObject.SetActive(false);
                    }

                    // A positive rank score takes the next item slot after any achievement items.
                    if (MonoSingletone<PlayInformation>.Instance.StageRecord.rankScore > 0)
                    {
                        listItems[iIndex++].RankingResult(MonoSingletone<PlayInformation>.Instance.StageRecord.rankScore);
                    }

                    // Turns on exactly the filled slots: two items plus a ranking give iIndex 3,
                    // which enables slots 0 to 2.
                    for (int i = 0; i < listItems.Count; ++i)
                    {
                        listItems[i].IsEnable = (i < iIndex);
                    }

                    MonoSingletone<PlayInformation>.Instance.ApplyMapReward(MonoSingletone<PlayInformation>.Instance.currentmap);
                }

                // Counts every cleared achievement of the stage, including earlier clears, to set
                // the star count. On failure this loop also fills the rows, because the success
                // loop did not run.
                int achivevment = 0;
                int failCount = 0;
                List<AchievementsTable.Achievements> STageAchi = MonoSingletone<PlayInformation>.Instance.GetStageAchievements(MonoSingletone<PlayInformation>.Instance.currentmap);
                foreach (AchievementsTable.Achievements iter in STageAchi)
                {
                    bool bClear = MonoSingletone<PlayInformation>.Instance.IsClearAchievement(iter.Index);
                    if (bClear)
                    {
                        achivevment++;
                    }

                    if (!isSuccess)
                    {
                        listRewards[failCount++].Set(iter, bClear, false);
                    }
                }

                StartCoroutine(ShowStar(achivevment, isSuccess));

                // Character data is applied and GetFullUpgrade is called before the stats are
                // reported and saved.
                MonoSingletone<PlayInformation>.Instance.ApplyToCharacterData();
                MonoSingletone<PlayInformation>.Instance.GetFullUpgrade();

                labelMission.text = UISingletone<GameTopTime>.Instance.TimeString;
                int iKill = MonoSingletone<PlayInformation>.Instance.StageRecord.kill;
                labelKills.text = iKill.ToString();
                // Kill and head-hit totals go to the leaderboards, and one save at the end stores
                // everything.
                MonoSingletone<PlayInformation>.Instance.LeaderBoardMonsterKillPlus(iKill);

                int iHs = MonoSingletone<PlayInformation>.Instance.StageRecord[HitPoint.eHitPoint.Head];
                labelHeadShot.text = iHs.ToString();
                MonoSingletone<PlayInformation>.Instance.LeaderBoardHeadShotPlus(iHs);
                MonoSingletone<PlayInformation>.Instance.Save(true);
                break;
        }
    }

    /// <summary>
    /// Acts only at Diffculty 0. Maps 200 to 304 affect EventPack1, 400 to 504 affect EventPack2,
    /// and 600 and above affect EventPack3. A pack at state 3 drops to 2, and other states and
    /// other maps change nothing.
    /// </summary>
    private void EventPackCheck(int iMapindex)
    {
        if (MonoSingletone<PlayInformation>.Instance.Diffculty == 0)
        {
            if (iMapindex >= 200 && iMapindex <= 304)
            {
                if (MonoSingletone<PlayInformation>.Instance.EventPack1 == 3)
                {
                    MonoSingletone<PlayInformation>.Instance.EventPack1 = 2;
                }
            }
            else if (iMapindex >= 400 && iMapindex <= 504)
            {
                if (MonoSingletone<PlayInformation>.Instance.EventPack2 == 3)
                {
                    MonoSingletone<PlayInformation>.Instance.EventPack2 = 2;
                }
            }
            else if (iMapindex >= 600 && MonoSingletone<PlayInformation>.Instance.EventPack3 == 3)
            {
                MonoSingletone<PlayInformation>.Instance.EventPack3 = 2;
            }
        }
    }

    /// <summary>
    /// Builds the Hell Lift summary from currentmap, where 304 gives zone 3 and stage 4. It sums
    /// stage rewards, scales them by difficulty, adds the kill bonus, and grants gold, exp and
    /// armor. It then saves and enables OK two seconds later.
    /// </summary>
    private void HellLiftShow(bool bSuccess)
    {
        UISingletone<GameTopTime>.Instance.GameOver();

        int iZone = MonoSingletone<PlayInformation>.Instance.currentmap / 100;

        {
            // key : GetUserID() + "HellLiftFirstPlay" + (iZone - 1) 으로 사용한다.
            int iKey = PlayerPrefs.GetInt(AObsanorPlatform.R().GetUserID() + "HellLiftFirstPlay" + (iZone - 1), -1);
            // -1 means the key was never written. The first result in a zone stores 0 and today's
            // day of the month.
            if (iKey == -1)
            {
                PlayerPrefs.SetInt(AObsanorPlatform.R().GetUserID() + "HellLiftFirstPlay" + (iZone - 1), 0);
                PlayerPrefs.SetInt(AObsanorPlatform.R().GetUserID() + "HellLiftFirstPlay_Day" + (iZone - 1), System.DateTime.Now.Day);
            }
        }

        // A zone with no stage 5 map hides the sixth marker and shifts the marker row.
        MapTable.Map map = MonoSingletone<TableIndex>.Instance.tableMap[iZone * 100 + 5];
        if (map == null)
        {
            m_kSprite_Stage[5].gameObject.SetActive(false);
            m_kObj_Stage.transform.localPosition = new Vector3(38f, 38f, 0f);
        }

        int iStage = MonoSingletone<PlayInformation>.Instance.currentmap % 100;

        if (bSuccess)
        {
            MonoSingletone<AudioPlayer>.Instance.PlayOneShot(audioSuccess.clip, 1f);

            // A rank update is sent only when HellLiftSecondSave returns true.
            if (MonoSingletone<PlayInformation>.Instance.HellLiftSecondSave(iZone))
            {
                ANetwork.R().Send_PACKET_UPDATE_SUB_RANK((short)iZone,
                                                            MonoSingletone<PlayInformation>.Instance.GetHellLiftSecond(iZone));
            }
            
            m_kTexture_Success.gameObject.SetActive(true);
            m_kTexture_Fail.gameObject.SetActive(false);

            // Success lights markers up to and including the current stage. The failure branch
            // lights only earlier ones, so stage 2 lights 0 to 2 on success and 0 to 1 on failure.
            for (int i = 0; i < m_kSprite_ClearStage.Length; ++i)
            {
                if (i <= iStage)
                {
                    m_kSprite_ClearStage[i].gameObject.SetActive(true);
                }
                else
                {
                    m_kSprite_ClearStage[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            MonoSingletone<AudioPlayer>.Instance.PlayOneShot(audioFail.clip, 1f);

            m_kTexture_Success.gameObject.SetActive(false);
            m_kTexture_Fail.gameObject.SetActive(true);

            for (int i = 0; i < m_kSprite_ClearStage.Length; ++i)
            {
                if (i < iStage)
                {
                    m_kSprite_ClearStage[i].gameObject.SetActive(true);
                }
                else
                {
                    m_kSprite_ClearStage[i].gameObject.SetActive(false);
                }
            }
        }

        m_kLabel_Info[0].text = MonoSingletone<PlayInformation>.Instance.StageRecord.kill.ToString();
        m_kLabel_Info[1].text = MonoSingletone<PlayInformation>.Instance.StageRecord[HitPoint.eHitPoint.Head].ToString();

        int iRewardGold = 0, iRewardExp = 0;
        if (bSuccess)
        {
            // Success sums stages 0 through iStage and failure sums 0 through iStage - 1, so
            // failing on stage 0 sums nothing. Every indexed map must exist in tableMap.
            for (int i = 0; i <= iStage; ++i)
            {
                int iSelect = iZone * 100 + i;
                iRewardGold += MonoSingletone<TableIndex>.Instance.tableMap[iSelect].RewardGold;
                iRewardExp += MonoSingletone<TableIndex>.Instance.tableMap[iSelect].RewardExp;
            }
        }
        else
        {
            for (int i = 0; i < iStage; ++i)
            {
                int iSelect = iZone * 100 + i;
                iRewardGold += MonoSingletone<TableIndex>.Instance.tableMap[iSelect].RewardGold;
                iRewardExp += MonoSingletone<TableIndex>.Instance.tableMap[iSelect].RewardExp;
            }
        }
       
        // Multiplied by Diffculty + 1: stage rewards of 300 plus 200 earned in play at Diffculty 1
        // give (300 + 200) * 2 = 1000.
        int iResultRewardGold = (iRewardGold + MonoSingletone<PlayInformation>.Instance.StageRecord.gold) * (MonoSingletone<PlayInformation>.Instance.Diffculty + 1);
        int iResultRewardExp = (iRewardExp + MonoSingletone<PlayInformation>.Instance.StageRecord.xp) * (MonoSingletone<PlayInformation>.Instance.Diffculty + 1);

        m_kLabel_RewardGold.text = string.Format("{0:N0}", iResultRewardGold);
        m_kLabel_RewardExp.text = string.Format("{0:N0}", iResultRewardExp);
        m_kLabel_RewardMedal.text = string.Format("{0:N0}", MonoSingletone<PlayInformation>.Instance.m_iStageMedalCount);

        int iRewardBonusGold = 0, iRewardBonusExp = 0;
        if (bSuccess)
        {
            // A bonus exists only on success. Gold is (kills + headshots) * zone, and exp adds a
            // factor of stage + 1. With 10 kills, 4 headshots, zone 2 and stage 3, that gives 28
            // gold and 112 exp.
            iRewardBonusGold = (MonoSingletone<PlayInformation>.Instance.StageRecord.kill + MonoSingletone<PlayInformation>.Instance.StageRecord.headshot) * iZone;
            m_kLabel_RewardBonusGold.text = string.Format("+{0:N0}", iRewardBonusGold);
            if (bSuccess)
            {
                iRewardBonusExp = (MonoSingletone<PlayInformation>.Instance.StageRecord.kill + MonoSingletone<PlayInformation>.Instance.StageRecord.headshot) * iZone * (iStage + 1);
                m_kLabel_RewardBonusExp.text = string.Format("+{0:N0}", iRewardBonusExp);
            }
            else
            {
                iRewardBonusExp = (MonoSingletone<PlayInformation>.Instance.StageRecord.kill + MonoSingletone<PlayInformation>.Instance.StageRecord.headshot) * iZone * iStage;
                m_kLabel_RewardBonusExp.text = string.Format("+{0:N0}", iRewardBonusExp);
            }
        }

        // Bonus labels show only when positive, so they stay hidden after a failure.
        m_kLabel_RewardBonusGold.gameObject.SetActive(iRewardBonusGold > 0);
        m_kLabel_RewardBonusExp.gameObject.SetActive(iRewardBonusExp > 0);
        // The granted amount is base plus bonus, matching the labels.
        MonoSingletone<PlayInformation>.Instance.HellLiftReward(
            iResultRewardGold + iRewardBonusGold,
            iResultRewardExp + iRewardBonusExp);

        // Box rolls cover 6 stages in zone 6 and 5 elsewhere on success, or the stages passed
        // before a failure.
        int iStageTime = 0;
        if (bSuccess)
        {
            if (iZone == 6) iStageTime = 6;
            else iStageTime = 5;
        }
        else
        {
            iStageTime = iStage;
        }
        int iBonusBoxCount = 0;
        // Each stage i adds a random 0 to zone + i - 1 plus zone * i, the square root of its
        // square. Zone 2 over five stages adds 2 + 4 + 6 + 8 + 10 = 30 plus the random part.
        for (int i = 1; i < iStageTime + 1; ++i) iBonusBoxCount += Random.Range(0, iZone + i) + (int)System.Math.Sqrt(iZone * iZone * i * i);

        // Divides by six, rounds to the nearest whole number and adds the zone: a total of 33 in
        // zone 2 gives (int)(5.5 + 0.5) + 2 = 8.
        int iBonusBoxCount50 = (int)(iBonusBoxCount / 6.0f + 0.5f) + iZone;

        // All six armor kinds get the same amount; each entry needs IconItem and Label children.
        for (int i = 0; i < 6; ++i )
        {
            m_kList_ArmorItems[i].transform.FindChild("IconItem").GetComponent<UISprite>().spriteName = "Icon_I" + (i).ToString();
            m_kList_ArmorItems[i].transform.FindChild("Label").GetComponent<UILabel>().text = (iBonusBoxCount50).ToString();

            MonoSingletone<PlayInformation>.Instance.IncArmor((ArmorKind)i, iBonusBoxCount50);
        }

        MonoSingletone<PlayInformation>.Instance.Save(true);

        // The OK button appears through OKBtnEnable after two seconds.
        Invoke("OKBtnEnable", 2f);
    }

    private void InfiniteShow(bool bSuccess)
    {
        {
            // key : GetUserID() + "InfiniteFirstPlay" 으로 사용한다.
            int iKey = PlayerPrefs.GetInt(AObsanorPlatform.R().GetUserID() + "InfiniteFirstPlay", -1);
            // Same first-play marker as in Hell Lift, but with no zone suffix on the key.
            if (iKey == -1)
            {
                PlayerPrefs.SetInt(AObsanorPlatform.R().GetUserID() + "InfiniteFirstPlay", 0);
                PlayerPrefs.SetInt(AObsanorPlatform.R().GetUserID() + "InfiniteFirstPlay_Day", System.DateTime.Now.Day);
            }
        }

        //신규 최고 라운드 갱신 기록
        ANetwork.R().Send_PACKET_UPDATE_SUB_RANK((short)100, AEndlessDungeon.R().Round);

        // The local best round only ever increases.
        if (MonoSingletone<PlayInformation>.Instance.InfinityModeRound < AEndlessDungeon.R().Round)
        {
            MonoSingletone<PlayInformation>.Instance.InfinityModeRound = AEndlessDungeon.R().Round;
        }


        // OK stays hidden until onFinishedReward ends the reward roll.
        btnOk.gameObject.SetActive(false);

        // Before a revive, the button shows RiviveCount as its price; after one, it is disabled
        // and shows a dash.
        if (!m_isRevive)
        {
            m_btn_Revive.enabled = true;
            m_btn_Revive.state = UIButtonColor.State.Normal;
            m_label_Revive.text = MonoSingletone<TableIndex>.Instance.Config.RiviveCount.ToString();
        }
        else
        {
            m_btn_Revive.enabled = false;
            m_btn_Revive.state = UIButtonColor.State.Disabled;
            m_label_Revive.text = "-";
        }

        m_kLabel_Infi_Round.text = "ROUND " + AEndlessDungeon.R().Round;

        m_kLabel_Infi_Info[0].text = MonoSingletone<PlayInformation>.Instance.StageRecord.kill.ToString();
        m_kLabel_Infi_Info[1].text = MonoSingletone<PlayInformation>.Instance.StageRecord[HitPoint.eHitPoint.Head].ToString();

        // Gold is 1000 per round plus two per kill or head hit, and exp is (kills + head hits) *
        // round. Round 3 with 20 kills and 5 head hits gives 3050 gold and 75 exp.
        int iRewardGold = 1000 * AEndlessDungeon.R().Round + (MonoSingletone<PlayInformation>.Instance.StageRecord.kill + MonoSingletone<PlayInformation>.Instance.StageRecord[HitPoint.eHitPoint.Head]) * 2;
        int iRewardExp = (MonoSingletone<PlayInformation>.Instance.StageRecord.kill + MonoSingletone<PlayInformation>.Instance.StageRecord[HitPoint.eHitPoint.Head]) * AEndlessDungeon.R().Round;

        m_kLabel_Infi_RewardGold.text = string.Format("{0:N0}", iRewardGold);
        m_kLabel_Infi_RewardExp.text = string.Format("{0:N0}", iRewardExp);

        // 부활하면 판이 이어지므로 보상은 판을 끝낼 때 한번만 받는다 (InfiniteReward)
        m_iInfiniteRewardGold = iRewardGold;
        m_iInfiniteRewardExp = iRewardExp;

        // Runs after the branch above and overrides it: when cash is below the price, the button
        // is disabled and the price turns red.
        if (MonoSingletone<TableIndex>.Instance.Config.RiviveCount > MonoSingletone<PlayInformation>.Instance.cash)
        {
            m_btn_Revive.enabled = false;
            m_label_Revive.color = Color.red;
        }

        MonoSingletone<PlayInformation>.Instance.Save(true);
    }

    /// <summary>
    /// Called by name through Invoke from HellLiftShow.
    /// </summary>
    void OKBtnEnable()
    {
        btnOk.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reveals objList 0.1 s apart, starting XpShow alongside when index 3 appears. After half a
    /// second it starts three rolling numbers: gold minus mission gold, the stage medal count, and
    /// xp minus mission exp.
    /// </summary>
    IEnumerator ObjMove()
    {
        int iC = 0;
        while (iC < objList.Length)
        {
            objList[iC].SetActive(true);
            if (iC == 3)
            {
                StartCoroutine(XpShow());
            }
            iC++;
            yield return new WaitForSeconds(0.1f);
        }
        int iT = 0;
        while (iT < 1)
        {
            iT++;
            yield return new WaitForSeconds(0.5f);
        }
        m_kCoroutine_RewardNumber = new List<Coroutine>();

        m_kCoroutine_RewardNumber.Add(StartCoroutine(RewardNumber(MonoSingletone<PlayInformation>.Instance.StageRecord.gold - iMissionRewardGold, labelGold)));
        m_kCoroutine_RewardNumber.Add(StartCoroutine(RewardNumber(MonoSingletone<PlayInformation>.Instance.m_iStageMedalCount, labelCash)));

        m_kCoroutine_RewardNumber.Add(StartCoroutine(RewardNumber(MonoSingletone<PlayInformation>.Instance.StageRecord.xp - iMissionRewardExp, labelXp)));
    }

    /// <summary>
    /// Steps the gauge by 0.01 every 10 ms from the value Show set. When progress within the level
    /// (xp - expPrev) is below this stage's xp, a level boundary was crossed. The gauge then fills
    /// to full, updates the level label, empties and refills to the new share. Only one wrap is
    /// animated.
    /// </summary>
    IEnumerator XpShow()
    {
        int iT = 0;
        while (iT < 1)
        {
            iT++;
            yield return new WaitForSeconds(0.5f);
        }

        int xp = MonoSingletone<PlayInformation>.Instance.xp;
        int expPrev;
        int expNext;

        int level = MonoSingletone<TableIndex>.Instance.tableLevel.GetLevelExperience(xp, out expPrev, out expNext);
        // For example, expPrev 1000, expNext 2000, xp 1200 and stage xp 500 give 200 < 500, so it
        // wraps and then refills to 0.2.
        if (xp - expPrev < MonoSingletone<PlayInformation>.Instance.StageRecord.xp)
        {
            float fAmount = 1;
            while (spriteXp.fillAmount < fAmount)
            {
                spriteXp.fillAmount += 0.01f;
                yield return new WaitForSeconds(0.01f);
            }
            labelLevel.text = "Lv." + level;

            fAmount = (float)(xp - expPrev) / (float)(expNext - expPrev);
            spriteXp.fillAmount = 0f;
            while (spriteXp.fillAmount < fAmount)
            {
                spriteXp.fillAmount += 0.01f;
                yield return new WaitForSeconds(0.01f);
            }
        }
        else
        {
            float fAmount = (float)(xp - expPrev) / (float)(expNext - expPrev);
            while (spriteXp.fillAmount < fAmount)
            {
                spriteXp.fillAmount += 0.01f;
                yield return new WaitForSeconds(0.01f);
            }
        }
    }

    /// <summary>
    /// Shows random digits every 0.035 s for about 0.35 s, then the real value, with the digit
    /// count matching the value's size. Values of 10,000 and up also enter the 1,000 block, but
    /// fTime is already past 0.35 there, so only the final text is rewritten. Zero or negative
    /// values take the single-digit path.
    /// </summary>
    private IEnumerator RewardNumber(int iReward, UILabel kLabel)
    {
        float fTime = 0.0f;
        string szText = string.Empty;

        if (iReward / 10000 >= 1)
        {
            while (fTime <= 0.35f)
            {
                szText = string.Format("{0}{1},{2}{3}{4}", Random.Range(0, 9), Random.Range(0, 9), Random.Range(0, 9), Random.Range(0, 9), Random.Range(0, 9));

                kLabel.text = string.Format("{0}", szText);

                fTime += 0.035f;
                yield return new WaitForSeconds(0.035f);
            }
            // Values of 1,000 or more end with thousands separators; lower tiers print the value
            // plain.
            kLabel.text = string.Format("{0:N0}", iReward);
        }

        if (iReward / 1000 >= 1)
        {
            while (fTime <= 0.35f)
            {
                szText = string.Format("{0},{1}{2}{3}", Random.Range(0, 9), Random.Range(0, 9), Random.Range(0, 9), Random.Range(0, 9));

                kLabel.text = string.Format("{0}", szText);

                fTime += 0.035f;
                yield return new WaitForSeconds(0.035f);
            }
            kLabel.text = string.Format("{0:N0}", iReward);
        }
        else if (iReward / 100 >= 1)
        {
            while (fTime <= 0.35f)
            {
                szText = string.Format("{0}{1}{2}", Random.Range(0, 9), Random.Range(0, 9), Random.Range(0, 9));

                kLabel.text = string.Format("{0}", szText);

                fTime += 0.035f;
                yield return new WaitForSeconds(0.035f);
            }

            kLabel.text = string.Format("{0}", iReward);
        }
        else if (iReward / 10 >= 1)
        {
            while (fTime <= 0.35f)
            {
                szText = string.Format("{0}{1}", Random.Range(0, 9), Random.Range(0, 9));

                kLabel.text = string.Format("{0}", szText);

                fTime += 0.035f;
                yield return new WaitForSeconds(0.035f);
            }

            kLabel.text = string.Format("{0}", iReward);
        }
        else
        {
            while (fTime <= 0.35f)
            {
                szText = string.Format("{0}", Random.Range(0, 9));

                kLabel.text = string.Format("{0}", szText);

                fTime += 0.035f;
                yield return new WaitForSeconds(0.035f);
            }

            kLabel.text = string.Format("{0}", iReward);
        }

        // After half a second the OK button appears; each of the three running copies does this.
        int iT = 0;
        while (iT < 1)
        {
            iT++;
            yield return new WaitForSeconds(0.5f);
        }

        btnOk.gameObject.SetActive(true);
    }
}
