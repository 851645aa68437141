/*
 * Popup for one socket slot on the gun selected in PageGun. SetData stores the gun id, slot and
 * ability kind, and Refresh then shows either an equip offer for an empty slot or the current
 * ability with a reset offer, each priced in cash from the gun's prices. A click checks the price
 * and opens a confirmation notice. The Event methods bill through the platform and register a
 * product callback, and the CallBack methods roll an ability, store it in PlayInformation, save
 * and refresh. SetData must run before any button is used, since every step reads its fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GunPartsPopup : UISingletone<GunPartsPopup>
{
    [SerializeField]
    UISprite icon;

    [SerializeField]
    UILabel labelValue;

    [SerializeField]
    UILabel labelDesc;

    [SerializeField]
    UILabel labelEquipDesc;

    [SerializeField]
    UILabel labelEquipName;

    [SerializeField]
    UILabel labelPrice;

    int m_iResetPrice;

    [SerializeField]
    UILabel labelEquipPrice;

    int m_iEquipPrice;

    [SerializeField]
    UILabel labeltype;

    [SerializeField]
    UIButton btnEquip;

    [SerializeField]
    UIButton btnReSet;

    [SerializeField]
    UIButton btnCancel;

    [SerializeField]
    UILabel labelPartsTitle;

    [SerializeField]
    UILabel labelPartsDesc;

    [SerializeField]
    public GameObject objEquipEffect;

    /// <summary>
    /// Weapon information.
    /// </summary>
    WeaponTable.WeaponInfo weaponInfo;
    int m_ID;
    GunAbilityElement.GunAbilitySkill m_Info;
    int m_Slot;
    Ability.Kind m_Kind;

    public int cashValue = 15;
    
	/// <summary>
	/// Pool that a RandomSlot kind draws from; Random.Range with int bounds excludes the upper
	/// bound, so each of the six kinds has an equal chance.
	/// </summary>
	List<Ability.Kind> randomKinds = new List<Ability.Kind> {
		Ability.Kind.FixDamage,
		Ability.Kind.Critical,
		Ability.Kind.Damage,
		Ability.Kind.HeadshotDamage,
		Ability.Kind.FixClip,
		Ability.Kind.Reload,
	};

    /// <summary>
    /// Set while a reset bill is pending and cleared in ReSetCallBack, so a second reset cannot be
    /// billed before the first completes.
    /// </summary>
    bool m_isReSetCallback;

    void Init()
    {
        EventDelegate EventEquip = new EventDelegate(this, "OnEquip");
        EventDelegate.Add(btnEquip.onClick, EventEquip);
        EventDelegate EventReSet = new EventDelegate(this, "OnReSet");
        EventDelegate.Add(btnReSet.onClick, EventReSet);
        EventDelegate EventCancel = new EventDelegate(this, "CloseMethod");
        EventDelegate.Add(btnCancel.onClick, EventCancel);

        // Both labels are optional; the slot title and description are only filled when both are
        // assigned.
        if( labelPartsTitle != null && labelPartsDesc != null )
        {
            labelPartsTitle.text    = StringTable.Instance[ "UIL_Parts_Slot_Title" ].Convert();
            labelPartsDesc.text     = StringTable.Instance[ "UIL_Parts_Slot_Desc" ].Convert(); 
        }

    }

    /// <summary>
    /// Executed when the user clicks the equip button.
    /// </summary>
    void OnEquip()
    {
        // Returns quietly when cash is short; Refresh also disables the button in that case.
        if (MonoSingletone<PlayInformation>.Instance.cash < m_iEquipPrice)
            return;
        objEquipEffect.SetActive(false);
        UISingletone<PageEventNotice>.Instance.EventNoticeSet(StringTable.Instance["UIL_BuyCheck_PartsEquip"], "PartsEquip");
    }
    public void OnEquipEvent()
    {
        // The charge is sent as a negative amount string, so a price of 40 is sent as "-40".
        string strBillValue = "-" + m_iEquipPrice;
        // Packs slot and gun id into one code: slot 2 on gun 37 gives 20037, which keeps them
        // apart while ids stay below 10000.
        int socketType = m_Slot * 10000 + weaponInfo.indexId;
        AObsanorPlatform.R().BillingApply(socketType.ToString(), MonoSingletone<TableIndex>.Instance.tableWeapon[weaponInfo.indexId].nameId, strBillValue, false);
        // Argument 0 marks an equip purchase; the reset path registers 1 under the same product
        // name.
        UISingletone<ProductCallBack>.Instance.SetCallBack("BuyWeaponParts", 0);
    }

    public void EquipCallBack()
    {
        Ability.Kind resultKind = m_Kind;
        // A RandomSlot part gets a kind drawn from randomKinds, and any other kind is kept; the
        // value is then drawn from that kind's random ability group.
        if (m_Kind == Ability.Kind.RandomSlot)
        {
            resultKind = randomKinds[Random.Range(0, randomKinds.Count)];
        }
        RandomAbilityTable tableElement = MonoSingletone<TableIndex>.Instance.tableRandomAbility;
        RandomAbilityTable.RandomAbilityElement refRandomAbility = tableElement.GetRandomGroupOne(resultKind);

        MonoSingletone<PlayInformation>.Instance[m_ID].m_kSocketSlot[m_Slot].abilityKind = resultKind;
        MonoSingletone<PlayInformation>.Instance[m_ID].m_kSocketSlot[m_Slot].abilityValue = refRandomAbility.BuffValue;
        MonoSingletone<PlayInformation>.Instance.Save(true);
        // CashRefresh holds the cash after the purchase so that BtnRefresh can redraw the prices
        // against it.
        CashRefresh = MonoSingletone<PlayInformation>.Instance.cash;
        StartCoroutine(BtnRefresh());


        UISingletone<PageGun>.Instance.GunRefresh(0);

        UISingletone< PageEffect >.Instance.WeaponEquipEffect(UISingletone<PageEffect>.Instance.SlotUpgradePoint);
		
    }

    /// <summary>
    /// Executed when the user clicks the ReSet button.
    /// </summary>
    void OnReSet()
    {
        if (MonoSingletone<PlayInformation>.Instance.cash < m_iResetPrice)
            return;
        if (m_isReSetCallback)
            return;
        UISingletone<PageEventNotice>.Instance.EventNoticeSet(StringTable.Instance["UIL_BuyCheck_PartsReset"], "PartsReSet");


    }
    public void OnReSetEvent()
    {
        if (m_isReSetCallback)
            return;
        m_isReSetCallback = true;
        string strBillValue = "-" + m_iResetPrice;
        int socketType = m_Slot * 10000 + weaponInfo.indexId;
        AObsanorPlatform.R().BillingApply(socketType.ToString(), MonoSingletone<TableIndex>.Instance.tableWeapon[weaponInfo.indexId].nameId, strBillValue, false);
        UISingletone<ProductCallBack>.Instance.SetCallBack("BuyWeaponParts", 1);
    }

    public void ReSetCallBack()
    {
        Ability.Kind resultKind = m_Kind;
        if (m_Kind == Ability.Kind.RandomSlot)
        {
            resultKind = randomKinds[Random.Range(0, randomKinds.Count)];
        }
        RandomAbilityTable tableElement = MonoSingletone<TableIndex>.Instance.tableRandomAbility;
        RandomAbilityTable.RandomAbilityElement refRandomAbility = tableElement.GetRandomGroupOne(resultKind);

        MonoSingletone<PlayInformation>.Instance[m_ID].m_kSocketSlot[m_Slot].abilityKind = resultKind;
        MonoSingletone<PlayInformation>.Instance[m_ID].m_kSocketSlot[m_Slot].abilityValue = refRandomAbility.BuffValue;
        m_isReSetCallback = false;

        MonoSingletone<PlayInformation>.Instance.Save(true);
        CashRefresh = MonoSingletone<PlayInformation>.Instance.cash;
        StartCoroutine(BtnRefresh());


        UISingletone<PageGun>.Instance.GunRefresh(0);
        UISingletone<PageEffect>.Instance.WeaponEquipEffect(UISingletone<PageEffect>.Instance.SlotUpgradePoint);
    }

    /// <summary>
    /// Executed when the user clicks the cancel button.
    /// </summary>
    public void CloseMethod()
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
    }

    public void SetDefaultDesc()
    {
        // Default text for the kind passed to SetData; the type and value labels stay empty until
        // Refresh fills them for a filled slot.
        labelDesc.text = MonoSingletone<TableIndex>.Instance.tableRandomAbility.GetDefaultAbilityText(m_Kind);
        labelEquipName.text = MonoSingletone<TableIndex>.Instance.tableRandomAbility.GetDefaultAbilityText(m_Kind);
        labeltype.text = string.Empty;
        labelValue.text = string.Empty;
    }

    public void Refresh()
    {
        icon.gameObject.SetActive(true);
        SetDefaultDesc();
        // A kind of None means the slot is empty and offers equip; any other kind means it holds
        // an ability and offers reset.
        if (m_Info.abilityKind == Ability.Kind.None)
        {
            icon.spriteName = MonoSingletone<TableIndex>.Instance.tableRandomAbility.GetIconAbility(Ability.Kind.RandomSlot);
            objEquipEffect.SetActive(true);
            btnEquip.gameObject.SetActive(true);
            btnReSet.gameObject.SetActive(false);
            // Priced from the gun's gold price and cash price. Price 10000 and cash 100 give
            // (100*16 + 10*500)*0.001 = 6.6, truncated to 6, times 5 plus 10 = 40; a gun with both
            // at 0 costs 10.
            m_iEquipPrice = (int)((System.Math.Sqrt((double)(UISingletone<PageGun>.Instance.currentGunInfo.price)) * 16 + System.Math.Sqrt((double)(UISingletone<PageGun>.Instance.currentGunInfo.cash)) * 500) * 0.001f) * 5 + 10;

            // The button state and the red price color follow the same cash comparison.
            btnEquip.isEnabled = MonoSingletone<PlayInformation>.Instance.cash >= m_iEquipPrice;


            labelEquipPrice.text = m_iEquipPrice.ToString();
            if (m_iEquipPrice > MonoSingletone<PlayInformation>.Instance.cash)
            {
                labelEquipPrice.color = Color.red;
            }
            else
            {
                labelEquipPrice.color = Color.white;
            }
        }
        else
        {
            icon.spriteName = MonoSingletone<TableIndex>.Instance.tableRandomAbility.GetIconAbility(m_Info.abilityKind);
            objEquipEffect.SetActive(false);
            btnReSet.gameObject.SetActive(true);
            btnEquip.gameObject.SetActive(false);
            icon.gameObject.SetActive(true);
            float fValue = m_Info.abilityValue;
            int nValue = 0;

            switch (m_Info.abilityKind)
            {
                case Ability.Kind.Damage:
                case Ability.Kind.Critical:
                case Ability.Kind.CriticalDamage:
                case Ability.Kind.HeadshotDamage:
                case Ability.Kind.FixClip:
                case Ability.Kind.Reload:
                    // Ratios are shown as truncated percentages: 0.157 becomes 15.7 and then +15%.
                    float fTemp = fValue * 100.0f;      // 문장에 추가요소가 있는경우('%'등)여기서 처리하자.
                    nValue = (int)(fTemp);              // float to int 
                    labelValue.text = string.Format("+{0}%", nValue);
                    break;

                // Fix Cooltime.
                case Ability.Kind.CoolTime:
                    // Cool time shows one decimal with a seconds suffix, so 2.5 shows 2.5s.
                    labelValue.text = string.Format("{0:f1}s", fValue);
                    break;

                default:
                    // Other kinds show the raw value with a plus sign, for example +3.
                    labelValue.text = "+" + fValue;
                    break;
            }
            
            RandomAbilityTable tableElement = MonoSingletone<TableIndex>.Instance.tableRandomAbility;
            string szTypeText = tableElement.GetAbilityText(m_Info.abilityKind);
            labeltype.text = szTypeText;

            // Uses the equip price formula with 0.0006 in place of 0.001: the example gun gives
            // 6600*0.0006 = 3.96, truncated to 3, so the reset costs 25.
            m_iResetPrice = (int)((System.Math.Sqrt((double)(UISingletone<PageGun>.Instance.currentGunInfo.price)) * 16 + System.Math.Sqrt((double)(UISingletone<PageGun>.Instance.currentGunInfo.cash)) * 500) * 0.0006f) * 5 + 10;

            labelPrice.text = m_iResetPrice.ToString();

            btnReSet.isEnabled = MonoSingletone<PlayInformation>.Instance.cash >= m_iResetPrice;

            if (m_iResetPrice > MonoSingletone<PlayInformation>.Instance.cash)
            {
                labelPrice.color = Color.red;
            }
            else
            {
                labelPrice.color = Color.white;
            }
        }
    }

    public void SetData(int slot, Ability.Kind kind)
    {
        icon.spriteName = MonoSingletone<TableIndex>.Instance.tableRandomAbility.GetIconAbility(m_Kind);
        icon.gameObject.SetActive(true);
        // m_ID must be set first, since the slot info and the weapon table entry below are looked
        // up by it.
        m_ID = UISingletone<PageGun>.Instance.currentGunInfo.indexId;
        m_Slot = slot;
        m_Info = MonoSingletone<PlayInformation>.Instance[m_ID].m_kSocketSlot[m_Slot];
        m_Kind = kind;
        weaponInfo = MonoSingletone<TableIndex>.Instance.tableWeapon[m_ID];
        Refresh();
    }
    int CashRefresh = 0;

    /// <summary>
    /// Waits for CashRefresh to reach zero or below before redrawing. Because CashRefresh is set to
    /// the current cash, the first pass subtracts that same cash and gives 0, so Refresh runs after
    /// one 0.1 s wait, or at once when cash is 0 or less.
    /// </summary>
    IEnumerator BtnRefresh()
    {
        while (CashRefresh > 0)
        {
            CashRefresh = CashRefresh - MonoSingletone<PlayInformation>.Instance.cash;
            yield return new WaitForSeconds(0.1f);
        }
        Refresh();
        CashRefresh = 0;
    }
}
