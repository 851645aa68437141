/*
 * Shows one ability socket of the gun currently open in PageGun. Set looks up the gun's
 * GunAbilityElement in PlayInformation. When there is none, it falls back to the weapon table's
 * ability for that slot. Otherwise it shows either the socket's filled ability or the slot kind
 * with a lock. OnClick opens GunPartsPopup for the stored slot and kind, but only for owned guns
 * and non-None kinds.
 */
using UnityEngine;

[System.Serializable]
public class GunPartUi : MonoBehaviour
{
    [SerializeField]
    public UISprite icon;

    [SerializeField]
    UISprite spriteLock;

    [SerializeField]
    UIButton btnSelect;

    public Ability.Kind Kind { get; private set; }
    int mSlot;
    public void Set(int slot, Ability.Kind eSlotKind)
    {
        int indexId = UISingletone<PageGun>.Instance.currentGunInfo.indexId;
        //인게임과 직접 연결
        GunAbilityElement abilityElement = MonoSingletone<PlayInformation>.Instance[indexId];
        //인게임무기와 점연결되지 안았을때
        if (abilityElement == null)
        {
            // Slots 0 to 2 map to abilityKind1 to abilityKind3, and any other slot maps to
            // abilityKind4; a None ability hides the whole part. This path leaves Kind and mSlot
            // unchanged.
            WeaponTable.WeaponInfo weaponInfo = MonoSingletone<TableIndex>.Instance.tableWeapon[indexId];
            Ability.Kind mainAbility;
            switch (slot) // 슬롯 값에 따라 무기 능력 선택
            {
                case 0:
                    mainAbility = weaponInfo.abilityKind1;
                    break;
                case 1:
                    mainAbility = weaponInfo.abilityKind2;
                    break;
                case 2:
                    mainAbility = weaponInfo.abilityKind3;
                    break;
                default:
                    mainAbility = weaponInfo.abilityKind4;
                    break;
            }
            

            icon.spriteName = MonoSingletone<TableIndex>.Instance.tableRandomAbility.GetIconAbility(mainAbility);
            icon.gameObject.SetActive(true);
            spriteLock.gameObject.SetActive(Ability.Kind.None != mainAbility);
            gameObject.SetActive(Ability.Kind.None != mainAbility);

            return;
        }

        GunAbilityElement.GunAbilitySkill socketSlot = abilityElement.m_kSocketSlot[slot];
        mSlot = slot;
        Kind = eSlotKind;

        // An abilityKind of 0 marks an empty socket. Its icon comes from eSlotKind, and the lock
        // shows unless that kind is None, in which case the part is hidden.
        if ((int)socketSlot.abilityKind == 0)
        {
            icon.spriteName = MonoSingletone<TableIndex>.Instance.tableRandomAbility.GetIconAbility(eSlotKind);
        }
        else
        {
            icon.spriteName = MonoSingletone<TableIndex>.Instance.tableRandomAbility.GetIconAbility(socketSlot.abilityKind);
        }

        icon.gameObject.SetActive(true);
        gameObject.SetActive(true);

        if ((int)socketSlot.abilityKind == 0)
        {
            if (Kind == Ability.Kind.None)
            {
                gameObject.SetActive(false);
                spriteLock.gameObject.SetActive(false);

            }
            else
            {
                spriteLock.gameObject.SetActive(true);
            }
        }
        else
        {
            spriteLock.gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        if (Kind == Ability.Kind.None)
            return;

        int indexId = UISingletone<PageGun>.Instance.currentGunInfo.indexId;

        if (!MonoSingletone<PlayInformation>.Instance.HaveGun(indexId))
            return;

        // The popup is shown before SetData fills it.
        MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<GunPartsPopup>.Instance);
        UISingletone<GunPartsPopup>.Instance.SetData(mSlot, Kind);
    }

}
