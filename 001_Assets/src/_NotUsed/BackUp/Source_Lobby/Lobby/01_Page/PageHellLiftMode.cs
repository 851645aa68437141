/*
 * Lobby page for the hell lift mode. Each time it is enabled it shows the back button and the star
 * reward panel, fills every area slot with its array index, and resets the scroll view and grid so
 * the list starts at the top. The question button opens a help popup built from string table
 * entries.
 */
using UnityEngine;

public class PageHellLiftMode : UISingletone<PageHellLiftMode>
{
    [SerializeField] public HellLiftSlotUi[] m_AreaSlot;

    [SerializeField] private UIButton m_kBtn_Question;

    [SerializeField] private UIScrollView m_kScrollView;
    [SerializeField] private UIGrid m_kGrid;

    void Init()
    {
        // NGUI finds the handler by its method name at run time, so renaming OnClickQuestion
        // without changing this string leaves the button unbound.
        EventDelegate evtOnClickQuestion = new EventDelegate(this, "OnClickQuestion");
        EventDelegate.Add(m_kBtn_Question.onClick, evtOnClickQuestion);
    }

    void OnEnable()
    {
        UISingletone<BarTop>.Instance.BackShow(true);

        UISingletone<StarRewardUi>.Instance.IsShow = true;
        UISingletone<StarRewardUi>.Instance.Set();

        for (int i = 0; i < m_AreaSlot.Length; i++)
        {
            // Each slot gets its position in m_AreaSlot, so the slot order in the inspector
            // decides which area each slot shows.
            m_AreaSlot[i].Set(i);
        }

        m_kScrollView.ResetPosition();
        m_kGrid.Reposition();
    }

    void OnClickQuestion()
    {
        string stTitle = "< " + StringTable.Instance["UIL_Mod_Helllift"] + " >";
        string stDesc = StringTable.Instance["UIL_Helllift_desc1"] + "\n\n";
        stDesc += StringTable.Instance["UIL_Helllift_desc2"] + "\n\n";
        stDesc += StringTable.Instance["UIL_Helllift_desc3"] + "\n\n";
        stDesc += StringTable.Instance["UIL_Helllift_desc4"];

        UISingletone<PopupQuestion>.Instance.QuestionSet(stTitle, stDesc);
        MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<PopupQuestion>.Instance);
    }

}
