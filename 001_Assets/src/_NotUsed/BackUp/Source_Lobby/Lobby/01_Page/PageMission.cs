/*
 * Mission page with two tabs, daily missions and global achievements, drawn through a wrap grid
 * that recycles six slots. On enable it builds the per-tab index lists once, refreshes the grid
 * and selects the daily tab. The tab toggles set MissionType, which picks the list that
 * onItemUpdate reads when the grid fills a slot. MissionRewardCallBack records a claimed reward,
 * rebuilds the achievement list while that tab is open, updates the matching visible slots and
 * recounts the tab badges.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageMission : UISingletone<PageMission> {

    [SerializeField] private WrapContentMax         WrapGrid;
    [SerializeField] private UIScrollView           scrollView;

    [SerializeField] private UIToggle               toggleDay;
    [SerializeField] private UIToggle               toggleAchievement;

    [SerializeField] private UILabel                DayCount;
    [SerializeField] private UILabel                AchieveCount;

    /// <summary>
    /// 0 selects the daily list in listMission and 1 selects the achievement list.
    /// </summary>
    private int                                     MissionType = 0;

    public bool                                     m_bMissionRewardOK;

    /// <summary>
    /// Slot objects reused by the wrap grid. MissionRewardCallBack reads its first 6 entries, so it
    /// must hold at least that many.
    /// </summary>
    [SerializeField] public List<MissionSlotUi>  listObject = new List<MissionSlotUi>();

    [SerializeField] public Vector3[] vecpos = new Vector3[2];

    /// <summary>
    /// Element 0 holds daily mission indexes and element 1 holds achievement indexes, both filled
    /// once by InitMissionList. Unity does not serialize nested lists, so this list starts empty on
    /// every run.
    /// </summary>
    [SerializeField] private List<List<int>>        listMission = new List<List<int>>();

    void Init()
    {
        MissionType = 0;
        EventDelegate evtDayToggle = new EventDelegate(this, "DayToggle");
        EventDelegate.Add(toggleDay.onChange, evtDayToggle);
        EventDelegate evtAchievementToggle = new EventDelegate(this, "AchievementToggle");
        EventDelegate.Add(toggleAchievement.onChange, evtAchievementToggle);
    }

    void OnEnable()
    {
        UISingletone<BarTop>.Instance.BackShow(true);

        // InitMissionList must run before Refresh, because Refresh indexes listMission by
        // MissionType and would fail on an empty outer list.
        InitMissionList();
        Refresh();
        // DayToggle is called directly because the toggle may already be on, in which case no
        // onChange fires to load the daily list.
        DayToggle();
    }

    void OnDisable()
    {
        // Leaves the daily tab selected for the next time the page opens.
        ToggleReset();
    }

	//////////////////////////////////////////////////////////////////////////
	///  Init
	//////////////////////////////////////////////////////////////////////////
    public void InitMissionList()
    {
        // The lists are built only once per object. Later enables reuse them, so the daily indexes
        // read below are not read again when the page reopens.
        if (listMission.Count > 0)
            return;

        UIPanel panel = scrollView.gameObject.GetComponent<UIPanel>();
        panel.transform.localPosition = Vector3.zero;
        scrollView.gameObject.GetComponent<UIScrollView>().ResetPosition();

        // Only six slot objects are recycled, however long the list is.
        WrapGrid.MaxCount = 6;

        for (int i = 0; i < 2; ++i)
        {
            List<int> _idxList = new List<int>();
            listMission.Add(_idxList);
        }

        // Daily indexes are taken as PlayInformation returns them, without filtering.
        List<int> DayClearList = MonoSingletone<PlayInformation>.Instance.GetDayAchievmentList();
        foreach(int idx in DayClearList)
        {
            listMission[0].Add(idx);

            AchievementsTable.Achievements info = MonoSingletone<TableIndex>.Instance.tableAchievements[idx];
        }

        // Global achievements form chains through PreAchive and NextAchive, with 0 meaning no
        // link. The filter below normally lists one step of each chain at a time.
        List<int> AchieveList = MonoSingletone<TableIndex>.Instance.tableAchievements.GetAchievementIndexList(AchievementsTable.Type.Global);
        foreach (int idx in AchieveList)
        {
            AchievementsTable.Achievements info = MonoSingletone<TableIndex>.Instance.tableAchievements[idx];
            // A chain head stays listed while IsRewardActive is true or it is not yet cleared.
            // Once it is cleared with no active reward, it drops out and the next step can appear.
            if (0 == info.PreAchive && 0 != info.NextAchive)
            {
                if (MonoSingletone<PlayInformation>.Instance.IsRewardActive(idx) || !MonoSingletone<PlayInformation>.Instance.IsClearAchievement(idx))
                {
                    listMission[1].Add(idx);
                }
            }
            else if (0 != info.PreAchive && 0 != info.NextAchive)
            {
                // A middle step appears only after its predecessor is cleared with no active
                // reward. It then follows the same rule as a head.
                if (MonoSingletone<PlayInformation>.Instance.IsClearAchievement(info.PreAchive) &&
                    !MonoSingletone<PlayInformation>.Instance.IsRewardActive(info.PreAchive))
                {
                    if (MonoSingletone<PlayInformation>.Instance.IsRewardActive(idx) || !MonoSingletone<PlayInformation>.Instance.IsClearAchievement(idx))
                    {
                        listMission[1].Add(idx);
                    }
                }
            }
            else if (0 != info.PreAchive && 0 == info.NextAchive)
            {
                // The last step appears once its predecessor is cleared with no active reward. It
                // then stays listed whatever its own state, so a finished chain keeps showing its
                // final step.
                if (MonoSingletone<PlayInformation>.Instance.IsClearAchievement(info.PreAchive) &&
                    !MonoSingletone<PlayInformation>.Instance.IsRewardActive(info.PreAchive))
                {
                    listMission[1].Add(idx);
                }
            }
            else if (0 == info.PreAchive && 0 == info.NextAchive) // 단일
            {
                // An achievement with no links is always listed.
                listMission[1].Add(idx);
            }
        }
    }

    /// <summary>
    /// Called with the index of a claimed mission. The reward and clear state are updated first,
    /// because the list rebuild below reads both.
    /// </summary>
    public void MissionRewardCallBack(int iIndex)
    {
        MonoSingletone<PlayInformation>.Instance.RewardClear(iIndex);
        MonoSingletone<PlayInformation>.Instance.ClearAchievement(iIndex);

        AchievementsTable.Achievements info = MonoSingletone<TableIndex>.Instance.tableAchievements[iIndex];
        // Only achievements with a non-empty GoogleCode are unlocked on the platform.
        if (info.GoogleCode != string.Empty)
        {
            AObsanorPlatform.R().UnlockAchievement(info.GoogleCode);
        }

        // Repeats the InitMissionList filter so a claimed step is replaced by the next one in its
        // chain. The two copies of the filter have to change together. The daily list is not
        // rebuilt here.
        if (MissionType == 1)
        {
            listMission[1].Clear();
            List<int> AchieveList = MonoSingletone<TableIndex>.Instance.tableAchievements.GetAchievementIndexList(AchievementsTable.Type.Global);
            foreach (int idx in AchieveList)
            {
                AchievementsTable.Achievements _info = MonoSingletone<TableIndex>.Instance.tableAchievements[idx];
                if (0 == _info.PreAchive && 0 != _info.NextAchive)
                {
                    if (MonoSingletone<PlayInformation>.Instance.IsRewardActive(idx) || !MonoSingletone<PlayInformation>.Instance.IsClearAchievement(idx))
                    {
                        listMission[1].Add(idx);
                    }
                }
                else if (0 != _info.PreAchive && 0 != _info.NextAchive)
                {
                    if (MonoSingletone<PlayInformation>.Instance.IsClearAchievement(_info.PreAchive) &&
                        !MonoSingletone<PlayInformation>.Instance.IsRewardActive(_info.PreAchive))
                    {
                        if (MonoSingletone<PlayInformation>.Instance.IsRewardActive(idx) || !MonoSingletone<PlayInformation>.Instance.IsClearAchievement(idx))
                        {
                            listMission[1].Add(idx);
                        }
                    }
                }
                else if (0 != _info.PreAchive && 0 == _info.NextAchive)
                {
                    if (MonoSingletone<PlayInformation>.Instance.IsClearAchievement(_info.PreAchive) &&
                        !MonoSingletone<PlayInformation>.Instance.IsRewardActive(_info.PreAchive))
                    {
                        listMission[1].Add(idx);
                    }
                }
                else if (0 == _info.PreAchive && 0 == _info.NextAchive) // 단일
                {
                    listMission[1].Add(idx);
                }
            }
        }

        // Any of the six slots showing the claimed index is reset in place. It moves to the
        // chain's next step if there is one; for example, claiming 10 with NextAchive 11 shows 11.
        // Otherwise it is set to the same index again to redraw its state.
        for (int i = 0; i < 6; ++i)
        {
            if (listObject[i].index == iIndex)
            {
                AchievementsTable.Achievements info2 = MonoSingletone<TableIndex>.Instance.tableAchievements[iIndex];

                if (info2.NextAchive != 0)
                {
                    listObject[i].Set(info2.NextAchive);
                }
                else
                {
                    listObject[i].Set(iIndex);
                }
            }
        }

        MissionCount();

        // Saved with true here, while the other saves on these pages pass false.
        MonoSingletone<PlayInformation>.Instance.Save(true);
    }

    public void Refresh()
    {
        // limitID limits the wrap grid to the selected list's length, and the update callback is
        // registered again on every refresh.
        WrapGrid.limitID = listMission[MissionType].Count;
        WrapGrid.SetItemUpdateEvent(onItemUpdate);

        // Pooled slots are moved under the wrap grid and activated before Reposition, so none
        // stays hidden after a tab switch.
        if(listObject.Count > 0)
        {
            foreach(MissionSlotUi item in listObject)
            {
                item.transform.parent = WrapGrid.transform;
                item.gameObject.SetActive(true);
            }

            WrapGrid.Reposition();
        }


        MissionCount();
    }

    /// <summary>
    /// Counts badges over the full daily and global lists using BarBottom.isRewarded, not over the
    /// filtered lists. Each badge is hidden when its count is 0.
    /// </summary>
    void MissionCount()
    {
        int Day = 0;

        
        List<int> DayClearList = MonoSingletone<PlayInformation>.Instance.GetDayAchievmentList();
        foreach(int idx in DayClearList)
        {
            if(UISingletone<BarBottom>.Instance.isRewarded(idx, AchievementsTable.Type.Day))
            {
                ++Day;
            }
        }

        DayCount.text = Day.ToString();
        if( Day > 0)
            DayCount.gameObject.SetActive(true);
        else
            DayCount.gameObject.SetActive(false);

        int Achievement = 0;
        List<int> AchieveList = MonoSingletone<TableIndex>.Instance.tableAchievements.GetAchievementIndexList(AchievementsTable.Type.Global);
        foreach (int idx in AchieveList)
        {
            if (UISingletone<BarBottom>.Instance.isRewarded(idx, AchievementsTable.Type.Global))
            {
                ++Achievement;
            }
        }

        AchieveCount.text = Achievement.ToString();

        if (Achievement > 0)
            AchieveCount.gameObject.SetActive(true);
        else
            AchieveCount.gameObject.SetActive(false);
    }
	//////////////////////////////////////////////////////////////////////////
	///  Refresh
	//////////////////////////////////////////////////////////////////////////

    void onItemUpdate(Transform item, int slotindex)
    {
        // The grid can ask for slots past the end of the list. Those slots are skipped and keep
        // their previous content.
        if (slotindex >= listMission[MissionType].Count)
            return;

        MissionSlotUi _slotUI = item.GetComponent<MissionSlotUi>();
                     _slotUI.transform.parent = WrapGrid.transform;
                     _slotUI.Set(listMission[MissionType][slotindex]);

        _slotUI.gameObject.SetActive(true);
    }

	//////////////////////////////////////////////////////////////////////////
	///  Button Method
	//////////////////////////////////////////////////////////////////////////
    public void ToggleReset()
    {
        // Uses the same optionCanBeNone pattern as the infinite page: relaxed so the achievement
        // tab can be turned off and the day tab on directly, then restored so one tab always stays
        // selected.
        toggleAchievement.optionCanBeNone   = true;
        toggleAchievement.value             = false;

        toggleDay.optionCanBeNone           = true;
        toggleDay.value                     = true;

        toggleAchievement.optionCanBeNone   = false;
        toggleDay.optionCanBeNone           = false;
    }

    void DayToggle()
    {
        // The toggle turning off also raises onChange, so only the one turning on reloads the
        // list.
        if (!toggleDay.value)
            return;

        MissionType = 0;
        Refresh();
    }

    void AchievementToggle()
    {
        if (!toggleAchievement.value)
            return;

        AchieveRefresh();
    }

    /// <summary>
    /// Sets the achievement list and redraws. Unlike AchievementToggle, it does not check the
    /// toggle value.
    /// </summary>
    public void AchieveRefresh()
    {
        MissionType = 1;
        Refresh();
    }

}
