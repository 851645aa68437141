/*
 * Drives the scenario map screen: it shows one area of stages at a time, lets the player page
 * between areas, pick a difficulty from a popup and zoom in on a chosen stage. InitMapInfo links
 * every area's stage points into one chain for a difficulty and picks the area to show from saved
 * progress. SetArea then shows that area, updates the arrow buttons and may lower the stored
 * difficulty. The difficulty lives in PlayInformation.Diffculty and is shared by SetArea,
 * SetPopupIndex and the popup handler. StageInfo and ZoomOut enter and leave the zoomed stage
 * view, and OnEnable and OnDisable keep or reset that view depending on whether a stage is
 * selected.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PageAreaSelect : UISingletone<PageAreaSelect>
{
    [SerializeField]
    private UIPlayTween[] twPlayTween;
    [SerializeField]
    private TweenPosition twPosition;
    [SerializeField]
    private TweenScale twScale;
    [SerializeField]
    private TweenPosition twTitlePosition;

    [SerializeField]
    private Transform rootTopLeft;

    [SerializeField]
    private UILabel labelMapName;
    [SerializeField]
    private UILabel labelModeDesc;

    [SerializeField]
    public List<MapAreaUi> listArea = new List<MapAreaUi>();

    [SerializeField]
    private UIButton btnPre;
    [SerializeField]
    private UIButton btnNext;

    [SerializeField]
    private UIPopupList poplistGameMode;
    [SerializeField]
    private UILabel labelGameMode;

    [SerializeField]
    private BoxCollider colliderPre;
    [SerializeField]
    private BoxCollider colliderNext;

    /// <summary>
    /// Zero-based index into listArea of the area on screen. Map group indices are one-based, so
    /// group G is area G - 1. It is -1 until InitMapInfo or the popup handler sets it.
    /// </summary>
    public int currentArea = -1;

    /// <summary>
    /// Stage point the view is zoomed on, or null when not zoomed. StageInfo sets it and ZoomOut
    /// clears it. OnEnable and OnDisable read it so the zoomed view survives a disable.
    /// </summary>
    public MapStageUi CurrentPointui { get; private set; }

    public Color[] Stage_BoxColor;

    public string MapName { get { return labelMapName.text; } }

    public ParticleSystem[] m_kSmokeEffect;

    void Init()
    {
        twPlayTween = this.GetComponents<UIPlayTween>();
        // NGUI EventDelegate finds handlers by method name, so renaming PreBtnClick or
        // NextBtnClick silently breaks the arrows.
        EventDelegate _PreBtnDelegate = new EventDelegate(this, "PreBtnClick");
        EventDelegate.Add(btnPre.onClick, _PreBtnDelegate);
        _PreBtnDelegate = new EventDelegate(this, "NextBtnClick");
        EventDelegate.Add(btnNext.onClick, _PreBtnDelegate);
        // Popup selection changes go to FuncPopupstSelect, which decides whether the chosen
        // difficulty may be entered.
        UiEvent.Attach(poplistGameMode, FuncPopupstSelect, UiEvent.eEventType.ChangeSelection);
    }

    /// <summary>
    /// Stores the difficulty in PlayInformation and makes both the popup value and the label show
    /// that item. index must be a valid position in the popup's items.
    /// </summary>
    public void SetPopupIndex(int index)
    {
        MonoSingletone<PlayInformation>.Instance.Diffculty = index;
        this.labelGameMode.text = poplistGameMode.items[index];
        poplistGameMode.value = poplistGameMode.items[index];
    }

    /// <summary>
    /// True when the current area has every stage opened for each difficulty below iDifficulty.
    /// Difficulty 0 checks nothing and is always true, which is what ends the loop in SetArea.
    /// Example: iDifficulty 2 checks difficulties 0 and 1 in listArea[currentArea].
    /// </summary>
    public bool IsAllCleared(int iDifficulty)
    {
        for (int diffculty = 0; diffculty < iDifficulty; ++diffculty)
        {
            if (!listArea[currentArea].IsAllOpend(diffculty))
            {
                return false;
            }
        }

        return true;
    }

    void FuncPopupstSelect(UiEvent evt)
    {
        int diffculty = 0;
        // Maps the chosen item's text back to its position. With no match the difficulty stays 0;
        // a duplicate text takes the last matching position.
        for (int i = 0; i < poplistGameMode.items.Count; ++i)
        {
            if (poplistGameMode.items[i] == evt.StringArgument)
            {
                diffculty = i;
            }
        }

        // Reselecting the difficulty already stored changes nothing.
        if (diffculty == MonoSingletone<PlayInformation>.Instance.Diffculty)
        {
            return;
        }

        //마지막 클릴한 맵
        #region 
        int iLastClearMap = MonoSingletone<PlayInformation>.Instance.GetLastClearedStageNum(diffculty);

        // A stage has been cleared at this difficulty, so the area to open is chosen from that
        // progress.
        if (iLastClearMap > 0)
        {
            var clearMap = MonoSingletone<TableIndex>.Instance.tableMap[iLastClearMap];

            if (clearMap.NextIndex != -1)
            {
                var nextMap = MonoSingletone<TableIndex>.Instance.tableMap[clearMap.NextIndex];

                // Normal difficulty opens the area of the stage after the last clear.
                if (diffculty == 0)
                {
                    currentArea = nextMap.GroupIndex - 1;
                }
                else
                {
                    // A higher difficulty is held back by the one below it. The area after the
                    // last clear opens only if its group comes before the group the lower
                    // difficulty has reached; otherwise the view stays on the last cleared stage's
                    // area. Example: next stage in group 4 and lower difficulty's next stage in
                    // group 5 gives area 3, but if that is also group 4 the cleared stage's area
                    // is used.
                    int iPreLastClearMap = MonoSingletone<PlayInformation>.Instance.GetLastClearedStageNum(diffculty - 1);

                    int iPreClearGroupIndex = MonoSingletone<TableIndex>.Instance.tableMap[iPreLastClearMap].GroupIndex;
                    
                    var clearMapPre = MonoSingletone<TableIndex>.Instance.tableMap[iPreLastClearMap];
                    if(clearMapPre.NextIndex != -1)
                    {
                        if (nextMap.GroupIndex < MonoSingletone<TableIndex>.Instance.tableMap[MonoSingletone<TableIndex>.Instance.tableMap[iPreLastClearMap].NextIndex].GroupIndex)
                        {
                            currentArea = nextMap.GroupIndex - 1;
                        }
                        else
                        {
                            currentArea = clearMap.GroupIndex - 1;
                        }
                    }
                    else
                    {
                        // The lower difficulty has finished the final stage, so its limit is the
                        // final stage's group.
                        var temp = MonoSingletone<TableIndex>.Instance.tableMap[MonoSingletone<TableIndex>.Instance.Config.LastStageIndex];
                        if (nextMap.GroupIndex < temp.GroupIndex)
                        {
                            currentArea = nextMap.GroupIndex - 1;
                        }
                        else
                        {
                            currentArea = clearMap.GroupIndex - 1;
                        }
                    }
                }
            }
            else
            {
                //마지막 스테이지다...
                var finalMap = MonoSingletone<TableIndex>.Instance.tableMap[MonoSingletone<TableIndex>.Instance.Config.LastStageIndex];
                // The last clear was the final stage, so the final stage's area is shown.
                currentArea = finalMap.GroupIndex - 1;
            }

            // InitMapInfo builds the points with the new difficulty passed in, but the SetArea
            // calls here and inside it read the value still stored in PlayInformation, which is
            // only replaced by the lines after.
            SetArea();

            InitMapInfo(diffculty);

            MonoSingletone<PlayInformation>.Instance.Diffculty = (int)diffculty;

            SetPopupIndex(diffculty);

            SetModeText(diffculty);
        }
        else
        {
            // Difficulty 1 or 2 with nothing cleared yet may still be entered, at area 0, once the
            // difficulty below has a last cleared stage number above 103.
            bool bActive = false;
            if (diffculty == 1)
            {
                if (MonoSingletone<PlayInformation>.Instance.GetLastClearedStageNum(0) > 103)
                {
                    bActive = true;
                }

                if (bActive)
                {
                    MapTable.Map info;
                    if (MonoSingletone<PlayInformation>.Instance.GetLastClearedStageNum(diffculty) == 0)
                    {
                        info = MonoSingletone<TableIndex>.Instance.tableMap[MonoSingletone<PlayInformation>.Instance.GetLastClearedStageNum(0)];
                    }
                    else
                    {
                        info = MonoSingletone<TableIndex>.Instance.tableMap[MonoSingletone<PlayInformation>.Instance.GetLastClearedStageNum(diffculty)];
                    }

                    // Entry this way always starts from the first area.
                    currentArea = 0;


                    SetArea();

                    InitMapInfo(diffculty);

                    MonoSingletone<PlayInformation>.Instance.Diffculty = (int)diffculty;

                    SetPopupIndex(diffculty);

                    SetModeText(diffculty);
                    return;
                }
            }
            else if (diffculty == 2)
            {
                if (MonoSingletone<PlayInformation>.Instance.GetLastClearedStageNum(1) > 103)
                {
                    bActive = true;
                }

                if (bActive)
                {
                    MapTable.Map info;
                    if (MonoSingletone<PlayInformation>.Instance.GetLastClearedStageNum(diffculty) == 0)
                    {
                        info = MonoSingletone<TableIndex>.Instance.tableMap[MonoSingletone<PlayInformation>.Instance.GetLastClearedStageNum(1)];
                    }
                    else
                    {
                        info = MonoSingletone<TableIndex>.Instance.tableMap[MonoSingletone<PlayInformation>.Instance.GetLastClearedStageNum(diffculty)];
                    }

                    currentArea = 0;


                    SetArea();

                    InitMapInfo(diffculty);

                    MonoSingletone<PlayInformation>.Instance.Diffculty = (int)diffculty;

                    SetPopupIndex(diffculty);

                    SetModeText(diffculty);
                    return;
                }
            }

            // The move is refused; the notice names which lower difficulty must be cleared first.
            string errorMsg = string.Empty;
            if (diffculty == 1)
            {
                errorMsg = StringTable.Instance["UIL_ModeMoveFail_NormalClear"];
            }
            else if (diffculty == 2)
            {
                errorMsg = StringTable.Instance["UIL_ModeMoveFail_HardClear"];
            }
            UISingletone<PageNotice>.Instance.NoticeSet(errorMsg.Convert());
        }
        #endregion
    }
    /////////////////////////////////////////////////////////////
    void PreBtnClick()
    {
        // Steps to the previous area; SetArea(true) may still refuse the move.
        currentArea--;

        currentArea = Mathf.Clamp(currentArea, 0, listArea.Count);
        SetArea(true);
    }

    void NextBtnClick()
    {
        currentArea++;


        // Clamped to the last list entry, then SetArea(true) checks the stored difficulty against
        // the new area.
        currentArea = Mathf.Clamp(currentArea, 0, listArea.Count - 1);
        SetArea(true);
    }


    /// <summary>
    /// Fills labelModeDesc with how far the next difficulty is unlocked: difficulty 0 reports
    /// difficulty 1's last opened group, and difficulty 1 reports difficulty 2's. The label is
    /// empty when nothing is cleared at the shown difficulty. When the shown difficulty is fully
    /// cleared, the final stage's group is reported. Difficulty 2 has nothing above it and is
    /// cleared; any other value leaves the label unchanged.
    /// </summary>
    void SetModeText(int iCurrentDifficulty)
    {
        if (iCurrentDifficulty == 0)
        {
            int iMapIndex = MonoSingletone<PlayInformation>.Instance.GetLastClearedStageNum(0);

            if (iMapIndex == 0)
            {
                labelModeDesc.text = string.Empty;
                return;
            }

            MapTable.Map iMapInfo = MonoSingletone<TableIndex>.Instance.tableMap[iMapIndex];

            if (iMapInfo.NextIndex == -1) //올클리어시
            {
                var finalMapInfo = MonoSingletone<TableIndex>.Instance.tableMap[MonoSingletone<TableIndex>.Instance.Config.LastStageIndex];
                labelModeDesc.text = String.Format(StringTable.Instance["UIL_ModeMoveDesc_Hard_Two"], finalMapInfo.GroupIndex);
                return;
            }

            // Example: difficulty 1 opened up to group 3 formats 3 into the text. Exactly group 1
            // uses a fixed text, and 0 or less leaves the label empty.
            if (MonoSingletone<PlayInformation>.Instance.GetLastOpendMapGroup(1) > 1)
            {
                labelModeDesc.text = String.Format(StringTable.Instance["UIL_ModeMoveDesc_Hard_Two"],MonoSingletone<PlayInformation>.Instance.GetLastOpendMapGroup(1));
            }
            else if (MonoSingletone<PlayInformation>.Instance.GetLastOpendMapGroup(1) == 1)
            {
                labelModeDesc.text = StringTable.Instance["UIL_ModeMoveDesc_Hard_One"];
            }
            else
            {
                labelModeDesc.text = string.Empty;
            }
        }
        else if (iCurrentDifficulty == 1)
        {
            int iMapIndex = MonoSingletone<PlayInformation>.Instance.GetLastClearedStageNum(1);

            if (iMapIndex == 0)
            {
                labelModeDesc.text = string.Empty;
                return;
            }

            MapTable.Map iMapInfo = MonoSingletone<TableIndex>.Instance.tableMap[iMapIndex];

            if (iMapInfo.NextIndex == -1) //올클리어시
            {
                var finalMapInfo = MonoSingletone<TableIndex>.Instance.tableMap[MonoSingletone<TableIndex>.Instance.Config.LastStageIndex];
                labelModeDesc.text = String.Format(StringTable.Instance["UIL_ModeMoveDesc_Hell_Two"], finalMapInfo.GroupIndex);
                return;
            }

            if (MonoSingletone<PlayInformation>.Instance.GetLastOpendMapGroup(2) > 1)
            {
                labelModeDesc.text = String.Format(StringTable.Instance["UIL_ModeMoveDesc_Hell_Two"], MonoSingletone<PlayInformation>.Instance.GetLastOpendMapGroup(2));
            }
            else if (MonoSingletone<PlayInformation>.Instance.GetLastOpendMapGroup(2) == 1)
            {
                labelModeDesc.text = StringTable.Instance["UIL_ModeMoveDesc_Hell_One"];
            }
            else
            {
                labelModeDesc.text = string.Empty;
            }
        }
        else if (iCurrentDifficulty == 2)
        {
            labelModeDesc.text = string.Empty;
        }
    }
    /// <summary>
    /// Shows listArea[currentArea] and may lower the difficulty to one this area allows. Test drops
    /// from the stored difficulty until IsAllCleared passes, stopping at 0 at the latest because
    /// IsAllCleared(0) is true. Example: stored 2, with the area fully opened at difficulty 0 but
    /// not at 1, gives Test 1.
    /// </summary>
    void SetArea(bool bMove = false)
    {
        int CurrentDifficulty = MonoSingletone<PlayInformation>.Instance.Diffculty;
        int Test = CurrentDifficulty;


        while (!IsAllCleared(Test))
        {
            Test = Test - 1;
        }

        // Only a player-driven move (bMove) is refused: a notice is shown, currentArea is
        // decremented and nothing is redrawn. Without bMove the area is shown and the popup is
        // lowered to Test instead.
        if (CurrentDifficulty != Test && bMove)
        {
            string errorMsg = string.Empty;
            if (CurrentDifficulty == 1)
            {
                errorMsg = StringTable.Instance["UIL_ModeMoveFail_NormalClear"];
            }
            else if (CurrentDifficulty == 2)
            {
                errorMsg = StringTable.Instance["UIL_ModeMoveFail_HardClear"];
            }
            UISingletone<PageNotice>.Instance.NoticeSet(errorMsg.Convert());
            currentArea--;

            return;
        }

        // The previous arrow hides on the first area. The next arrow hides on the final stage's
        // area, which comes from the configured last stage rather than from listArea's length.
        btnPre.gameObject.SetActive(currentArea != 0);

        int lmap = MonoSingletone<TableIndex>.Instance.Config.LastStageIndex;
        MapTable.Map iMapInfo = MonoSingletone<TableIndex>.Instance.tableMap[lmap];
        btnNext.gameObject.SetActive(currentArea != iMapInfo.GroupIndex - 1);

        HideAllArea();

        // The area name shows the one-based number, so area 0 is shown as 1.
        labelMapName.text = string.Format("UIL_AreaName".Convert(), (currentArea + 1));

        listArea[currentArea].gameObject.SetActive(true);

        // Writes Test back into PlayInformation, so showing an area can lower the stored
        // difficulty.
        SetPopupIndex(Test);
    }

    void HideAllArea()
    {
        foreach (MapAreaUi areaUi in listArea)
        {
            areaUi.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds every area for a difficulty and picks which one to show. Areas are chained in
    /// listArea order starting from Config.OpenMap: each area's Set gets its first stage index and
    /// returns a point, and the NextIndex of that point's table entry starts the next area. The
    /// area holding the stage after the visited or last cleared stage then becomes currentArea, and
    /// SetArea shows it.
    /// </summary>
    public void InitMapInfo(int iDifficulty)
    {
        // Only the smoke effect whose position equals the difficulty stays active; a difficulty
        // past the array's end turns them all off.
        for (int i = 0; i < this.m_kSmokeEffect.Length; i++)
        {
            if (iDifficulty == i)
            {
                this.m_kSmokeEffect[i].gameObject.SetActive(true);
            }
            else
            {
                this.m_kSmokeEffect[i].gameObject.SetActive(false);
            }
        }

        int iOpendIndex = MonoSingletone<TableIndex>.GInstance.Config.OpenMap;


        MapStageUi prePoint = null;
        foreach (MapAreaUi ui in listArea)
        {
            // Links the point returned by the previous area to this area's first point; listPoint
            // must not be empty.
            if (prePoint != null)
            {
                prePoint.nextUI = ui.listPoint[0];
            }

            prePoint = ui.Set(iDifficulty, iOpendIndex);

            MapTable.Map iMapInfo = MonoSingletone<TableIndex>.Instance.tableMap[prePoint.pointindex];

            iOpendIndex = iMapInfo.NextIndex;
        }

        HideAllArea();

        //최근 방문한 맵을 알아냄..

        int iArea = 0;

        // iArea is a stage index: the lobby's visited stage capped at the last cleared stage, or
        // the last cleared stage when none was visited. Example: visited 12 with last cleared 9
        // gives 9.
        int iLobbyVisitMapIndex = MonoSingletone<LobbyMain>.Instance.curMapIndex;

        int iLastClearMap = MonoSingletone<PlayInformation>.Instance.GetLastClearedStageNum(iDifficulty);

        if (iLobbyVisitMapIndex != 0)
        {
            if (iLobbyVisitMapIndex > iLastClearMap)
            {
                iArea = iLastClearMap;
            }
            else
            {
                iArea = iLobbyVisitMapIndex;
            }

        }
        else
        {
            //이곳에 대한 초기화 
            iArea = iLastClearMap;
        }

        //몇번째 관문인지를 알게 된다....
        int StageIndex_ = 0;
        //일단 가장 최근에 클리어한 stage가 몇번째 맵인지 알아낸다.

        foreach (MapAreaUi ui in listArea)
        {
            foreach (MapStageUi point in ui.listPoint)
            {
                // StageIndex_ counts areas, not stages. break only leaves the inner loop, so the
                // scan continues through later areas, and a later match would overwrite
                // currentArea.
                if (iArea > 0)
                {
                    // The final stage maps straight to its group's area; continue keeps scanning
                    // without changing anything further.
                    if (iArea == MonoSingletone<TableIndex>.Instance.Config.LastStageIndex)
                    {
                        var temp = MonoSingletone<TableIndex>.Instance.tableMap[MonoSingletone<TableIndex>.Instance.Config.LastStageIndex];
                        currentArea = temp.GroupIndex - 1;
                        continue;
                    }
                    int iNextMapIndex = MonoSingletone<TableIndex>.Instance.tableMap[iArea].NextIndex;
                    if (iNextMapIndex == point.pointindex)
                    {
                        MapTable.Map iMapInfo = MonoSingletone<TableIndex>.Instance.tableMap[iNextMapIndex];


                        // The stage after iArea selects its own area if its group is already
                        // opened at this difficulty, else the area before it. Example: next stage
                        // in area 2 (group 3) with groups opened up to 2 gives area 1.
                        if (iMapInfo.GroupIndex <= MonoSingletone<PlayInformation>.Instance.GetLastOpendMapGroup(iDifficulty))
                        {
                            currentArea = StageIndex_;
                        }

                        else
                        {
                            currentArea = StageIndex_ - 1;
                        }

                        break;
                    }
                }
                else
                {
                    // Nothing has been cleared, so the area containing the opening stage is shown.
                    if (point.pointindex == MonoSingletone<TableIndex>.GInstance.Config.OpenMap)
                    {
                        currentArea = StageIndex_;
                        break;
                    }
                }
            }

            StageIndex_++;
        }

        // If no point matched, currentArea keeps its earlier value.
        SetArea();
    } // InitMapInfo..

    private void OnEnable()
    {
        // Opening the screen sets scenario mode and shows the top bar's back button and the star
        // rewards. A selected stage keeps the zoomed panels visible; otherwise the bottom bar is
        // hidden.
        UISingletone<BarTop>.Instance.BackShow(true);
        MonoSingletone<PlayInformation>.Instance.SetPlayMode(PlayInformation.eGamePlayMode.eSCENARIO);

        UISingletone<StarRewardUi>.Instance.IsShow = true;

        if (CurrentPointui == false)
        {
            UISingletone<BarBottom>.Instance.IsShow = false;
        }
        else
        {
            UISingletone<MyWeaponInfo>.Instance.IsShow = true;

			UISingletone<StageStart>.Instance.IsShow = true;
        }

        // When returning from an event, the flag is consumed and the area, tutorial and mode text
        // are left as they were.
        if (MonoSingletone<LobbyMain>.Instance.bEventBack == true)
        {
            MonoSingletone<LobbyMain>.Instance.bEventBack = false;
            return;
        }

        rootTopLeft.gameObject.SetActive(true);

        InitMapInfo(MonoSingletone<PlayInformation>.Instance.Diffculty);

        // When the tutorial is at one of these steps, its matching step method runs after the map
        // has been rebuilt.
        if (TutorialManager.instance != null)
        {
            switch(TutorialManager.instance.m_iStep)
            {
                case 103:
                    TutorialManager.instance.Step_1_4();
                    break;
                case 315:
                    TutorialManager.instance.Step_3_16();
                    break;
                case 414:
                    TutorialManager.instance.Step_4_15();
                    break;
            }
        }

        SetModeText(MonoSingletone<PlayInformation>.Instance.Diffculty);

        UISingletone<StarRewardUi>.Instance.Set();
    }

    private void OnDisable()
    {
        // Weapon info is hidden on every disable. With a stage still selected, the zoom is kept
        // for the next enable. Otherwise stage start is hidden and the zoom tweens are snapped
        // back to their start values, so the map reopens unzoomed.
        UISingletone<MyWeaponInfo>.Instance.IsShow = false;

		if (CurrentPointui != null) { return; }

		CurrentPointui = null;
		UISingletone<StageStart>.Instance.IsShow = false;
		twPosition.transform.localPosition = twPosition.from;
		twScale.transform.localScale = twScale.from;
		twTitlePosition.transform.localPosition = twTitlePosition.from;
    }
    ///////////////////

    public void StageInfo(MapStageUi point)
    {
        // Zooms onto point: the stage start panel and weapon info are filled and shown, and
        // PlayInformation records the stored difficulty with the point's stage index. The zoom
        // tween is aimed at point.zoomPos before all tweens play forward. The top-left root and
        // arrow colliders are turned off so the area can't change while zoomed.
        CurrentPointui = point;

		UISingletone<StageStart>.Instance.Set(CurrentPointui);
		UISingletone<StageStart>.Instance.IsShow = true;

        UISingletone<BarBottom>.Instance.IsShow = false;

        UISingletone<MyWeaponInfo>.Instance.SetGrid();
        UISingletone<MyWeaponInfo>.Instance.Refresh();
        UISingletone<MyWeaponInfo>.Instance.IsShow = true;

        MonoSingletone<PlayInformation>.Instance.SetDiffcult(MonoSingletone<PlayInformation>.Instance.Diffculty, point.pointindex);

        twPosition.to = CurrentPointui.zoomPos;
        foreach (UIPlayTween tw in twPlayTween)
        {
            tw.Play(true);
        }
        rootTopLeft.gameObject.SetActive(false);
        colliderPre.enabled = false;
        colliderNext.enabled = false;
    }

    public void ZoomOut()
    {
        // Reverses StageInfo. CurrentPointui must be set, because its rootboxEffect is read before
        // it is cleared; then the panels close and the arrows and top-left root come back.
        CurrentPointui.rootboxEffect.gameObject.SetActive(false);

        foreach (UIPlayTween tw in twPlayTween)
        {
            tw.Play(false);
        }
        CurrentPointui = null;

        UISingletone<MyWeaponInfo>.Instance.IsShow = false;
        UISingletone<BarBottom>.Instance.IsShow = false;

        rootTopLeft.gameObject.SetActive(true);

        colliderPre.enabled = true;
        colliderNext.enabled = true;

    }

    public void LimitCheck(int index, out bool[] arresult)
    {
        // Fills the LimitControl panel with the entry conditions for stage index and returns them
        // in arresult. Only the first slot is tested here: it is true when the stage reward points
        // reach the map's NextOpenRate. The second slot stays true.
        UISingletone<LimitControl>.Instance.stTitle = StringTable.Instance["UIL_Enter_Qualification"].Convert();

        bool[] bCheck = { true, true };

        UISingletone<LimitControl>.Instance.Reset();

        //stageindex -> mapindex
        var info = MonoSingletone<TableIndex>.Instance.tableMap[index];

        int iOpenRate = info.NextOpenRate;
        int iPoint = MonoSingletone<PlayInformation>.Instance.GetStageRewardPoint();

        bCheck[0] = iPoint >= iOpenRate;

        // A zero or negative open rate passes and adds no label. Example: rate 30 with 25 points
        // gives false and a label marked unmet.
        if (iOpenRate > 0)
        {
            UISingletone<LimitControl>.Instance.AddLabelKind(LimitControl.LimitKind.OpenRate, iOpenRate, bCheck[0]);
        }

        arresult = bCheck;
    }
}
