/*
 * Drives one Hell Lift area slot on the difficulty select page. Start wires the start and ranking
 * buttons to their handlers, and Set fills in the title, best clear time, entry price and lock
 * state for one area index. Entry costs 3 energy when the per-user, per-area first-play key is
 * absent from PlayerPrefs, and 5 cash otherwise. Set clears that key once the stored day of month
 * no longer matches today. The start handler reuses the m_iAreaIndex and m_bFirstPlay values that
 * Set stored, so Set must run before either button is pressed.
 */
using UnityEngine;
using System;

//////////////////////////////////////////////////////////////////////////
/// HellLiftSlot UI
/// # Hell Lift 지역의 슬롯 UI 로직들
//////////////////////////////////////////////////////////////////////////
public class HellLiftSlotUi : MonoBehaviour
{
    //지역 이름
    [SerializeField]
    private UILabel m_kLabel_Title;

    //내가 클리어한 시간 (전 레이어를 2분 56초 36에 클리어 하였습니다.)
    [SerializeField]
    public UILabel m_kLabel_MyRankTime;

    //랭킹 보기 버튼
    [SerializeField]
    private UIButton m_kBtn_Rank;

    //입장 가격
    [SerializeField]
    private UILabel m_kLabel_Price;

    //입장시 에너지 아이콘
    [SerializeField]
    private UISprite m_kSprite_Energy;

    //입장시 캐쉬 아이콘
    [SerializeField]
    private UISprite m_kSprite_Cash;

    //입장 버튼
    [SerializeField]
    private UIButton m_kBtn_Start;

    //지역 잠금 이미지
    [SerializeField]
    private UISprite m_kSprite_Lock;

    //현재 지역 Index
    public int m_iAreaIndex;

    //첫 입장 에너지 입장인지
    public bool m_bFirstPlay = true;

    void Start()
    {
        //입장 버튼 이벤트 등록
        EventDelegate evtClickMoveHellLift = new EventDelegate(this, "onClickMoveHellLift");
        // The same local variable is reused for the ranking delegate below; each EventDelegate is
        // bound by method name, so renaming onClickMoveHellLift or onClickRanking breaks that
        // binding.
        EventDelegate.Add(m_kBtn_Start.onClick, evtClickMoveHellLift);

        //랭킹 버튼 이벤트 등록
        evtClickMoveHellLift = new EventDelegate(this, "onClickRanking");
        EventDelegate.Add(m_kBtn_Rank.onClick, evtClickMoveHellLift);
    }
    
    //입장 버튼 눌렀을때 로직
    void onClickMoveHellLift()
    {
        // Offline play is refused before any currency is checked or spent.
        if (AJavaPlugin.R().IsOnline() == false)
        {
            UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_Network_Error"]);
            return;
        }

        int areaGroupIndex;
        // An area is unlocked when the last opened map group reaches the 1-based area number: area
        // index 2 needs a value of at least 3. Set applies the same test to show the lock sprite.
        areaGroupIndex = MonoSingletone<PlayInformation>.Instance.GetLastOpendMapGroup(1);

        //출격가능지역인지 체크 (풀렸나 안풀렸나)
        if (areaGroupIndex >= m_iAreaIndex + 1)
        {
            //입장비 차감 & 차감할수있는 재화인지 체크
            if (m_bFirstPlay == true)
            {
                // EnergyCheck returns true when the player has fewer than 3 energy, so true here
                // means entry is refused and the charge popup opens instead.
                if (EnergyCheck() == true)
                {
                    MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<EnergyChargePopup>.Instance);
                    return;
                }

                // Energy is deducted locally before the stage starts.
                MonoSingletone<PlayInformation>.Instance.MinusAp(3);//Energy 비용
            }
            else
            {
                // CashCheck is true when cash is below 5, which blocks entry with a notice.
                if (CashCheck() == true)
                {
                    UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_NoCash"].Convert());
                    return;
                }

                // The cash price goes through the platform billing call, with the area index as a
                // string and a fixed "-5" amount, rather than through PlayInformation.
                AObsanorPlatform.R().BillingApply(m_iAreaIndex.ToString(), "HellLiftStart", "-5");//Cash 비용
            }


            bool bSub = false; // hell lift 모드 없음 (캐시 아님)
            bool bHell = false; // Hell 없음
            // StartHellLiftMode receives this slot together with the 0-based area index.
            UISingletone<StageStart>.Instance.StartHellLiftMode(this, 
                                                                m_iAreaIndex,
                                                                bSub,
                                                                bHell);
        }
        else
        {
            UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_ModeMoveFail_NormalClear"]);
        }
    }
    
    //랭킹 버튼 눌렀을때 로직
    void onClickRanking()
    {
        // The popup is shown first and then given the area index, and its item list is reset
        // before the request so it starts empty when new results arrive.
        MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<PopupHellLiftRanking>.Instance);
        // 지역 index 세팅
        UISingletone<PopupHellLiftRanking>.Instance.m_iAreaIndex = m_iAreaIndex;

        //랭킹 출력 - 100개를 요구 - 1 페이지
        UISingletone<PopupHellLiftRanking>.Instance.RankingItemReset();
        // Network calls take the 1-based area number (m_iAreaIndex + 1), here and in the personal
        // sub-rank request below.
        ANetwork.R().SendStart((byte)22, m_iAreaIndex + 1, (int)1, (short)100);

        //내 랭킹 갱신
        ANetwork.R().bHellLiftMyRanking = true;
        ANetwork.R().Send_PACKET_MY_SUB_RANK((short)(m_iAreaIndex + 1));
    }

    //데이터 세팅
    public void Set(int iAreaIndex)
    {
        m_iAreaIndex = iAreaIndex;
        m_kLabel_Title.text = string.Format(StringTable.Instance["UIL_AreaName"], iAreaIndex + 1);
        m_kLabel_Title.color = new Color(1, 1, 1, 1);

        // Best clear seconds come from PlayInformation by 1-based area; a value of 0 or less means
        // never cleared and shows dashes.
        int iClearSec = MonoSingletone<PlayInformation>.Instance.GetHellLiftSecond(iAreaIndex + 1);
        if (iClearSec > 0)
        {
            // Hours, minutes and seconds are each padded to two digits: 3725 seconds gives
            // 01:02:05.
            m_kLabel_MyRankTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                       iClearSec / 3600,
                                       (iClearSec / 60) % 60,
                                       iClearSec % 60);
        }
        else
        {
            m_kLabel_MyRankTime.text = "--:--:--";
        }

        //입장비
        int iDay = PlayerPrefs.GetInt(AObsanorPlatform.R().GetUserID() + "HellLiftFirstPlay_Day" + iAreaIndex, -1);
        // A missing day key reads -1, which never equals a day of month, so the first-play key is
        // cleared in that case as well.
        if ( iDay!= DateTime.Now.Day)//날짜가지나면 플레이 셋팅 지우자
        {
            PlayerPrefs.DeleteKey(AObsanorPlatform.R().GetUserID() + "HellLiftFirstPlay" + iAreaIndex);
        }

        int iPlay = PlayerPrefs.GetInt(AObsanorPlatform.R().GetUserID() + "HellLiftFirstPlay" + iAreaIndex, -1);
        // No first-play key means today's first entry, priced at 3 energy; any stored value
        // switches the slot to the 5 cash price.
        if (iPlay == -1)
        {
            m_kSprite_Energy.gameObject.SetActive(true);
            m_kSprite_Cash.gameObject.SetActive(false);
            m_kLabel_Price.text = "3";//에너지 3 코드
            m_bFirstPlay = true;
        }
        else
        {
            m_kSprite_Energy.gameObject.SetActive(false);
            m_kSprite_Cash.gameObject.SetActive(true);
            m_kLabel_Price.text = "5";//캐쉬 5원 코드
            m_bFirstPlay = false;
        }

        //출격여부 세팅
        int areaGroupIndex;
        areaGroupIndex = MonoSingletone<PlayInformation>.Instance.GetLastOpendMapGroup(1);

        //출격가능지역인지 체크 (풀렸나 안풀렸나)
        if (areaGroupIndex >= m_iAreaIndex + 1)
        {
            m_kSprite_Lock.gameObject.SetActive(false);
        }
        else
        {
            m_kSprite_Lock.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Returns true when energy is insufficient, not when there is enough.
    /// </summary>
    public bool EnergyCheck()
    {
        if (3 > MonoSingletone<PlayInformation>.Instance.ap)
        {
            return true;
        }

        return false;
    }

    public bool CashCheck()
    {
        if (5 > MonoSingletone<PlayInformation>.Instance.cash)
        {
            return true;
        }

        return false;
    }
}
