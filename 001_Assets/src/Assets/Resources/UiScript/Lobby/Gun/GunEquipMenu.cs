/*
 * Shows the player's main and sub weapon in two slots and lets the player pick which slot receives
 * the gun selected on the gun page. OnEnable fills each slot's icon, type icon and color, name and
 * total damage from the weapon table and PlayInformation, and blanks the sub slot when its table
 * entry is null. Each slot button calls PageGun.Equip with its index, closes the popup, clears
 * LobbyMain's current popup and advances a tutorial when it sits at a matching step.
 */
using UnityEngine;

public class GunEquipMenu : UISingletone<GunEquipMenu>
{
    [SerializeField]
    UIButton btnClose;

    [SerializeField]
    public UIButton[] btnSlot;

    [SerializeField]
    UISprite[] spriteWeapon;

    [SerializeField]
    UILabel[] LabelName;

    [SerializeField]
    UILabel[] LabelDamage;

    [SerializeField]
    UISprite[] spriteType;

    /// <summary>
    /// Indexed by typeWeapon, so type values must stay within 0–6 to fit the seven entries.
    /// </summary>
    Color[] weaponTypeColor = new Color[] { new Color((float)(0xc6 / 255f), 0.0f, 1.0f, 1.0f),
    		new Color((float)(0xff / 255f), 0.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 0.0f, 1.0f),
    		new Color(0.0f, (float)(0xa0 / 255f), 1.0f, 1.0f), new Color(0.0f, 1.0f, 1.0f, 1.0f),
    		new Color(1.0f, (0x78 / 255f), (float)(0x00 / 255f), 1.0f),
    		new Color((float)(0xc0 / 255f), (float)(0xa1 / 255f), 1.0f, 1.0f)};

    void Init()
    {
        // Handlers are bound by method name, so renaming CloseMethod or the SelectSlot methods
        // breaks these buttons without any compile error.
        EventDelegate EventCloseClick = new EventDelegate(this, "CloseMethod");
        EventDelegate.Add(btnClose.onClick, EventCloseClick);
        EventDelegate EventSlot0 = new EventDelegate(this, "SelectSlot0");
        EventDelegate.Add(btnSlot[0].onClick, EventSlot0);
        EventDelegate EventSlot1 = new EventDelegate(this, "SelectSlot1");
        EventDelegate.Add(btnSlot[1].onClick, EventSlot1);
    }
    public void OnEnable()
    {
        WeaponTable.WeaponInfo tableElement = MonoSingletone<TableIndex>.Instance.tableWeapon[MonoSingletone<PlayInformation>.Instance.mainWeapon];

        
        spriteWeapon[0].spriteName = tableElement.nameIcon;

        spriteType[0].spriteName = "icon_weapon" + tableElement.typeWeapon;
        spriteType[0].color = weaponTypeColor[tableElement.typeWeapon];
        LabelName[0].text = tableElement.nameId.Convert();

        var iIdLife = tableElement.indexId;
        // Damage is the table damage at the gun's current Damage level plus the socket bonus from
        // GetSocketDamage; a base of 40 with a bonus of 6 shows 46.
        int iLifeLevel = MonoSingletone<PlayInformation>.Instance.GetGunLevel(iIdLife, GunAbilityKind.Damage);
        var iLifeDamage = tableElement.abilitys[iLifeLevel].damage;
        float Parts = MonoSingletone<PlayInformation>.Instance.GetSocketDamage(iLifeDamage, iIdLife);
        float TotalDamage = iLifeDamage + Parts;

        LabelDamage[0].text = TotalDamage.ToString();

        WeaponTable.WeaponInfo tableElement2 = MonoSingletone<TableIndex>.Instance.tableWeapon[MonoSingletone<PlayInformation>.Instance.subWeapon];

        // With no sub weapon entry, the second slot's sprites and labels are cleared so nothing
        // from a previous opening stays visible.
        if( tableElement2 != null )
        {
            spriteWeapon[1].spriteName = tableElement2.nameIcon;
            
            spriteType[1].spriteName = "icon_weapon" + tableElement2.typeWeapon;
            spriteType[1].color = weaponTypeColor[tableElement2.typeWeapon];

            LabelName[1].text = tableElement2.nameId.Convert();

            iIdLife = tableElement2.indexId;
            iLifeLevel = MonoSingletone<PlayInformation>.Instance.GetGunLevel(iIdLife, GunAbilityKind.Damage);
            iLifeDamage = tableElement2.abilitys[iLifeLevel].damage;
            Parts = MonoSingletone<PlayInformation>.Instance.GetSocketDamage(iLifeDamage, iIdLife);
            TotalDamage = iLifeDamage + Parts;

            LabelDamage[1].text = TotalDamage.ToString();
        }
        else
        {
            spriteWeapon[1].spriteName = string.Empty;

            spriteType[1].spriteName = string.Empty;
            LabelName[1].text = string.Empty;
            LabelDamage[1].text = string.Empty;

        }
    }
    /// <summary>
    /// Executed when the user clicks the close button.
    /// </summary>
    public void CloseMethod(UiEvent uievent)
    {
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
    }

    /// <summary>
    /// Executed when the user clicks the 1st slot button
    /// </summary>
    void SelectSlot0(UiEvent uievent)
    {
        UISingletone<PageGun>.Instance.Equip(0);
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();

        if (TutorialGun.instance != null)
        {
            int iStep = TutorialGun.instance.m_iStep;

            // The tutorial only advances at step 105, and only after the equip and close have
            // already run.
            if (iStep == 105)
            {
                TutorialGun.instance.Step_1_6();
            }
        }
    }

    /// <summary>
    /// Executed when the user clicks the 2nd slot button
    /// </summary>
    void SelectSlot1(UiEvent uievent)
    {
        // Unlike slot 0, the tutorial is advanced here before equipping, and only at step 410.
        if (TutorialManager.instance != null)
        {
            int iStep = TutorialManager.instance.m_iStep;

            if (iStep == 410)
            {
                TutorialManager.instance.Step_4_11();
            }
        }

        UISingletone<PageGun>.Instance.Equip(1);
        IsShow = false;
        MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
    }

        
    /// <summary>
    /// Turns the close button and the slot button at index on or off together; index must be a
    /// valid btnSlot position.
    /// </summary>
    public void TutorialBtnEnable(bool bStart, int index)
    {
        if (!bStart)
        {
            btnClose.enabled = false;
            btnSlot[index].enabled = false;
        }
        else
        {
            btnClose.enabled = true;
            btnSlot[index].enabled = true;
        }
    }
}
