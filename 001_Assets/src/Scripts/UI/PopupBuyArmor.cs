/*
 * Shows the armor icon and count received and closes on its button, resetting LobbyMain's current
 * popup. Set builds the sprite name as "Icon_I" plus the armor number (3 gives Icon_I3) and the
 * label as "x" plus the count.
 */
using UnityEngine;

public class PopupBuyArmor : UISingletone<PopupBuyArmor>
{
    [SerializeField] private UISprite m_spriteArmorIcon;//방어구아이콘
    [SerializeField] private UILabel m_labelArmorCount;//방어구갯
    [SerializeField] private UIButton m_btnClosed;//닫기

    private void Init()
    { 
        var closeEvent = new EventDelegate(this, "CloseMethod");
        EventDelegate.Add(m_btnClosed.onClick, closeEvent);
    }

    //Set
    public void Set(int iArmorNum, int iArmorCount)
    {
        m_spriteArmorIcon.spriteName = "Icon_I" + iArmorNum;
        m_labelArmorCount.text = "x" + iArmorCount;
    }

    private void CloseMethod()
    {
        IsShow = false;
		MonoSingletone<LobbyMain>.Instance.ResetCurPopup();     // 화면 ResetCurPopup 클릭
    }
}
