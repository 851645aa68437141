/*
 * Shows a yes/no confirmation popup whose action depends on a type string passed to
 * EventNoticeSet. On OK, EventMethod runs the action for that type. On NO, CloseMethod runs, and
 * for PartsEquip it still turns on the equip effect. Several OK actions set m_bRewardOK, which
 * blocks new notices until CloseMethod clears it.
 */
using System;
using UnityEngine;

public class PageEventNotice : UISingletone<PageEventNotice>
{
    [SerializeField]
    private UILabel labelDesc;
    [SerializeField]
    private UIButton btnOK;
    [SerializeField]
    private UIButton btnNO;

    /// <summary>
    /// Shop item used by the Energy and Gold actions; kept from an earlier call when EventNoticeSet
    /// is given none.
    /// </summary>
    private ShopItemUi m_kShopItem;
    private string m_szType;

    /// <summary>
    /// While true, EventNoticeSet returns without showing anything.
    /// </summary>
    public bool m_bRewardOK;

    private void Init()
    {
        EventDelegate OKDelegate = new EventDelegate(this, "EventMethod");
        EventDelegate.Add(btnOK.onClick, OKDelegate);
        OKDelegate = new EventDelegate(this, "CloseMethod");
        EventDelegate.Add(btnNO.onClick, OKDelegate);
    }

    public void CloseMethod()
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();

        // Only PartsEquip does something on cancel: the parts popup's equip effect object is
        // turned on.
        switch (m_szType)
        {
            case "SaveFileLoad":
                break;
            case "PartsEquip":
                UISingletone<GunPartsPopup>.Instance.objEquipEffect.SetActive(true);
                break;
        }

        if(m_bRewardOK)
        {
            m_bRewardOK = false;
        }
    }

    public void EventMethod()
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();

        // Matched on the m_szType of the last shown notice; an unknown type only closes the popup.
        switch (m_szType)
        {
            case "Energy":
                m_bRewardOK = true;
                m_kShopItem.BuyItemEvent();
                break;
            case "Gold":
                m_bRewardOK = true;
                m_kShopItem.BuyItemEvent();
                break;
            case "PartsEquip":
                m_bRewardOK = true;
                UISingletone<GunPartsPopup>.Instance.OnEquipEvent();
                break;
            case "PartsReSet":
                m_bRewardOK = true;
                UISingletone<GunPartsPopup>.Instance.OnReSetEvent();
                break;
            case "SkillUpgrade":
                m_bRewardOK = true;
                UISingletone<PageSkill>.Instance.UpgradeMethodEvent();
                break;
            case "SaveFileLoad":
                // Loading a backup forces the tutorial step to 6 before the request is sent.
                if (MonoSingletone<PlayInformation>.Instance.TutorialStep != 6)
                {
                    MonoSingletone<PlayInformation>.Instance.TutorialStep = 6;
                }
                ANetwork.R().RequestBackupData();
                break;
            case "Logout":
                AObsanorPlatform.R().LogOut();
                break;
            case "LoginAuthCheck":
                // LoadLevel(0) reloads the first scene in the build.
                UnityEngine.Application.LoadLevel(0);
                break;

            case "TutorialSkip":
                // Skipping ends the tutorial: step 6 and StageFirstFail 2 are saved, an EventPack4
                // value of 3 becomes 2, the tutorial objects are hidden and
                // TutorialManager.instance is cleared. That instance must still be set when this
                // case runs.
                MonoSingletone<PlayInformation>.Instance.TutorialStep = 6;
                MonoSingletone<PlayInformation>.Instance.Save();


                MonoSingletone<PlayInformation>.Instance.StageFirstFail = 2;
                TutorialGun.instance = null;
                MonoSingletone<PlayInformation>.Instance.Save();

                if(MonoSingletone<PlayInformation>.Instance.EventPack4 == 3)
                {
                    MonoSingletone<PlayInformation>.Instance.EventPack4 = 2;
                }


                //COPY FUNCTION - TurotialSkip
                if (TutorialManager.instance.m_kTuTorial != null)
                    TutorialManager.instance.m_kTuTorial.bDialogActive = false;

                TutorialManager.instance.ObjTutorial.gameObject.SetActive(false);
                if (TutorialManager.instance.m_kTuTorial != null)
                    TutorialManager.instance.m_kTuTorial.m_kClickEffect.SetActive(false);
                TutorialManager.instance = null;


                // In the lobby, sale events and packs are checked again; during play, the map menu
                // is unpaused.
                if (MonoSingletone<LobbyMain>.Instance != null)
                {
                    MonoSingletone<LobbyMain>.Instance.CheckSaleEvent();
                    UISingletone<BarTop>.Instance.CheckEnablePack();
                }
                else if (MonoSingletone<PlayMain>.Instance != null)
                {
                    UISingletone<MapMenu>.Instance.Pause = false;
                }

                break;

            //아머 키
            case "BuyArmorGold":
                int iMin = MonoSingletone<TableIndex>.Instance.Config.MinGoldMaterial;
                int iMax = MonoSingletone<TableIndex>.Instance.Config.MaxGoldMaterial;
                int iArmorKind = 0;
                bool bArmorInc = false;
                // Unity's integer Random.Range excludes the upper bound, so the amount runs from
                // iMin to iMax - 1.
                int iValue = UnityEngine.Random.Range(iMin, iMax);

                for (int iRetry = 0; iRetry < 6; ++iRetry)
                {
                    // Range(0, 59) gives 0 to 58, so dividing by 10 picks armor kind 0 to 5. Up to
                    // six random kinds are tried, and the first one below the armor max level
                    // receives the amount.
                    iArmorKind = UnityEngine.Random.Range(0, 59) / 10;

                    if (MonoSingletone<PlayInformation>.Instance.GetArmorLevel((ArmorKind)iArmorKind) < MonoSingletone<PlayInformation>.Instance.Config.ArmorMaxLevel)
                    {
                        MonoSingletone<PlayInformation>.Instance.IncArmor((ArmorKind)iArmorKind, iValue);
                        bArmorInc = true;
                        break;
                    }
                }

                // If all six tries land on maxed armor, nothing is charged or saved.
                if (!bArmorInc)
                    break;

                // Gold is charged only after an armor has been raised; then the skill page and the
                // result popup are updated.
                MonoSingletone<PlayInformation>.Instance.UsedGold(MonoSingletone<TableIndex>.Instance.Config.MaterialGold);
                MonoSingletone<PlayInformation>.Instance.Save();

                UISingletone<PageSkill>.Instance.BuyArmorReset();

                MonoSingletone<LobbyMain>.Instance.PopupShow(PopupBuyArmor.Instance);
                UISingletone<PopupBuyArmor>.Instance.Set(iArmorKind, iValue);

                break;
            case "BuyArmorCash":
                // The special armor button is disabled before the billing request, and the
                // BuyArmor product callback is registered so the purchase result goes there.
                UISingletone<PageSkill>.Instance.btnBuyArmorSpecial.enabled = false;
                UISingletone<ProductCallBack>.Instance.SetCallBack("BuyArmor", 0, 0, null, 0);
                AObsanorPlatform.R().BillingApply(MonoSingletone<TableIndex>.Instance.Config.MaterialCash.ToString(), "MaterialCash", "-" +
                    MonoSingletone<TableIndex>.Instance.Config.MaterialCash.ToString());
                break;
        }
    }

    public void EventNoticeSet(string szText, string szType, ShopItemUi ShopItem = null)
    {
        // Ignored while a reward action is pending.
        if (m_bRewardOK) return;

        MonoSingletone<LobbyMain>.Instance.PopupShow(PageEventNotice.Instance);
        IsShow = true;

        labelDesc.text = szText;
        // The NO button is shown by default; only LoginAuthCheck hides it, leaving OK as the only
        // choice.
        btnNO.gameObject.SetActive(true);

        if (ShopItem != null)
        {
            m_kShopItem = ShopItem;
        }

        //원 핸들러 스위치
        m_szType = szType;
        switch (m_szType)
        {
            case "LoginAuthCheck":
                btnNO.gameObject.SetActive(false);
                break;
        }
    }
}
