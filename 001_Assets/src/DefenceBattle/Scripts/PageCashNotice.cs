/*
 * Shows a purchase notice popup. CallBack opens it either as a waiting screen with a loading
 * object and no OK button, or with a given message and an OK button. CloseMethod hides it and
 * clears the lobby's current popup.
 */
using UnityEngine;

public class PageCashNotice : UISingletone<PageCashNotice>
{
    [SerializeField]
    private UILabel labelDesc;
    [SerializeField]
    private UIButton btnOK;

    [SerializeField]
    private GameObject objLoading;

    private void Init()
    {
        EventDelegate _OKDelegate = new EventDelegate(this, "CloseMethod");
        EventDelegate.Add(btnOK.onClick, _OKDelegate);
    }

    public void CloseMethod()
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
    }

    public void CallBack(bool bIng, string szText = "")
    {
        MonoSingletone<LobbyMain>.Instance.PopupShow(PageCashNotice.Instance);
        IsShow = true;

        if (bIng)
        {
            labelDesc.text = StringTable.Instance["UIL_BuyCallBack"];
        }
        else
        {
            labelDesc.text = szText;
        }

        // The OK button and loading object are shown exclusively, so a waiting notice can't be
        // dismissed from this popup.
        btnOK.gameObject.SetActive(!bIng);
        objLoading.SetActive(bIng);
    }
}
