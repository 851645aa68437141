/*
 * Lobby page for infinite mode. It shows a ranking list, the player's own ranking row and a start
 * button whose price depends on whether today's first play has been used. Init wires the two tab
 * toggles and the start button, then builds a pool of ranking rows parked under a hidden grid.
 * OnEnable sends the ranking requests. The public methods MyRankingSet, RankingItemSet and
 * KingRankingItemSet fill rows from the pool and move them into a visible grid. Each tab switch
 * parks every row again before sending a new request.
 */
using System.Collections.Generic;
using UnityEngine;

public class PageInfiniteMode : UISingletone<PageInfiniteMode>{

    [SerializeField]		private UIToggle m_toggleInfinite;
    [SerializeField]		private UIToggle m_toggleHonor;

    [SerializeField]	public UIGrid		m_kGrid_ActiveTrue;
    [SerializeField]	public UIGrid		m_kGrid_KingActiveTrue;
    [SerializeField]	public UIScrollView m_kScroll_ActiveTrue;
    [SerializeField]	public UIScrollView m_kScroll_KingActiveTrue;
    [SerializeField]	private UIGrid		m_kGrid_ActiveFalse;

    [SerializeField]	private UIButton	m_kBtn_Start;
    [SerializeField]	private UILabel		m_kLabel_Price;
    [SerializeField]	private UISprite	m_kSprite_Energy;
    [SerializeField]	private UISprite	m_kSprite_Cash;

    /// <summary>
    /// Loaded in Init before RankingObjCreate, which clones it, so the load has to come first.
    /// </summary>
    private GameObject		    m_kPrefabRankingItem;

    [SerializeField]	public RankingSlotUi  m_kMyRanking;

    /// <summary>
    /// True while today's energy-priced play is still available. OnEnable sets it and OnClickStart
    /// reads it to choose between energy and cash payment.
    /// </summary>
    private bool			    m_bFirstPlay	= false;

    /// <summary>
    /// Pool shared by both ranking tabs. The row for a rank sits at index rank-1, so rank 1 is
    /// element 0.
    /// </summary>
    private List<RankingSlotUi>	m_kListObject	= new List<RankingSlotUi>();



    void Init()
    {
        EventDelegate evtOnChangeInfinite	= new EventDelegate(this, "OnChangeInfinite");
        EventDelegate.Add(m_toggleInfinite.onChange, evtOnChangeInfinite);

        EventDelegate evtOnChangeHonor		= new EventDelegate(this, "OnChangeHonor");
        EventDelegate.Add(m_toggleHonor.onChange, evtOnChangeHonor);

        EventDelegate evtOnClickStart		= new EventDelegate(this, "OnClickStart");
        EventDelegate.Add(m_kBtn_Start.onClick, evtOnClickStart);

        m_kPrefabRankingItem = Resources.Load("Ui/Item/Item_Ranking") as GameObject;

        // The pool size caps the ranks that can be shown, because RankingItemSet and
        // KingRankingItemSet index this list by rank-1.
        RankingObjCreate(100);
    }

    void OnEnable()
    {
        // The ranking request and the own-rank request are sent on every enable, so the data is
        // fetched again on each visit.
        ANetwork.R().SendStart((byte)PACKET_NAME.GET_RK_KING, 100, 1, 100);
        ANetwork.R().bInfiniteMyRanking = true;
        ANetwork.R().Send_PACKET_MY_SUB_RANK(100);

        UISingletone<BarTop>.Instance.BackShow(true);

        // Turning optionCanBeNone on lets both toggles be assigned directly without the toggle
        // group forcing one of them back on. It is turned off afterwards so the user can't leave
        // both tabs off. These assignments can also raise the onChange handlers bound in Init.
        m_toggleInfinite.optionCanBeNone        = true;
        m_toggleInfinite.value                  = true;

        m_toggleHonor.optionCanBeNone           = true;
        m_toggleHonor.value                     = false;

        m_toggleInfinite.optionCanBeNone        = false;
        m_toggleHonor.optionCanBeNone           = false;

        // The stored value is the day of the month of the last first play, saved per user ID. If
        // it differs from today's day, the first-play key is deleted so the energy price is
        // offered again.
        int iDay = PlayerPrefs.GetInt(AObsanorPlatform.R().GetUserID() + "InfiniteFirstPlay_Day", -1);
        if(iDay != System.DateTime.Now.Day)
        {
            PlayerPrefs.DeleteKey(AObsanorPlatform.R().GetUserID() + "InfiniteFirstPlay");
        }

        // A missing key (-1) means today's first play is still open: it costs 3 energy and shows
        // the energy icon. Any stored value switches the price to 5 cash with the cash icon. These
        // prices match MinusAp(3), EnergyCheck and CashCheck.
        int iFirst	= PlayerPrefs.GetInt(AObsanorPlatform.R().GetUserID() + "InfiniteFirstPlay", -1);
        if (iFirst == -1)
        {
            m_kSprite_Energy.gameObject.SetActive(true);
            m_kSprite_Cash.gameObject.SetActive(false);
            m_kLabel_Price.text = "3";
            m_bFirstPlay = true;
        }
        else
        {
            m_kSprite_Energy.gameObject.SetActive(false);
            m_kSprite_Cash.gameObject.SetActive(true);
            m_kLabel_Price.text = "5";
            m_bFirstPlay = false;
        }

        // Gold medals gained since the last visit. For example, GoldMedal 7 with PreGoldMedal 5
        // shows a reward notice for 2. PreGoldMedal is then set to 7 and saved, so the same medals
        // are not announced twice.
        int iCount = MonoSingletone<PlayInformation>.Instance.GoldMedal - MonoSingletone<PlayInformation>.Instance.PreGoldMedal;
        if (iCount > 0)
        {
            UISingletone<PageNotice>.Instance.NoticeSet(string.Empty, false, true, iCount);
            MonoSingletone<PlayInformation>.Instance.PreGoldMedal = MonoSingletone<PlayInformation>.Instance.GoldMedal;
            MonoSingletone<PlayInformation>.Instance.Save(false);
        }
    }


    //////////////////////////////////////////////////////////////////////////
    ///  UI
    //////////////////////////////////////////////////////////////////////////

    public void MyRankingSet(int iRank)
    {
        // Ranks 1 to 3 show a medal sprite named from rank-1, so rank 2 gives "icon_rank1". Higher
        // ranks show the number as text, and a rank of 0 or below hides both.
        if(0 < iRank && iRank < 4)
        {
            m_kMyRanking.m_kLblRank.gameObject.SetActive(false);
            m_kMyRanking.m_kSptRank.gameObject.SetActive(true);
            m_kMyRanking.m_kSptRank.spriteName = "icon_rank" + (iRank-1).ToString();
        }
        else if(0 < iRank)
        {
            m_kMyRanking.m_kLblRank.gameObject.SetActive(true);
            m_kMyRanking.m_kSptRank.gameObject.SetActive(false);
            m_kMyRanking.m_kLblRank.text = iRank.ToString();
        }
        else
        {
            m_kMyRanking.m_kLblRank.gameObject.SetActive(false);
            m_kMyRanking.m_kSptRank.gameObject.SetActive(false);
        }
        
        // The country comes from the device's country code rather than from ranking data, and the
        // score is the locally stored round.
        int iNationCode = AJavaPlugin.R().GetCountryCode();

        m_kMyRanking.m_kSptCountry.spriteName		= AJavaPlugin.R().GetCountrycode(iNationCode).ToLower();
        m_kMyRanking.m_kLblCountry.text				= AJavaPlugin.R().GetCountryName(iNationCode);
        m_kMyRanking.m_kLblNicName.text				= AObsanorPlatform.R().GetNickName();
        m_kMyRanking.m_kLblScore.text				= "Round " + MonoSingletone<PlayInformation>.Instance.GetInfinityModeRound();
        m_kMyRanking.m_kLblPerson.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the pooled row for a round ranking. Ranks below 1 return early, and the rank must fall
    /// within the pool. The row is moved under the round grid, but Reposition is not called here.
    /// </summary>
    public void RankingItemSet(int iRank, short nNationCode, string stNickName, int iRound)
    {
        if(0 > iRank-1)
            return;

        m_kListObject[iRank-1].gameObject.SetActive(true);

        // Same sprite rule as MyRankingSet: rank 3 uses "icon_rank2", and rank 4 and above show
        // the number.
        if (iRank < 4)
        {
            m_kListObject[iRank - 1].m_kLblRank.gameObject.SetActive(false);
            m_kListObject[iRank - 1].m_kSptRank.gameObject.SetActive(true);
            m_kListObject[iRank - 1].m_kSptRank.spriteName = "icon_rank" + (iRank - 1).ToString();
        }
        else
        {
            m_kListObject[iRank - 1].m_kLblRank.gameObject.SetActive(true);
            m_kListObject[iRank - 1].m_kSptRank.gameObject.SetActive(false);
            m_kListObject[iRank - 1].m_kLblRank.text = iRank.ToString();
        }

        m_kListObject[iRank-1].m_kSptCountry.spriteName = AJavaPlugin.R().GetCountrycode(nNationCode).ToLower();
        m_kListObject[iRank-1].m_kLblCountry.text		= AJavaPlugin.R().GetCountryName(nNationCode);
        m_kListObject[iRank-1].m_kLblScore.text			= "Round " + iRound.ToString();
        m_kListObject[iRank-1].m_kLblNicName.text		= stNickName;

        m_kListObject[iRank-1].m_kLblNicName.gameObject.SetActive(true);
        m_kListObject[iRank-1].m_kLblPerson.gameObject.SetActive(false);

        // Moving the row under the active grid is what puts it in the visible list.
        // RankingItemReset moves it back.
        m_kListObject[iRank-1].gameObject.transform.parent = m_kGrid_ActiveTrue.gameObject.transform;
    }

    /// <summary>
    /// Works like RankingItemSet, except the score reads "&lt;count&gt; King" and the row goes
    /// under the king grid. Both methods use the same pool slot for a given rank.
    /// </summary>
    public void KingRankingItemSet(int iRank, short nNationCode, string stNickName, int iKing)
    {
        if (0 > iRank-1)
            return;

        m_kListObject[iRank - 1].gameObject.SetActive(true);

        if (iRank < 4)
        {
            m_kListObject[iRank - 1].m_kLblRank.gameObject.SetActive(false);
            m_kListObject[iRank - 1].m_kSptRank.gameObject.SetActive(true);
            m_kListObject[iRank - 1].m_kSptRank.spriteName = "icon_rank" + (iRank - 1).ToString();
        }
        else
        {
            m_kListObject[iRank - 1].m_kLblRank.gameObject.SetActive(true);
            m_kListObject[iRank - 1].m_kSptRank.gameObject.SetActive(false);
            m_kListObject[iRank - 1].m_kLblRank.text = iRank.ToString();
        }

        m_kListObject[iRank - 1].m_kSptCountry.spriteName = AJavaPlugin.R().GetCountrycode(nNationCode).ToLower();
        m_kListObject[iRank - 1].m_kLblCountry.text = AJavaPlugin.R().GetCountryName(nNationCode);
        m_kListObject[iRank - 1].m_kLblScore.text = iKing + " King";
        m_kListObject[iRank - 1].m_kLblNicName.text = stNickName;

        m_kListObject[iRank - 1].m_kLblNicName.gameObject.SetActive(true);
        m_kListObject[iRank - 1].m_kLblPerson.gameObject.SetActive(false);

        m_kListObject[iRank - 1].gameObject.transform.parent = m_kGrid_KingActiveTrue.gameObject.transform;
    }

    /// <summary>
    /// Moves every pooled row back under the hidden grid without deactivating or clearing it. The
    /// next fill overwrites the texts of the rows it reuses.
    /// </summary>
    public void RankingItemReset()
    {
        for (int i=0; i<m_kListObject.Count; i++)
        {
            m_kListObject[i].gameObject.transform.parent = m_kGrid_ActiveFalse.gameObject.transform;
        }
    }

    /// <summary>
    /// Creates iSlotCount rows under the hidden grid, resets each one to unit local scale after
    /// reparenting, and names them by index. An instance without a RankingSlotUi is still created
    /// but not added, which leaves the pool smaller than iSlotCount.
    /// </summary>
    void RankingObjCreate(int iSlotCount)
    {
        for (int i = 0; i < iSlotCount; i++)
        {
            GameObject obj = GameObject.Instantiate(m_kPrefabRankingItem) as GameObject;
            obj.transform.parent = m_kGrid_ActiveFalse.gameObject.transform;
            obj.transform.localScale = Vector3.one;

            obj.name = "Item_Ranking" + i;

            RankingSlotUi script = obj.GetComponent<RankingSlotUi>();
            if (null != script)
            {
                m_kListObject.Add(script);
            }
        }
    }



    //////////////////////////////////////////////////////////////////////////
    ///  Event
    //////////////////////////////////////////////////////////////////////////
    void OnChangeInfinite()
    {
        // onChange fires when a toggle turns off as well as on. The early return means only the
        // toggle that became active resets the rows and sends a request.
        if (!m_toggleInfinite.value)
            return;

        RankingItemReset();
        ANetwork.R().SendStart((byte)PACKET_NAME.GET_RK_KING, 100, 1, 100);
    }

    void OnChangeHonor()
    {
        if (!m_toggleHonor.value)
            return;

        RankingItemReset();
        ANetwork.R().SendStart((byte)PACKET_NAME.GET_RK_CONTI, 100, 1, 100);
    }

    void OnClickStart()
    {
        // The online check comes first, so no energy or cash is spent while offline.
        if(!AJavaPlugin.R().IsOnline())
        {
            UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_Network_Error"]);
            return;
        }

        // EnergyCheck and CashCheck return true when the balance is too low, so true leads to the
        // charge popup or the no-cash notice. The energy path deducts 3 AP and then calls
        // StartMode.
        if (m_bFirstPlay)
        {
            if(EnergyCheck())
            {
                MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<EnergyChargePopup>.Instance);
            }
            else
            {
                MonoSingletone<PlayInformation>.Instance.MinusAp(3);
                StartMode();
            }
        }
        else
        {
            if(CashCheck())
            {
                UISingletone<PageNotice>.Instance.NoticeSet(StringTableExtensionClass.Convert(StringTable.Instance["UIL_NoCash"]));
            }
            else
            {
                // StartMode is not called on this path. A callback name is registered and a
                // purchase is requested instead.
                UISingletone<ProductCallBack>.Instance.SetCallBack("InfinityModeStart");
                AObsanorPlatform.R().BillingApply("100000","InfiniteModeStart","-5");
            }
        }
    }

    /// <summary>
    /// Passes this page to StageStart to begin the endless dungeon mode.
    /// </summary>
    public void StartMode()
    {
        UISingletone<StageStart>.Instance.StartEndlessDungeonMode(this);
    }


    //////////////////////////////////////////////////////////////////////////
    ///  Inner func
    //////////////////////////////////////////////////////////////////////////
    public bool EnergyCheck()
    {
        // True means fewer than 3 AP: ap 2 returns true, ap 3 returns false.
        if (3 > MonoSingletone<PlayInformation>.Instance.ap)
            return true;
        return false;
    }

    public bool CashCheck()
    {
        // True means fewer than 5 cash: cash 4 returns true, cash 5 returns false and the purchase
        // goes ahead.
        if (5 > MonoSingletone<PlayInformation>.Instance.cash)
            return true;
        return false;
    }

}
