/*
 * Simple message popup. QuestionSet fills the title and description. The OK button, bound by
 * method name in Init, hides the popup and clears the lobby's current popup.
 */
using UnityEngine;

public class PopupQuestion : UISingletone<PopupQuestion>
{
    [SerializeField]
    private UILabel labelTitle;
    [SerializeField]
    private UILabel labelDesc;
    [SerializeField]
    private UIButton btnOK;

    private void Init()
    {
        EventDelegate kClose = new EventDelegate(this, "CloseMethod");
        EventDelegate.Add(btnOK.onClick, kClose);
    }
    
    public void CloseMethod()
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
    }

    public void QuestionSet(string stTitle, string stDesc)
    {
        labelTitle.text = stTitle;
        labelDesc.text = stDesc;
    }
}
