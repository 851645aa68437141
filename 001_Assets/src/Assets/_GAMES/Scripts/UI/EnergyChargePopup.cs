/*
 * Popup offering three ways out: move to the shop's energy section, watch a Unity ad, or cancel.
 * Each choice closes the popup and clears the lobby's current popup.
 */
using UnityEngine;

public class EnergyChargePopup : UISingletone<EnergyChargePopup>
{
    [SerializeField]
    UIButton m_kBtnShopMove;
    [SerializeField]
    UIButton m_kBtnAdd;
    [SerializeField]
    UIButton m_kBtnCancle;

    void Init()
    {
        // Handlers are bound by method name string, so renaming a handler must be matched here.
        EventDelegate tEvent = new EventDelegate(this, "onClickMoveShop");
        EventDelegate.Add(m_kBtnShopMove.onClick, tEvent);
        tEvent = new EventDelegate(this, "onClickGoogleAdd");
        EventDelegate.Add(m_kBtnAdd.onClick, tEvent);
        tEvent = new EventDelegate(this, "CloseMethod");
        EventDelegate.Add(m_kBtnCancle.onClick, tEvent);
    }

    void onClickMoveShop()
    {
        //MoveShopPage
        MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageShop>.Instance);
        UISingletone<PageShop>.Instance.Show("Energy");
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();

    }
    void onClickGoogleAdd()
    {
        // The ad is shown only when ready, with m_stRewardType set first to tag this popup's
        // request. The popup closes either way.
        if (AAdvertise.instance.IsReadyUnityAD())
        {
            AAdvertise.instance.m_stRewardType = "EnergyChargePopup_onClickGoogleAdd";
            AAdvertise.instance.ShowUnityAD();
        }
        IsShow = false;

        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
    }

    void CloseMethod()
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
    }

}
