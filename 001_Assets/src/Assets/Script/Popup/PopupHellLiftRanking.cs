/*
 * Shows a hell-lift ranking popup for one area using a pool of 100 ranking rows built once in
 * Init. Rows start parked under m_kGrid_ActiveFalse. RankingItemSet fills the row for a given rank
 * and moves it under m_kGrid_ActiveTrue, and RankingItemReset parks every row again. All three
 * setters, including MyRankingSet for the player's own row, ignore data whose sub-type differs
 * from m_iAreaIndex + 1. So that field must match the shown area before results arrive.
 */
using GardeVio;
using System.Collections.Generic;
using UnityEngine;

public class PopupHellLiftRanking : UISingletone<PopupHellLiftRanking>
{
    [SerializeField]
    public UILabel m_kLabel_Title = null;
    [SerializeField]
    public UIGrid m_kGrid_ActiveTrue = null;
    [SerializeField]
    public UIScrollView m_kScroll_ActiveTrue = null;
    [SerializeField]
    private UIGrid m_kGrid_ActiveFalse = null;
    [SerializeField]
    private UIButton m_kBtn_Cancle = null;
    private GameObject m_kPrefabRankingItem = null;
    [SerializeField]
    private RankingSlotUi m_kMyRanking;
    private List<RankingSlotUi> m_kListObject = new List<RankingSlotUi>();
    /// <summary>
    /// With the default of -1, only sub-type 0 passes the area checks.
    /// </summary>
    public int m_iAreaIndex = -1;

    private void Init()
    {
        // Bound by method name, so renaming CloseMethod silently breaks the cancel button.
        EventDelegate kClose = new EventDelegate(this, "CloseMethod");
        EventDelegate.Add(m_kBtn_Cancle.onClick, kClose);

        // The prefab must be loaded before RankingObjCreate, which instantiates it.
        m_kPrefabRankingItem = Resources.Load("Ui/Item/Item_Ranking") as GameObject;
        // RankingItemSet indexes rows by rank - 1, so incoming ranks must stay within 1–100.
        RankingObjCreate(100);
    }

    private void OnEnable()
    {

    }

    private void CloseMethod()
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
    }

    public void MyRankingSet(int iSubType, int iRank)
    {
        if (iSubType != m_iAreaIndex+1)
        {
            return;
        }

        //나의 랭킹 세팅
        if (iRank > 0 && iRank < 4)
        {
            m_kMyRanking.m_kLblRank.gameObject.SetActive(false);
            m_kMyRanking.m_kSptRank.gameObject.SetActive(true);
            m_kMyRanking.m_kSptRank.spriteName = "icon_rank" + (iRank - 1);
        }
        else if (iRank > 0)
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

        // The player's own country and nickname come from the device plugin and platform, not from
        // ranking data.
        int nCounteyCode = AJavaPlugin.R().GetCountryCode();
        m_kMyRanking.m_kSptCountry.spriteName = AJavaPlugin.R().GetCountrycode(nCounteyCode).ToLower();
        m_kMyRanking.m_kLblCountry.text = AJavaPlugin.R().GetCountryName(nCounteyCode);

        m_kMyRanking.m_kLblNicName.text = AObsanorPlatform.R().GetNickName();

        int iSecond = MonoSingletone<PlayInformation>.Instance.GetHellLiftSecond(m_iAreaIndex + 1);
        if (iSecond > 0)
        {
            // Seconds become hours : minutes : seconds: 3725 gives 01 : 02 : 05. Hours are not
            // wrapped, so 100 or more print three digits.
            m_kMyRanking.m_kLblScore.text = string.Format("{0:D2} : {1:D2} : {2:D2}", iSecond / 3600, (iSecond / 60) % 60, iSecond % 60);
        }
        else
        {
            m_kMyRanking.m_kLblScore.text = "--:--:--";
        }

        m_kMyRanking.m_kLblPerson.gameObject.SetActive(false);
    }

    public void RankingItemSet(int iSubType, int iRank, short nNationCode, string stNickName, int iSecond)
    {
        if (iSubType != m_iAreaIndex + 1)
        {
            return;
        }

        //랭킹은 숫자 1부터 들어옵니다.
        if (iRank < 1) { return; }

        m_kListObject[iRank - 1].gameObject.SetActive(true);

        //1~3위는 스프라이트, 나머지는 숫자로 표시
        if (iRank < 4)
        {
            m_kListObject[iRank - 1].m_kLblRank.gameObject.SetActive(false);
            m_kListObject[iRank - 1].m_kSptRank.gameObject.SetActive(true);
            m_kListObject[iRank - 1].m_kSptRank.spriteName = "icon_rank" + (iRank - 1);
        }
        else
        {
            m_kListObject[iRank - 1].m_kLblRank.gameObject.SetActive(true);
            m_kListObject[iRank - 1].m_kSptRank.gameObject.SetActive(false);

            m_kListObject[iRank - 1].m_kLblRank.text = iRank.ToString();
        }

        m_kListObject[iRank - 1].m_kSptCountry.spriteName = AJavaPlugin.R().GetCountrycode(nNationCode).ToLower();
        m_kListObject[iRank - 1].m_kLblCountry.text = AJavaPlugin.R().GetCountryName(nNationCode);

        m_kListObject[iRank - 1].m_kLblScore.text = string.Format("{0:D2} : {1:D2} : {2:D2}", iSecond / 3600, (iSecond / 60) % 60, iSecond % 60);
        m_kListObject[iRank - 1].m_kLblNicName.text = stNickName;
        m_kListObject[iRank - 1].m_kLblNicName.gameObject.SetActive(true);
        m_kListObject[iRank - 1].m_kLblPerson.gameObject.SetActive(false);

        // Moving the row under the visible grid is what puts it in the shown list.
        // RankingItemReset reverses this.
        m_kListObject[iRank - 1].transform.parent = m_kGrid_ActiveTrue.transform;
    }

    public void RankingItemReset()
    {
        for (int i = 0; i < m_kListObject.Count; i++)
        {
            // Rows are only reparented, not deactivated or cleared, so old text stays until
            // RankingItemSet overwrites it.
            m_kListObject[i].transform.parent = m_kGrid_ActiveFalse.transform;
        }
    }

    private void RankingObjCreate(int iSlotCount)
    {
        for (int i = 0; i < iSlotCount; i++)
        {
            GameObject kGameObject = Instantiate(m_kPrefabRankingItem) as GameObject;
            kGameObject.transform.parent = m_kGrid_ActiveFalse.transform;

            // Reparenting keeps world scale, so local scale is reset to keep rows at unit size
            // under the grid.
            kGameObject.transform.localScale = Vector3.one;
            kGameObject.name = "Item_Ranking" + i;

            RankingSlotUi kScript = kGameObject.GetComponent<RankingSlotUi>();
            // Instances without a RankingSlotUi stay in the scene but are kept out of the list.
            if (null != kScript)
            {
                m_kListObject.Add(kScript);
            }
        }
    }
}
