/*
 * Popup with an Add button and a Cancel button. Add shows a Unity rewarded ad only when one is
 * ready, after storing a reward-type string on the shared ad object. Both paths hide the popup and
 * reset LobbyMain's current popup.
 */
using UnityEngine;

public class AddPlusCashPopup : UISingletone<AddPlusCashPopup>
{
    [SerializeField]
    private UIButton m_kBtnAdd;
    [SerializeField]
    private UIButton m_kBtnCancle;

    private void Init()
    {
        // EventDelegate binds by method name, so renaming onClickGoogleAdd or onClickCancle breaks
        // these bindings.
        var addEvent = new EventDelegate(this, "onClickGoogleAdd");
        var cancleEvent = new EventDelegate(this, "onClickCancle");

        EventDelegate.Add(m_kBtnAdd.onClick, addEvent);
        EventDelegate.Add(m_kBtnCancle.onClick, cancleEvent);
    }

    //광고 재생후 골드 보상
    void onClickGoogleAdd()
    {
        // When no ad is ready, the click does nothing and the popup stays open.
        if(AAdvertise.instance.IsReadyUnityAD())
        {
            AAdvertise.instance.m_stRewardType = "AddPlusCashPopup_onClickGoogleAdd";
            AAdvertise.instance.ShowUnityAD();
            IsShow = false;
            MonoSingletone<LobbyMain>.Instance.ResetCurPopup();     // 화면 ResetCurPopup 클릭
        }
    }

    //닫기
    void onClickCancle()
    {
        IsShow = false;
		MonoSingletone<LobbyMain>.Instance.ResetCurPopup();         // 화면 ResetCurPopup 클릭
    }

}
