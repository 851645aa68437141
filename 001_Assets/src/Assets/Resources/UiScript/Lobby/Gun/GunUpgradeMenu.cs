/*
 * Confirmation popup for upgrading the gun selected in PageGun. SetData shows the gun's icon and
 * the gold cost from PageGun.Upgradegold. The upgrade button applies the upgrade, charges the
 * gold, refreshes the gun page and plays an effect.
 */
using UnityEngine;

/// <summary>
/// Gun upgrade pop up.
/// </summary>
public class GunUpgradeMenu : UISingletone<GunUpgradeMenu>
{
    [SerializeField]
    UILabel labelGold;
    [SerializeField]
    UIButton btnUpgrade;
    [SerializeField]
    UIButton btnCancel;

    [SerializeField]
    UISprite spriteGunIcon;

    void Init()
    {
        UiEvent.Attach<UIButton>(btnUpgrade, UpgradeClick);
        UiEvent.Attach<UIButton>(btnCancel, CloseMethod);
    }

    /// <summary>
    /// Sets the data.
    /// </summary>
    public void SetData()
    {
        spriteGunIcon.spriteName = UISingletone<PageGun>.Instance.currentGunInfo.nameIcon;
        labelGold.text = string.Format("{0}", UISingletone<PageGun>.Instance.Upgradegold);
    }

    /// <summary>
    /// Executed when the user clicks the upgrade button.
    /// </summary>
    void UpgradeClick(UiEvent uievent)
    {
        int iIndex = UISingletone<PageGun>.Instance.currentGunInfo.indexId;

        bool bUpgradeSuccess = false;
        // Tries all eight GunAbilityKind values, 0 to 7, in one click; gold is charged once if any
        // of them succeeded and not at all if none did.
        for(int i = 0 ; i < 8 ; i++)
        {
            bUpgradeSuccess |= MonoSingletone<PlayInformation>.Instance.GunAbilityInc(iIndex, (GunAbilityKind)i);
        }

        if( bUpgradeSuccess )
        {
            MonoSingletone<PlayInformation>.Instance.UsedGold( UISingletone<PageGun>.Instance.Upgradegold );
            MonoSingletone<PlayInformation>.Instance.Save(false);
        }

        // The gun page is refreshed and the popup closed even when nothing was upgraded.
        UISingletone<PageGun>.Instance.SelectGunRefresh();
        IsShow = false;

        UISingletone<PageEffect>.Instance.WeaponUpgradeEffect(UISingletone<PageEffect>.Instance.WeaponUpgradePoint);
    }

    /// <summary>
    /// Executed when the user clicks the cancel button.
    /// </summary>
    public void CloseMethod(UiEvent uievent)
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
    }
}
