/*
 * Main lobby page. Enabling it rebuilds and refreshes the weapon info grid, shows the weapon info,
 * bottom bar and lobby character, and hides the back button. Disabling hides the weapon info and
 * character again, with a null check before each. CloseMethod opens the common popup.
 */
using UnityEngine;

public class PageMain : UISingletone<PageMain> {

	void Init()
	{
	}

	void OnEnable()
	{
		UISingletone<MyWeaponInfo>.Instance.SetGrid();
        UISingletone<MyWeaponInfo>.Instance.Refresh();
		UISingletone<MyWeaponInfo>.Instance.IsShow = true;
        UISingletone<BarTop>.Instance.BackShow(false);
        UISingletone<BarBottom>.Instance.IsShow = true;
        UISingletone<BarBottom>.Instance.Refresh();
        MonoSingletone<UiCharacterObject>.Instance.IsShow = true;
	}

	void OnDisable()
	{
		if(null != UISingletone<MyWeaponInfo>.Instance)
			UISingletone<MyWeaponInfo>.Instance.IsShow = false;

        if (null != MonoSingletone<UiCharacterObject>.Instance)
            MonoSingletone<UiCharacterObject>.Instance.IsShow = false;
	}

    public void CloseMethod()
    {
        MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<CommonPopup>.Instance);
    }
}
