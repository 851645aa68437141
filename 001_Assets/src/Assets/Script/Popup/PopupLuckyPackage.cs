/*
 * Popup offering one discounted diamond package, shop entry 70001. On enable, if the platform
 * reports that entry's item code as a package, it fills the diamond, bonus, discount and price
 * labels. It also caches the platform's cash item list and index. Buy purchases that cached item,
 * and both buy and close hide the popup and clear the lobby's current popup.
 */
using System.Collections.Generic;
using GardeVio;
using UnityEngine;

public class PopupLuckyPackage : UISingletone<PopupLuckyPackage>
{
    [SerializeField]
    private UILabel m_lebelBaseCash;
    [SerializeField]
    private UILabel m_lebelBonusCash;
    [SerializeField]
    private UILabel m_lebelOFF;
    [SerializeField]
    private UILabel m_labelPrice;
    [SerializeField]
    private UIButton m_btnBuy;
    [SerializeField]
    private UIButton m_btnClosed;

    private List<CashItem> m_kCashList;
    /// <summary>
    /// Position of the package in m_kCashList, taken from the platform at enable time.
    /// </summary>
    private int m_iCashItemIndex;

    private void Init()
    {
        // Handlers are bound by method name strings, so renaming onClickBuy or CloseMethod breaks
        // the buttons.
        EventDelegate kBuyItem = new EventDelegate(this, "onClickBuy");
        EventDelegate.Add(m_btnBuy.onClick, kBuyItem);

        EventDelegate kClose = new EventDelegate(this, "CloseMethod");
        EventDelegate.Add(m_btnClosed.onClick, kClose);
    }

    private void OnEnable()
    {
        ShopTable.ShopElement element = MonoSingletone<TableIndex>.Instance.tableShop[70001];
        // If the item is not a package, the labels and cached list keep their earlier values.
        if (AObsanorPlatform.R().IsPackage(element.ItemCode.ToString()))
        {
            m_iCashItemIndex = AObsanorPlatform.R().m_iCashItemIndex;
            m_lebelBaseCash.text = element.RewardDiamond.ToString();
            m_lebelBonusCash.text = element.RewardBonusDiamond.ToString();
            m_lebelOFF.text = element.DiscountRate.ToString() + "%";
            m_kCashList = AObsanorPlatform.R().GetCashItemList();

            // The currency symbol is placed directly before the price string, with no space.
            m_labelPrice.text = string.Format("{0}{1}",m_kCashList[m_iCashItemIndex].m_stCurrencySymbol, m_kCashList[m_iCashItemIndex].m_stPrice);
        }
    }

    private void onClickBuy()
    {
        MonoSingletone<PlayInformation>.Instance.LoginAuthCheck();
        // When offline, a network-error notice is shown and the popup stays open.
        if (AJavaPlugin.R().IsOnline())
        {
            // The popup is hidden and the lobby popup reset before the purchase starts, and the
            // cash notice is called right after.
            IsShow = false;
            MonoSingletone<LobbyMain>.Instance.ResetCurPopup();

            AObsanorPlatform.R().Purchase(m_kCashList[m_iCashItemIndex].m_stItemCode, m_kCashList[m_iCashItemIndex].m_stPrice);
            PageCashNotice.Instance.CallBack(true, string.Empty);
        }
        else
        {
            PageNotice.Instance.NoticeSet(StringTable.Instance["UIL_Network_Error"]);
        }
    }

    private void CloseMethod()
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
    }
}
