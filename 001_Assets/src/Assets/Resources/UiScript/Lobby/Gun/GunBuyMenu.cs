using UnityEngine;

/// <summary>
/// Gun buy pop up.
/// </summary>
public class GunBuyMenu : UISingletone<GunBuyMenu>
{
    [SerializeField]
    UISprite spriteGunIcon;

    [SerializeField]
    UISprite[] spritePrice;

    [SerializeField]
    UILabel labelGold;

    [SerializeField]
    UIButton btnBuy;

    [SerializeField]
    UIButton btnCancel;

    /// <summary>
    /// Weapon table element.
    /// </summary>
    WeaponTable.WeaponInfo weaponInfo;
    /// <summary>
    /// The delegate buy.
    /// </summary>
    System.Action<GunSlotUi> DelegateBuy;
    /// <summary>
    /// The delegate cancel.
    /// </summary>
    System.Action DelegateCancel;
    /// <summary>
    /// The type of the current buy. 0:gold 1:cash
    /// </summary>
    int currentBuyType;


    void Init()
    {
        UiEvent.Attach<UIButton>(btnBuy, BuyClick);
        UiEvent.Attach<UIButton>(btnCancel, CloseMethod);
    }

    /// <summary>
    /// Executed when the user clicks the purchase button.
    /// </summary>
    private void BuyClick(UiEvent uievent)
    {
        // A buy type of 0 passes false and any other value passes true, matching the gold and cash
        // choice kept in currentBuyType.
        UISingletone<PageGun>.Instance.BuyGunComplete(currentBuyType == 0 ? false : true);
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
    }

    /// <summary>
    /// Executed when the user clicks the cancel button.
    /// </summary>
    public void CloseMethod(UiEvent uievent)
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
    }

    /// <summary>
    /// Sets the data.
    /// </summary>
    public void Set(int buytype)
    {
        // PageGun.currentGunInfo must already hold the gun being bought before Set is called.
        weaponInfo = UISingletone<PageGun>.Instance.currentGunInfo;
        currentBuyType = buytype;
        foreach (UISprite a in spritePrice)
            a.gameObject.SetActive(false);
        // buytype indexes spritePrice directly, so it must be within that array. Only that one
        // price sprite stays visible.
        spritePrice[buytype].gameObject.SetActive(true);
        if (currentBuyType == 0)
        {
            // N0 adds group separators and drops decimals, for example 12500 becomes "12,500"
            // under a culture that uses commas.
            labelGold.text = string.Format("{0:N0}", weaponInfo.price);
        }
        else
        {
            labelGold.text = string.Format("{0:N0}", weaponInfo.cash);
        }
        spriteGunIcon.spriteName = weaponInfo.nameIcon;
    }
}
