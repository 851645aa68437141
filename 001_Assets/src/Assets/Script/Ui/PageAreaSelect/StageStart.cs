/*
 * Fills the stage-start panel from the tableMap row of a chosen stage, lets the player add up to
 * two paid buffs, and launches the stage's scene. Set reads the row, stores startMapIndex,
 * startGameIndex and loadSceneIndex, fills rewards, buff prices and mission slots, then calls
 * updatePrice. PlayStart checks network, tutorial, energy and limit conditions, writes the stage
 * and buff choices to PlayInformation, and runs StartLoad on a MonoBehaviour the caller supplies.
 * The start button, the hell-lift entry and the endless-dungeon entry all lead into PlayStart.
 * curpoint must be set by Set first, and PlayStart clears it once loading starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스테이지 시작 
/// </summary>
public class StageStart : UISingletone<StageStart>
{
    #region UI
    [SerializeField]
    UILabel labelMapName;       // 맵이름 
    [SerializeField]
    UILabel labelDesc;          // 맵설명
    [SerializeField]
    UILabel labelGold;          // 보상 골드
    [SerializeField]
    UILabel labelExp;           // 보상 경험치 
    [SerializeField]
    UILabel needPower;          // 필요 에너지 
    [SerializeField]
    UITexture textureMap;       // 맵이미지 
    [SerializeField]
    public UIButton btnStart;        // 게임에 들어가기 
    [SerializeField]
    UIGrid grid;                // 미션의 그리드
    #endregion

    [SerializeField]
    UILabel labelBuff1;         // 1번 버프
    [SerializeField]
    UISprite spriteBuff1;       // 1번 버프 이미지
    [SerializeField]
    UILabel labelPrice1;        // 1번 비용
    [SerializeField]
    UIToggle toggleBuff1;       // 1번 버프 선택
    [SerializeField]
    UIButton btnBuff1;          // 1번 버프 버튼 (설명)
    [SerializeField]
    UILabel labelBuff2;         // 2번 버프 
    [SerializeField]
    UISprite spriteBuff2;       // 2번버프 이미지
    [SerializeField]
    UILabel labelPrice2;        // 2번 비용 
    [SerializeField]
    UIToggle toggleBuff2;       // 2번 버프 선택
    [SerializeField]
    UIButton btnBuff2;          // 2번 버프 버튼 (설명)

    [SerializeField]
    UILabel labelBuffDesc;      // 버프설명 

    [SerializeField]
    UILabel labelSpendEnergy;

    public UIPanel m_kMovePanel;

    /// <summary>
    /// Set fills this from table.Index. PlayStart hands it to PlayInformation.CurrentMap, and the
    /// cheat methods use it as the stage to clear.
    /// </summary>
    public int startMapIndex;       // 출발지 맵 인덱스 
    /// <summary>
    /// Set fills this from table.StageIndex, and PlayStart hands it to PlayInformation.GameStage.
    /// </summary>
    public int startGameIndex;          // 게임 스타트 스테이지 인덱스 
    /// <summary>
    /// Set makes this 9 for the endless dungeon and GroupIndex + 1 otherwise; StartLoad loads this
    /// scene index.
    /// </summary>
    public int loadSceneIndex;      // 불러올 Scene 번호 

    /// <summary>
    /// The stage on show. Its pointindex is the tableMap key for updatePrice, EventEnergyCharge and
    /// Set. PlayStart nulls it after starting a load, so those calls need a new Set afterwards.
    /// </summary>
    [SerializeField]
    MapStageUi curpoint;    // 선택된 맵 

    [SerializeField]
    UIButton btn_C;
    [SerializeField]
    UIButton btn_M;

    /// <summary>
    /// 미션 리스트 
    /// </summary>
    [SerializeField]
    public List<StageMissionUi> listMissoin = new List<StageMissionUi>();

    /// <summary>
    /// 초기화 
    /// </summary>
    void Init()
    {
        // EventDelegate binds by method name, so renaming MapBtnClick, Buff1Toggle, Buff2Toggle,
        // Buff1Btn or Buff2Btn breaks these hookups without any compile error.
        EventDelegate kBtnMethod = new EventDelegate(this, "MapBtnClick");

        EventDelegate.Add(btnStart.onClick, kBtnMethod);

        EventDelegate kDelegateToggle1 = new EventDelegate(this, "Buff1Toggle");
        EventDelegate.Add(toggleBuff1.onChange, kDelegateToggle1);

        EventDelegate kDelegateToggle2 = new EventDelegate(this, "Buff2Toggle");
        EventDelegate.Add(toggleBuff2.onChange, kDelegateToggle2);

        EventDelegate kDelegateToggle1Btn = new EventDelegate(this, "Buff1Btn");
        EventDelegate.Add(btnBuff1.onClick, kDelegateToggle1Btn);

        EventDelegate kDelegateToggle2Btn = new EventDelegate(this, "Buff2Btn");
        EventDelegate.Add(btnBuff2.onClick, kDelegateToggle2Btn);        

        // Both buttons start hidden, and nothing in this class shows them again.
        btn_C.gameObject.SetActive(false);
        btn_M.gameObject.SetActive(false);
    }

    /// <summary>
    /// Subtracts the cost of each checked buff from the player's gold and cash, then locks any
    /// unchecked buff that the remainder cannot cover. For example, with Diffculty 1, Price1 100,
    /// gold 500 and buff 1 checked, gold drops to 300. An unchecked buff 2 with Price2 150 then
    /// costs 300, which is not above 300, so it stays enabled; with Price2 200 it would cost 400
    /// and be locked with a red price.
    /// </summary>
    public void updatePrice()
    {
        int gold = MonoSingletone<PlayInformation>.Instance.gold;
        int cash = MonoSingletone<PlayInformation>.Instance.cash;

        // curpoint must already be set by Set, or this lookup has nothing to index.
        MapTable.Map table = MonoSingletone<TableIndex>.Instance.tableMap[curpoint.pointindex];

        string strTemp = string.Empty;

        // Multiplier for every price and buff value: Diffculty 0 gives ×1 and Diffculty 2 gives
        // ×3.
        int iDifficulity = MonoSingletone<PlayInformation>.Instance.Diffculty + 1;

        // Buff 1's text ends in a comma separator only when buff 2 is also checked, so the
        // combined description reads "A, B".
        if (toggleBuff1.value)
        {
            gold -= iDifficulity * table.Price1;
            cash -= iDifficulity * table.Cash1;

            strTemp = string.Format("{0}{1}",
                (MonoSingletone<TableIndex>.Instance.tableRandomAbility.GetAbilityDataText(table.BuffKind1, iDifficulity * table.BuffValue1)),
                (toggleBuff2.value ? ", " : string.Empty));
        }

        if (toggleBuff2.value)
        {
            gold -= iDifficulity * table.Price2;
            cash -= iDifficulity * table.Cash2;

            strTemp += string.Format("{0}", (MonoSingletone<TableIndex>.Instance.tableRandomAbility.GetAbilityDataText(table.BuffKind2, iDifficulity * table.BuffValue2)));
        }

        // Re-enabling both toggles and whitening both prices before the checks lets a previously
        // locked buff become selectable once it is affordable.
        toggleBuff1.enabled = true;
        toggleBuff2.enabled = true;
        labelPrice1.color = Color.white;
        labelPrice2.color = Color.white;

        // Only unchecked buffs are locked, so a checked buff can still be unchecked even though
        // its own cost was already subtracted. A buff is locked if either its gold cost or its
        // cash cost exceeds what remains.
        if ((iDifficulity * table.Price1) > gold && !toggleBuff1.value)
        {
            toggleBuff1.enabled = false;
            labelPrice1.color = Color.red;
        }

        if ((iDifficulity * table.Price2) > gold && !toggleBuff2.value)
        {
            toggleBuff2.enabled = false;
            labelPrice2.color = Color.red;
        }

        if ((iDifficulity * table.Cash1) > cash && !toggleBuff1.value)
        {
            toggleBuff1.enabled = false;
            labelPrice1.color = Color.red;
        }

        if ((iDifficulity * table.Cash2) > cash && !toggleBuff2.value)
        {
            toggleBuff2.enabled = false;
            labelPrice2.color = Color.red;
        }

        // With no buff checked the text stays empty, and the localized no-selection string is
        // shown instead.
        if (strTemp != string.Empty)
        {
            labelBuffDesc.text = strTemp;
        }
        else
        {
            labelBuffDesc.text = StringTable.Instance["UIL_Buff_Noselect"];
        }
    }

    // 버프 선택 토글 - 버프 설명 
    void Buff1Toggle()
    {
        // Offline, the prices and description are not refreshed.
        if (!AJavaPlugin.R().IsOnline())
            return;

        updatePrice();
    }

    /// <summary>
    /// Offline with buff 1 checked, shows the network-error notice and unchecks it. Online, it does
    /// nothing.
    /// </summary>
    void Buff1Btn()
    {
        if (!AJavaPlugin.R().IsOnline())
        {
            if (toggleBuff1.value)
            {
                UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_Network_Error"]);

                toggleBuff1.value = false;
            }
        }
    }

    void Buff2Toggle()
    {
        if (!AJavaPlugin.R().IsOnline())
            return;

        updatePrice();
    }

    /// <summary>
    /// Same as Buff1Btn, for buff 2.
    /// </summary>
    void Buff2Btn()
    {
        if (!AJavaPlugin.R().IsOnline())
        {
            if (toggleBuff2.value)
            {
                UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_Network_Error"]);

                toggleBuff2.value = false;
            }
        }
    }

    // 지역 (스테이지)선택 해서 출격 버튼을 누른 경우 
    void MapBtnClick()
    {
        // The current toggle states are passed in, and PlayStart writes them back to the toggles
        // before testing them.
        PlayStart(toggleBuff1.value, toggleBuff2.value, this);
    }

    /// <summary>
    /// Starts a hell-lift run without the selection panel. The stage key is (area + 1) * 100, so
    /// zero-based area 2 gives 300. That key goes to SetDiffcult and serves as the tableMap key in
    /// Set. PlayStart then runs with the given buff choices on kLoaderObject.
    /// </summary>
    public void StartHellLiftMode(MonoBehaviour kLoaderObject, int iAreaNumZeroBase, bool bBuff1, bool bBuff2)
    {
        int iStageNum = (1 + iAreaNumZeroBase) * 100;

        MonoSingletone<PlayInformation>.Instance.SetPlayMode(PlayInformation.eGamePlayMode.eHELL_LIFT);
        MonoSingletone<PlayInformation>.Instance.SetDiffcult(MonoSingletone<PlayInformation>.Instance.Diffculty, iStageNum);
        // A new MapStageUi stands in for a selected stage, and only its pointindex is assigned
        // here.
        curpoint = new MapStageUi();
        curpoint.pointindex = iStageNum;

        Set(curpoint);

        PlayStart(bBuff1, bBuff2, kLoaderObject);
    }

    /// <summary>
    /// Uses the fixed key 10000 and passes bEndlessDungeon so Set picks scene 9. The run starts
    /// with both buffs off.
    /// </summary>
    public void StartEndlessDungeonMode(MonoBehaviour kLoaderObject)
    {
        int iStageNum = 10000;
        MonoSingletone<PlayInformation>.Instance.SetPlayMode(PlayInformation.eGamePlayMode.eINFINITE_RUSH);
        MonoSingletone<PlayInformation>.Instance.SetDiffcult(MonoSingletone<PlayInformation>.Instance.Diffculty, iStageNum);
        curpoint = new MapStageUi();
        curpoint.pointindex = iStageNum;

        Set(curpoint, true);

        PlayStart(false, false, kLoaderObject);
    }

    /// <summary>
    /// Runs the checks in a fixed order: buffs while offline, tutorial step, energy (normal mode
    /// only), then stage limit. Each failing check returns without loading. After that it
    /// configures PlayInformation and PlayerAbility and starts the scene load as a coroutine on
    /// kLoaderObject.
    /// </summary>
    private void PlayStart(bool bBuff1, bool bBuff2, MonoBehaviour kLoaderObject)
    {
        const bool bTrue = true;

        toggleBuff1.value = bBuff1;
        toggleBuff2.value = bBuff2;

        // Buffs need the network. If either is requested while offline, both are unchecked and
        // nothing starts.
        if ((toggleBuff1.value || toggleBuff2.value)
            && !AJavaPlugin.R().IsOnline())
        {
            UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_Network_Error"]);

            if (toggleBuff1.value)
                toggleBuff1.value = false;

            if (toggleBuff2.value)
                toggleBuff2.value = false;
            return;
        }

        // Only tutorial steps 105, 317 and 416 advance here; any other step passes through
        // untouched.
        if (TutorialManager.instance != null)
        {
            switch (TutorialManager.instance.m_iStep)
            {
                case 105:
                    TutorialManager.instance.Step_1_6();
                    break;
                case 317:
                    TutorialManager.instance.Step_3_18();
                    break;
                case 416:
                    TutorialManager.instance.Step_4_17();

                    break;
            }
        }

        // Only normal mode checks energy. When the stage's Energy exceeds ap, the charge popup
        // opens instead of starting.
        if (MonoSingletone<PlayInformation>.Instance.GetPlayMode() == PlayInformation.eGamePlayMode.eNORMAL
            && EventEnergyCharge())
        {
            MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<EnergyChargePopup>.Instance);

            return;
        }

        // A limited stage opens LimitControl and has LimitCheck fill curpoint.arResult instead of
        // starting.
        if (curpoint.Limit)
        {
            MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<LimitControl>.Instance);
            UISingletone<PageAreaSelect>.Instance.LimitCheck(curpoint.pointindex, out curpoint.arResult);

            return;
        }

        // 출격 여부 판단
        // 출격 스테이지까지 게임 진행도 정보 
        // 출격 스테이지 출격 
        MonoSingletone<PlayerAbility>.GInstance.InitGame();
        // These indices come from the most recent Set call.
        MonoSingletone<PlayInformation>.Instance.CurrentMap(startMapIndex);
        MonoSingletone<PlayInformation>.Instance.GameStage(startGameIndex);
        MonoSingletone<PlayInformation>.Instance.m_iStageMedalCount = 0;

        MonoSingletone<PlayInformation>.Instance.MapStageBuffUse(curpoint.pointindex,
                                        (toggleBuff1.value == bTrue),
                                        (toggleBuff2.value == bTrue));
        MonoSingletone<PlayerAbility>.GInstance.StartGame();
        // Cleared before the load, so updatePrice, EventEnergyCharge and the cheat methods need
        // Set again before they can read it.
        curpoint = null;

        kLoaderObject.StartCoroutine(StartLoad());
    }

    // 씬 전환용 함수.
    public IEnumerator StartLoad()
    {
        // The loading UI is shown before the asynchronous load of loadSceneIndex begins. Yielding
        // the operation ends the coroutine when the load completes.
        UISingletone<LoadingUi>.Instance.IsShow = true;

        AsyncOperation async = (Application.LoadLevelAsync(loadSceneIndex));     // 비동기 Application.LoadLevelAsync(index) 
        yield return async;
    }

    void OnEnable()
    {
        if (curpoint == null)
            return;
    }

    #region 로비 UI 통합시 처리 

    /// <summary>
    /// Looks up the tableMap row for point.pointindex, stores the indices PlayStart needs, and
    /// fills the panel. Rewards scale with Diffculty + 1, so RewardGold 1200 at Diffculty 1 shows
    /// "2,400".
    /// </summary>
    public void Set(MapStageUi point, bool bEndlessDungeon = false)
    {
        curpoint = point;
        MapTable.Map table = MonoSingletone<TableIndex>.Instance.tableMap[point.pointindex];

        startMapIndex = table.Index;
        if (bEndlessDungeon)
        {
            loadSceneIndex = 9; // 무한 구간 
        }
        else
        {
            // The scene number is the map group plus one, so group 0 loads scene 1.
            loadSceneIndex = table.GroupIndex + 1;      // 불러올 Scene 번호 값 설정
        }

        startGameIndex = table.StageIndex;

        labelSpendEnergy.text = string.Format("{0}", table.Energy);

        int useWeaponIndex = MonoSingletone<PlayInformation>.Instance.mainWeapon;
        GunAbilityElement useAbility = MonoSingletone<PlayInformation>.Instance[useWeaponIndex];
        RandomAbilityTable abilityTable = MonoSingletone<TableIndex>.Instance.tableRandomAbility;
        WeaponTable.WeaponInfo weaponTable = MonoSingletone<TableIndex>.Instance.tableWeapon[useWeaponIndex];

        labelMapName.text = StringTableExtensionClass.Convert(table.Name);

        labelDesc.text = table.SelectDesc;
        int iDifficulity = MonoSingletone<PlayInformation>.Instance.Diffculty + 1;

        int iRewardGold = iDifficulity * table.RewardGold;
        int iRewardExp = iDifficulity * table.RewardExp;

        labelGold.text = string.Format("{0:N0}", iRewardGold);  // 보상 골드 설정 
        labelExp.text = string.Format("{0:N0}", iRewardExp);        // 보상 경험치 설정 

        int iDiff = MonoSingletone<PlayInformation>.Instance.Diffculty + 1;

        // The cost is shown before the buff text. It is the gold price when Price1 is positive and
        // the cash price otherwise, both times the difficulty multiplier.
        labelBuff1.text = string.Format("{1} {0} ", (abilityTable.GetAbilityDataText(table.BuffKind1, iDiff * table.BuffValue1)), (table.Price1 > 0 ? (iDiff * table.Price1) : (iDiff * table.Cash1)));
        labelBuff2.text = string.Format("{1} {0}", (abilityTable.GetAbilityDataText(table.BuffKind2, iDiff * table.BuffValue2)), (table.Price2 > 0 ? (iDiff * table.Price2) : (iDiff * table.Cash2)));
        // The coin icon marks a gold price and the cash icon a cash price, following the same
        // Price > 0 test.
        spriteBuff1.spriteName = table.Price1 > 0 ? "icon_coin" : "icon_cash";
        spriteBuff2.spriteName = table.Price2 > 0 ? "icon_coin" : "icon_cash";
        labelPrice1.text = string.Format("{0:N0}", ((table.Price1 > 0) ? (iDiff * table.Price1) : (iDiff * table.Cash1)));
        labelPrice2.text = string.Format("{0:N0}", ((table.Price2 > 0) ? (iDiff * table.Price2) : (iDiff * table.Cash2)));

        // updatePrice runs at the end of Set and resets both price colours, so these colours do
        // not last.
        if ((table.Price1 > 0 ? table.Price1 : table.Cash1) > MonoSingletone<PlayInformation>.Instance.gold)
            labelPrice1.color = Color.red;
        else
            labelPrice1.color = Color.white;

        if ((table.Price2 > 0 ? table.Price2 : table.Cash2) > MonoSingletone<PlayInformation>.Instance.gold)
            labelPrice2.color = Color.red;
        else
            labelPrice2.color = Color.white;

        // Setting each toggle true and then false leaves both unchecked, and the final false is
        // always a change of state, even for a toggle that was already off.
        toggleBuff1.value = true;
        toggleBuff2.value = true;
        toggleBuff1.value = false;
        toggleBuff2.value = false;

        updatePrice();

        // A slot whose BuffKind is Ability.Kind.None has its label hidden.
        labelBuff1.gameObject.SetActive(!(table.BuffKind1 == Ability.Kind.None));
        labelBuff2.gameObject.SetActive(!(table.BuffKind2 == Ability.Kind.None));

        // 맵 이미지 불러오기
        Texture2D kTexture = Resources.Load("Ui/Map/" + table.SelectIcon) as Texture2D;
        // Resources.Load returns null when no asset exists at that path, and so does the Texture2D
        // cast for a non-texture asset; the map image is then left empty.
        textureMap.mainTexture = kTexture;

        // 미션 세팅
        // 먼저 액티브 버튼 다 꺼주고 
        foreach (StageMissionUi missionui in listMissoin)
        {
            // Every mission slot is hidden first, so slots this stage does not use stay off.
            missionui.gameObject.SetActive(false);
        }

        // 현재 스테이지에서 클리어 할 수 있는 미션 데이터 가져오기
        List<AchievementsTable.Achievements> kList = MonoSingletone<PlayInformation>.Instance.GetStageAchievements(point.pointindex);

        if (kList != null)
        {
            // 해당 데이터를 참조하여 버튼 초기화하기.
            foreach (AchievementsTable.Achievements kElem in kList)
            {
                // Achievement Level is 1-based and picks the slot, so Level 1 fills
                // listMissoin[0]. Level must lie between 1 and listMissoin.Count.
                StageMissionUi ui = listMissoin[kElem.Level - 1];

                // 설명, 온오프 세팅
                ui.SetDesc(StringTableExtensionClass.Convert(kElem.Desc));
                ui.gameObject.SetActive(true);

                ui.SetClear(MonoSingletone<PlayInformation>.Instance.IsClearAchievement(kElem.Index));
            }
            // Repositioning after the slots are switched makes the layout match the slots just
            // shown.
            grid.Reposition();
        }
    }
    #endregion

    //////////////////////////////////////////////////////////////////////////
    // 스테이지 시작 시 조건 
    // 에너지 충전을 보려주는 조건이 있다 
    //////////////////////////////////////////////////////////////////////////
    public bool EventEnergyCharge()
    {
        // Returns true when the stage's Energy cost exceeds current ap: Energy 5 with ap 4 gives
        // true, and ap 5 gives false. curpoint must be set.
        MapTable.Map table = MonoSingletone<TableIndex>.Instance.tableMap[curpoint.pointindex];

        if (table.Energy > MonoSingletone<PlayInformation>.Instance.ap)
        {
            return true;
        }
        return false;
    }

    ////////////////////////////////////////////////////                                    
    // 치트 메소드 (스테이지 클리어)
    ////////////////////////////////////////////////////                        
    void Cheat_ClearStage()
    {
        // Marks startMapIndex cleared at the current difficulty unless it already is. Set and the
        // area page's map info are then rerun so both show the change, and the result is saved.
        // Needs curpoint still set.
        if (!MonoSingletone<PlayInformation>.Instance.IsClearedStage(MonoSingletone<PlayInformation>.Instance.Diffculty, startMapIndex))
        {
            MonoSingletone<PlayInformation>.Instance.ClearStage(startMapIndex);
        }

        Set(this.curpoint);
        UISingletone<PageAreaSelect>.Instance.InitMapInfo(MonoSingletone<PlayInformation>.Instance.Diffculty);
        MonoSingletone<PlayInformation>.Instance.Save();
        UISingletone<PageAreaSelect>.Instance.ZoomOut();
    }

    ////////////////////////////////////////////////////
    // 치트 메소드 (미션 포함한 스테이지 클리어)
    ////////////////////////////////////////////////////  
    void Cheat_MissionClearStage()
    {
        // 스테이지
        if (!MonoSingletone<PlayInformation>.Instance.IsClearedStage(MonoSingletone<PlayInformation>.Instance.Diffculty, startMapIndex))
        {
            MonoSingletone<PlayInformation>.Instance.ClearStage(startMapIndex);
        }

        // 미션도 전부 클리어 해줌
        List<AchievementsTable.Achievements> kList = MonoSingletone<PlayInformation>.Instance.GetStageAchievements(startMapIndex);

        if (kList != null)
        {
            foreach (AchievementsTable.Achievements kElem in kList)
            {
                // Only uncleared achievements get ClearAchievement, so running this again clears
                // nothing twice.
                if (!MonoSingletone<PlayInformation>.Instance.IsClearAchievement(kElem.Index))
                {
                    MonoSingletone<PlayInformation>.Instance.ClearAchievement(kElem.Index);
                }
            }
        }

        Set(this.curpoint);
        UISingletone<PageAreaSelect>.Instance.InitMapInfo(MonoSingletone<PlayInformation>.Instance.Diffculty);

        // The top bar's star count is refreshed from the reward points, which now include the new
        // clears.
        UISingletone<BarTop>.Instance.labelStar.text = string.Format("{0}", MonoSingletone<PlayInformation>.Instance.GetStageRewardPoint());

        MonoSingletone<PlayInformation>.Instance.Save();
        UISingletone<PageAreaSelect>.Instance.ZoomOut();
    }
}
