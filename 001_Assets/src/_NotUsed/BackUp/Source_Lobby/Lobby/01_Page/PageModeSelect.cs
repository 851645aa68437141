/*
 * Mode selection page. Init binds the infinite, hell lift and story buttons by method name, and
 * enabling the page shows the back button. Each button changes the lobby page and then hides the
 * bottom bar. The story button opens the area select page.
 */
using UnityEngine;

public class PageModeSelect : UISingletone<PageModeSelect>{


    [SerializeField] private UIButton m_kBtn_InfiniteMode;
    [SerializeField] private UIButton m_kBtn_HellliftMode;
    [SerializeField] private UIButton m_kBtn_StoryMode;


    void Init()
    {
        // The strings must match the handler names exactly, including the lowercase "on", because
        // NGUI looks them up by name at run time.
        EventDelegate evtOnClickPageInfiniteMode = new EventDelegate(this, "onClickPageInfiniteMode");
        EventDelegate.Add(m_kBtn_InfiniteMode.onClick, evtOnClickPageInfiniteMode);

        EventDelegate evtOnClickPageHellliftMode = new EventDelegate(this, "onClickPageHellliftMode");
        EventDelegate.Add(m_kBtn_HellliftMode.onClick, evtOnClickPageHellliftMode);

        EventDelegate evtOnClickPageStoryMode = new EventDelegate(this, "onClickPageStoryMode");
        EventDelegate.Add(m_kBtn_StoryMode.onClick, evtOnClickPageStoryMode);
    }

    void OnEnable()
    {
        UISingletone<BarTop>.Instance.BackShow(true);
    }

    //-----------------------------------------------
	//- PageChange
    //-----------------------------------------------

    public void onClickPageInfiniteMode()
    {
        MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageInfiniteMode>.Instance);
        // The bottom bar is hidden after the page change. PageMain shows it again when it is
        // enabled.
        UISingletone<BarBottom>.Instance.IsShow = false;
    }

    public void onClickPageHellliftMode()
    {
        MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageHellLiftMode>.Instance);
        UISingletone<BarBottom>.Instance.IsShow = false;
    }

    public void onClickPageStoryMode()
    {
        MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageAreaSelect>.Instance);
        UISingletone<BarBottom>.Instance.IsShow = false;
    }

}
