/*
 * Shows the description for one launch-event step and grants that step's reward. EventQuestShow
 * first calls LoginAuthCheck and hides every description. It acts only when the requested index
 * equals PlayInformation's lunchingEvent. In that case it shows the popup and the matching
 * description, applies the case's rewards and passes the next index to EventStepUp.
 */
using UnityEngine;

public class EventQuestPopup : UISingletone<EventQuestPopup>
{
    [SerializeField]
    UIButton    m_kBtnOK;
    [SerializeField]
    GameObject[] m_kQuestDesc;

    void Init()
    {
        EventDelegate tEvent = new EventDelegate(this, "CloseMethod");
        EventDelegate.Add(m_kBtnOK.onClick, tEvent);

        // All descriptions start hidden.
        Reset();
    }

    public void Reset()
    {
        for(int loop = 0;loop < m_kQuestDesc.Length; loop++)
        {
            m_kQuestDesc[loop].SetActive(false);
        }
    }

    public void EventQuestShow(int iEventNum)
    {
        MonoSingletone<PlayInformation>.Instance.LoginAuthCheck();
        Reset();
        // Any other index grants nothing and leaves every description hidden, without changing
        // IsShow.
        if (iEventNum == MonoSingletone<PlayInformation>.Instance.lunchingEvent)
        {
            IsShow = true;
            // m_kQuestDesc needs an entry for every index that can match lunchingEvent, or this
            // indexing throws. Indices above 5 show a description but match no case.
            m_kQuestDesc[iEventNum].SetActive(true);

            switch(iEventNum)
            {
                case 0:
                    MonoSingletone<PlayInformation>.Instance.BuyGoldCashCallBack(10000);
                    MonoSingletone<PlayInformation>.Instance.EventStepUp(1);
                break;
                case 1:
                    MonoSingletone<PlayInformation>.Instance.BuyGun(2, false);
                    MonoSingletone<PlayInformation>.Instance.EventStepUp(2);
                break;
                case 2:
                    MonoSingletone<PlayInformation>.Instance.BuyGun(12, false);
                    MonoSingletone<PlayInformation>.Instance.EventStepUp(3);
                break;
                case 3:
                    // Cases 3 to 5 also report a billing bonus of 100, 200 or 300, stamped with
                    // the current local time as a "yyyy-MM-dd HH:mm:ss" string, before the
                    // BuyGoldCashCallBack amount.
                    AObsanorPlatform.R().BillingBonus(100, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "B1", false);
                    MonoSingletone<PlayInformation>.Instance.BuyGoldCashCallBack(20000);
                    MonoSingletone<PlayInformation>.Instance.EventStepUp(4);
                break;
                case 4:
                    AObsanorPlatform.R().BillingBonus(200, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "B1", false);
                    MonoSingletone<PlayInformation>.Instance.BuyGoldCashCallBack(30000);
                    MonoSingletone<PlayInformation>.Instance.EventStepUp(5);
                    break;
                case 5:
                    AObsanorPlatform.R().BillingBonus(300, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "B1", false);
                    MonoSingletone<PlayInformation>.Instance.BuyGoldCashCallBack(50000);
                    MonoSingletone<PlayInformation>.Instance.EventStepUp(6);
                    break;
            }
        }
    }

    public void CloseMethod()
    {
        IsShow = false;
    }
}
