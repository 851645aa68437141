/*
 * Bottom navigation bar of the lobby. It wires button clicks to page changes, keeps the gun and
 * skill check marks and the mission count badge current, and can lock all but one button during a
 * tutorial. Start caches PlayInformation, calls Refresh once to run the gun, skill and mission
 * checks, and shows the app version. The gun and skill checks compare the player's stage reward
 * point, level and last opened map group against the table requirements, and the gun check also
 * writes per-user flags to PlayerPrefs. Page handlers skip the change when the target is already
 * the current page; every handler except the gun and option ones then hides this bar.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class BarBottom : UISingletone<BarBottom>
{
    // 옵션 버튼
    [SerializeField]
    private UIButton         btnOption;

    // 총 페이지 이동 버튼
    [SerializeField]
    public UIButton         btnPageGun;
    [SerializeField]
    private GameObject      GunCheckMark;

    // 스킬 페이지 이동 버튼
    [SerializeField]
    public  UIButton        btnPageSkill;
    [SerializeField]
    private GameObject      SkillCheckMark;

    // 랭킹 페이지 이동 버튼
    [SerializeField]
    private UIButton        btnPageRanking;

    // 미션 페이지 이동 버튼
    [SerializeField]
    private UIButton        btnPageMission;

    // 시작 지역선택 페이지 이동 버튼
    [SerializeField]
    public  UIButton        btnPageAreaSelect;
    [SerializeField]
    private UIGrid          rGrid;
    [SerializeField]
    private UILabel         labelMissionCount;
    [SerializeField]
    public  UISprite        spriteAreaStart;
    [SerializeField]
    private UIPanel         scrollViewAreaStart;

    private PlayInformation information;

    private TweenPosition m_kTweenPos;
    private TweenPosition m_kTweenPos2;

    [SerializeField]
    private GameObject objTweening;
    [SerializeField]
    private UILabel     labelVersion;

    /// <summary>
    /// Each handler is bound by its method name string, so these strings must match the private
    /// callbacks below exactly.
    /// </summary>
    private void Init()
    {
        EventDelegate OptionBtnEvent = new EventDelegate(this, "PopupOptionBtnClick");
        EventDelegate.Add(btnOption.onClick, OptionBtnEvent);

        // 총 페이지 이벤트
        EventDelegate PageGunBtnEvent = new EventDelegate(this, "PageGunBtnClick");
        EventDelegate.Add(btnPageGun.onClick, PageGunBtnEvent);

        // 스킬 페이지 이벤트
        EventDelegate PageSkillBtnEvent = new EventDelegate(this, "PageSkillBtnClick");
        EventDelegate.Add(btnPageSkill.onClick, PageSkillBtnEvent);

        // 랭킹 페이지 이벤트
        EventDelegate PageRankBtnEvent = new EventDelegate(this, "PageRankBtnClick");
        EventDelegate.Add(btnPageRanking.onClick, PageRankBtnEvent);

        // 미션 페이지 이벤트
        EventDelegate PageMissonBtnEvent = new EventDelegate(this, "PageMissonBtnClick");
        EventDelegate.Add(btnPageMission.onClick, PageMissonBtnEvent);

        // 시작 지역선택 페이지 이벤트
        EventDelegate PageAreaBtnEvent = new EventDelegate(this, "PageAreaBtnClick");
        EventDelegate.Add(btnPageAreaSelect.onClick, PageAreaBtnEvent);
    }

    /// <summary>
    /// Disables every bar button except the one whose callback name matches szBtnType. Only the
    /// area, skill and gun handler names are handled, and any other string leaves every enabled
    /// state as it was.
    /// </summary>
    public void TutorialBtnEnable(string szBtnType)
    {
        switch(szBtnType)
        {
            case "PageAreaBtnClick":
                {
                    btnOption.enabled       = false;
                    btnPageGun.enabled      = false;
                    btnPageSkill.enabled    = false;
                    btnPageRanking.enabled  = false;
                    btnPageMission.enabled  = false;
                    btnPageAreaSelect.enabled=true;
                }
                break;
            case "PageSkillBtnClick":
                {
                    btnOption.enabled       = false;
                    btnPageGun.enabled      = false;
                    btnPageSkill.enabled    = true;
                    btnPageRanking.enabled  = false;
                    btnPageMission.enabled  = false;
                    btnPageAreaSelect.enabled=false;
                }
                break;
            case "PageGunBtnClick":
                {
                    btnOption.enabled       = false;
                    btnPageGun.enabled      = true;
                    btnPageSkill.enabled    = false;
                    btnPageRanking.enabled  = false;
                    btnPageMission.enabled  = false;
                    btnPageAreaSelect.enabled=false;
                }
                break;
        }
    }

    /// <summary>
    /// Re-enables all six buttons, undoing any lock set by TutorialBtnEnable.
    /// </summary>
    public void TutorialBtnReset()
    {
        btnOption.enabled       = true;
        btnPageGun.enabled      = true;
        btnPageSkill.enabled    = true;
        btnPageRanking.enabled  = true;
        btnPageMission.enabled  = true;
        btnPageAreaSelect.enabled= true;
    }

    /// <summary>
    /// Slides objTweening and the option button up from y -37.9 to 32.7 and 31 respectively,
    /// keeping their current x. An existing TweenPosition is reused or a new one added, and
    /// ResetToBeginning runs before PlayForward so the tween starts from its from value even if it
    /// already played.
    /// </summary>
    private void Tweening()
    {
        m_kTweenPos = objTweening.gameObject.GetComponent<TweenPosition>();
        if (m_kTweenPos == null)
        {
            m_kTweenPos = objTweening.gameObject.AddComponent<TweenPosition>();
        }
        m_kTweenPos.from = new Vector3(objTweening.transform.localPosition.x, -37.9f, 0f);
        m_kTweenPos.to= new Vector3(objTweening.transform.localPosition.x, 32.7f, 0f);
        m_kTweenPos.ResetToBeginning();
        m_kTweenPos.PlayForward();


        m_kTweenPos2 = btnOption.gameObject.GetComponent<TweenPosition>();
        if (m_kTweenPos2 == null)
        {
            m_kTweenPos2 = btnOption.gameObject.AddComponent<TweenPosition>();
        }
        m_kTweenPos2.from = new Vector3(btnOption.transform.localPosition.x, -37.9f, 0f);
        m_kTweenPos2.to = new Vector3(btnOption.transform.localPosition.x, 31f, 0f);
        m_kTweenPos2.ResetToBeginning();
        m_kTweenPos2.PlayForward();
    }

    private void Start()
    {
        information = MonoSingletone<PlayInformation>.GInstance;
        Refresh();

        labelVersion.text = "Ver " + Application.version;
    }

    public void Refresh()
    {
        GunCheck();
        SkillCheck();
        MissionCheck();
    }

    /// <summary>
    /// Shows the gun mark when at least one gun the player doesn't own meets all three unlock
    /// requirements and has a PlayerPrefs flag other than 2.
    /// </summary>
    public void GunCheck()
    {
        // Hidden first so the mark reflects only this pass.
        GunCheckMark.gameObject.SetActive(false);
        int checkCount = 0;

        List<int> idGun = MonoSingletone<TableIndex>.Instance.tableWeapon.TotalWeapons();
        foreach (int gunID in idGun)
        {
            //이미 보유한 총은 패스한다
            if (MonoSingletone<PlayInformation>.Instance.HaveGun(gunID))
                continue;

            // Per-user flag keyed as user ID + "Weapon" + gun ID. A stored 2 drops the gun from
            // the count; a missing key reads as 0.
            int gunCheckData = PlayerPrefs.GetInt(AObsanorPlatform.R().GetUserID() + "Weapon" + gunID.ToString(), 0);
            if (gunCheckData == 2)
                continue;

            WeaponTable.WeaponInfo weaponData = MonoSingletone<TableIndex>.Instance.tableWeapon[gunID];

            int growRequireLevel = weaponData.LimitLevel;
            int growRequirePoint = weaponData.LimitOpenrate;
            int growRequireMap = weaponData.LimitOpenGroup;

            int curPoint = MonoSingletone<PlayInformation>.Instance.GetStageRewardPoint();
            int curLevel = MonoSingletone<PlayInformation>.Instance.level;
            int curMap = MonoSingletone<PlayInformation>.Instance.GetLastOpendMapGroup(0);
            // Order is point, level, map. Example: with requirements point 30, level 10 and map 2,
            // a player with point 30, level 12 and map 1 gets {true, true, false}, so the gun
            // isn't counted.
            bool[] bWeaponOpen = {curPoint >= growRequirePoint, curLevel >= growRequireLevel, curMap >= growRequireMap };

            if (bWeaponOpen.All(b => b))
            {
                // Only a 0 is overwritten, with 1; a stored 1 is left as it is and still counts.
                if (gunCheckData == 0)
                {
                    PlayerPrefs.SetInt(AObsanorPlatform.R().GetUserID() + "Weapon" + gunID.ToString(), 1);
                }
                checkCount++;
            }
        }

        // 업그레이드 가능하면
        if (checkCount > 0)
            GunCheckMark.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the skill mark if any skill other than PM and AM can go up one level, or failing that,
    /// if any armor can. The method returns on the first match, so later entries are not checked.
    /// </summary>
    public void SkillCheck()
    {
        SkillCheckMark.gameObject.SetActive(false);
        foreach (SkillKind v in Enum.GetValues(typeof(SkillKind)))
        {
            // Hidden first so the mark reflects only this pass.
            if (v == SkillKind.PM || v == SkillKind.AM) continue;

            var global = MonoSingletone<TableIndex>.Instance.tableSkill[v];
            int curLevel = MonoSingletone<PlayInformation>.Instance[v];

            // Below the max level, the row for the next level supplies the requirements; for
            // example, level 3 reads listSkill[4]. listSkill therefore needs entries up to
            // SkillMaxLevel.
            if (curLevel < MonoSingletone<TableIndex>.Instance.Config.SkillMaxLevel)
            {
                int skillRequireLevel = global.listSkill[curLevel + 1].LimitLevel;
                int skillRequirePoint = global.listSkill[curLevel + 1].LimitOpenrate;
                int skillRequireMap = global.listSkill[curLevel + 1].LimitOpenGroup;

                // These three checks match the gun check: all must pass.
                int curPoint = MonoSingletone<PlayInformation>.Instance.GetStageRewardPoint();
                int curLv = MonoSingletone<PlayInformation>.Instance.level;
                int curMap = MonoSingletone<PlayInformation>.Instance.GetLastOpendMapGroup(0);
                bool[] bSkillOpen = { curPoint >= skillRequirePoint, curLv >= skillRequireLevel, curMap >= skillRequireMap };

                if (bSkillOpen.All(b => b))
                {
                    SkillCheckMark.gameObject.SetActive(true);
                    return;
                }
            }
        }

        foreach (ArmorKind armortype in Enum.GetValues(typeof(ArmorKind)))
        {
            var armordata = MonoSingletone<TableIndex>.Instance.tableArmor[armortype];
            int playerlv = MonoSingletone<PlayInformation>.Instance.GetArmorLevel(armortype);
            // The armor max level comes from PlayInformation.Config, whereas the skill max level
            // above comes from TableIndex.Config.
            if (playerlv < MonoSingletone<PlayInformation>.Instance.Config.ArmorMaxLevel)
            {
                // An armor can level up once the owned count of that armor reaches the next
                // level's requireValue. For example, at level 2 it needs listArmor[3].requireValue
                // <= GetArmorCount.
                if (armordata.listArmor[playerlv + 1].requireValue <= MonoSingletone<PlayInformation>.Instance.GetArmorCount(armortype))
                {
                    SkillCheckMark.gameObject.SetActive(true);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Runs both achievement checks before counting. It then counts daily entries from the player's
    /// daily list and global entries from the table that pass isRewarded. The badge (the label's
    /// parent) shows only when the count is nonzero.
    /// </summary>
    public void MissionCheck()
    {
        MonoSingletone<PlayInformation>.Instance.CheckDayAchievement();
        MonoSingletone<PlayInformation>.Instance.CheckGlobalAchievement();

        int checkCount = 0;

        List<int> list = MonoSingletone<PlayInformation>.Instance.GetDayAchievmentList();
        foreach (var i in list)
        {
            if (isRewarded(i, AchievementsTable.Type.Day))
            {
                checkCount++;
            }
        }

        List<int> list2 = MonoSingletone<TableIndex>.Instance.tableAchievements.GetAchievementIndexList(AchievementsTable.Type.Global);
        foreach (var i in list2)
        {
            if (isRewarded(i, AchievementsTable.Type.Global))
            {
                checkCount++;
            }
        }

        if (checkCount > 0)
        {
            labelMissionCount.transform.parent.gameObject.SetActive(true);
            labelMissionCount.text = checkCount.ToString();
        }
        else
        {
            labelMissionCount.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// True only when the table row exists, the player's recorded value satisfies the row's
    /// Condition against its Value via Operate, and IsRewardActive(index) is true. A missing row
    /// gives false.
    /// </summary>
    public bool isRewarded(int index, AchievementsTable.Type type)
    {
        var data = MonoSingletone<TableIndex>.Instance.tableAchievements[index];
        if (data == null) return false;
        var recordData = MonoSingletone<PlayInformation>.Instance.GetValue(data, type);
        var issuccess = MonoSingletone<PlayInformation>.Instance.Operate(recordData, data.Value, data.Condition);

        var isReward = MonoSingletone<PlayInformation>.Instance.IsRewardActive(index);

        if (issuccess)
            return isReward;

        return false;
    }

    /// <summary>
    /// Callback Function
    /// </summary>
    private void PopupOptionBtnClick()
    {
        // Ignores the click while the option popup is already active in the hierarchy, so
        // PopupShow isn't called twice.
        if (UISingletone<GameOption>.Instance.gameObject.activeInHierarchy)
            return;

        MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<GameOption>.Instance);
    }

    /// <summary>
    /// Callback Function
    /// </summary>
    private void PageGunBtnClick()
    {
        // The gun page opens through MyWeaponInfo.PageMainGunClick rather than PageChange, and
        // this bar isn't hidden here.
        if (MonoSingletone<LobbyMain>.Instance.curPage == UISingletone<PageGun>.Instance)
            return;

        UISingletone<MyWeaponInfo>.Instance.PageMainGunClick();
    }

    /// <summary>
    /// Callback Function
    /// </summary>
    private void PageSkillBtnClick()
    {
        // A click on the current page is ignored; otherwise the page changes, then the bar hides.
        if (MonoSingletone<LobbyMain>.Instance.curPage == UISingletone<PageSkill>.Instance)
            return;

        MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageSkill>.Instance);
        UISingletone<BarBottom>.Instance.IsShow = false;
    }

    /// <summary>
    /// Callback Function
    /// </summary>
    private void PageRankBtnClick()
    {
        if (MonoSingletone<LobbyMain>.Instance.curPage == UISingletone<PageRanking>.Instance)
            return;

        MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageRanking>.Instance);
        UISingletone<BarBottom>.Instance.IsShow = false;
    }

    /// <summary>
    /// Callback Function
    /// </summary>
    private void PageMissonBtnClick()
    {
        if (MonoSingletone<LobbyMain>.Instance.curPage == UISingletone<PageMission>.Instance)
            return;

        MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageMission>.Instance);
        UISingletone<BarBottom>.Instance.IsShow = false;
    }

    /// <summary>
    /// Callback Function
    /// </summary>
    private void PageAreaBtnClick()
    {
        // With a TutorialManager instance present, the start button opens area select; otherwise
        // it opens mode select. Either way, a click on the already current page is ignored.
        if (TutorialManager.instance != null)
        {
            if (MonoSingletone<LobbyMain>.Instance.curPage == UISingletone<PageAreaSelect>.Instance)
                return;
            MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageAreaSelect>.Instance);
            UISingletone<BarBottom>.Instance.IsShow = false;
        }
        else
        {
            if (MonoSingletone<LobbyMain>.Instance.curPage == UISingletone<PageModeSelect>.Instance)
                return;
            MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageModeSelect>.Instance);
            UISingletone<BarBottom>.Instance.IsShow = false;
        }
    }

    /// <summary>
    /// Splits the screen width minus 80 into five equal cells, one per page button. Example: width
    /// 1280 gives (1280 - 80) / 5 = 240, so the cells and the area sprite are 240 wide, the
    /// area-start panel rect is 480 by 70, and the grid shifts left by 120.
    /// </summary>
    private void BarSizeRefresh()
    {
        float fGridWidth = (MonoSingletone<LobbyMain>.Instance.ScreenWidth() - 80) / 5f;
        // The int cast truncates the cell width, while RefreshSize receives the unrounded float.
        rGrid.cellWidth = (int)fGridWidth;

        btnPageGun.GetComponent<BottomBarButton>().RefreshSize(fGridWidth);
        btnPageSkill.GetComponent<BottomBarButton>().RefreshSize(fGridWidth);
        btnPageRanking.GetComponent<BottomBarButton>().RefreshSize(fGridWidth);
        btnPageMission.GetComponent<BottomBarButton>().RefreshSize(fGridWidth);
        btnPageAreaSelect.GetComponent<BottomBarButton>().RefreshSize(fGridWidth);

        spriteAreaStart.width = (int)fGridWidth;
        scrollViewAreaStart.SetRect(0, 0, (int)fGridWidth*2, 70);
        rGrid.Reposition();
        rGrid.transform.localPosition = new Vector3(fGridWidth * -0.5f, 0, 0);
    }
}
