/*
 * Shared notice popup with three layouts chosen by NoticeSet: a plain message with an OK button, a
 * review request with three buttons, or a reward count shown in place of the message. Every button
 * hides the popup and clears the lobby's current popup. The review buttons also decide whether
 * AppraiseValue is reset.
 */
using UnityEngine;

public class PageNotice : UISingletone<PageNotice> {

    [SerializeField]    private UILabel         labelDesc;
    [SerializeField]    private UIButton        btnOK;

    [SerializeField]    private GameObject      AppraiseBtns;
    [SerializeField]    private UIButton        btnAppraiseOK;
    [SerializeField]    private UIButton        btnAppraiseNO;
    [SerializeField]    private UIButton        btnAppraiseLater;

    [SerializeField]    private GameObject      m_objReward;
    [SerializeField]    private UILabel         m_labelReward;
	

	/// <summary>
	/// Handlers are bound by method name, so these strings must match the method names.
	/// </summary>
	void Init()
	{
        EventDelegate evtCloseMethod = new EventDelegate(this, "CloseMethod");
        EventDelegate.Add(btnOK.onClick, evtCloseMethod);

        EventDelegate evtOpenMarket = new EventDelegate(this, "OpenMarket");
        EventDelegate.Add(btnAppraiseOK.onClick, evtOpenMarket);

        EventDelegate evtAppraiseNo = new EventDelegate(this, "AppraiseNo");
        EventDelegate.Add(btnAppraiseNO.onClick, evtAppraiseNo);

        EventDelegate evtAppriaseLater = new EventDelegate(this, "AppraiseLater");
        EventDelegate.Add(btnAppraiseLater.onClick, evtAppriaseLater);
	}

    public void CloseMethod()
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
    }

    /// <summary>
    /// Opening the market and declining both set AppraiseValue to 0 and save it. AppraiseLater
    /// leaves it unchanged.
    /// </summary>
    public void OpenMarket()
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
        MonoSingletone<PlayInformation>.Instance.AppraiseValue = 0;
        MonoSingletone<PlayInformation>.Instance.Save(false);
        AObsanorPlatform.R().OpenMarket();
    }

    public void AppraiseNo()
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
        MonoSingletone<PlayInformation>.Instance.AppraiseValue = 0;
        MonoSingletone<PlayInformation>.Instance.Save(false);
    }

    public void AppraiseLater()
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
    }

    /// <summary>
    /// Registers this popup with the lobby as the current popup and shows it at once. bReview swaps
    /// the OK button for the review buttons. bInfiniteReward hides the message and shows
    /// iRewardCound instead, so szText is not visible then, which is why PageInfiniteMode passes an
    /// empty string.
    /// </summary>
    public void NoticeSet(string szText, bool bReview = false, bool bInfiniteReward = false, int iRewardCound = 0)
    {
        MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<PageNotice>.Instance);
        IsShow = true;

        labelDesc.text = szText;

        bool btemp = false;
        if (true == bReview)
        {
            btemp = true;
        }
        AppraiseBtns.SetActive(btemp);
        btnOK.gameObject.SetActive(!btemp);

        m_objReward.gameObject.SetActive(bInfiniteReward);
        labelDesc.gameObject.SetActive(!bInfiniteReward);
        if (bInfiniteReward)
        {
            m_labelReward.text = iRewardCound.ToString();
        }
    }
    
}
