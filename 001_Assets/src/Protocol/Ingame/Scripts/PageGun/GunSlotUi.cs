/*
 * One weapon entry in the gun list page. Set stores the WeaponInfo and fills in the icon, name,
 * damage, type icon and color, the main or sub weapon label and the new-weapon marker. The
 * property setters and DamageRefresh let the page change lock, selection, visibility and damage
 * text without calling Set again. OnClickSelect hands this slot to PageGun.GunSelect.
 */
using UnityEngine;

public class GunSlotUi : MonoBehaviour
{
    [SerializeField]
    private UISprite spriteIcon;

    [SerializeField]
    private UISprite spriteLock;

    [SerializeField]
    private UISprite spriteSelect;

    [SerializeField]
    private UILabel spriteState;

    [SerializeField]
    private UILabel labelTitle;

    [SerializeField]
    private UILabel labelDamage;

    [SerializeField]
    private UISprite spriteType;

    [SerializeField]
    private GameObject sprite_New;

    private WeaponTable.WeaponInfo infoWeapon;

    /// <summary>
    /// Indexed by WeaponInfo.typeWeapon in Set, so type values must stay within 0 to 6.
    /// </summary>
    private Color[] weaponTypeColor = new Color[]
            {
                new Color( 198/255.0f, 0/255.0f,     1f ),
                new Color( 1f,       0/255.0f, 1f ),
                new Color( 1f,       1f,       0/255.0f ),
                new Color( 0/255.0f, 160/255.0f, 1f ),
                new Color( 0/255.0f, 1f,       1f ),
                new Color( 1f,       120/255.0f, 0/255.0f ),
                new Color( 192/255.0f, 161/255.0f, 1f )
            };

    /// <summary>
    /// Toggles the lock sprite component itself, not its GameObject.
    /// </summary>
    public bool SetLock
    {
        set
        {
            spriteLock.enabled = value;
        }
    }

    public void SetLockWeapon(bool bValue)
    {
        if (bValue == true)
        {
            // A locked weapon keeps its icon, darkened to 20% grey.
            spriteIcon.color = new Color(0.2f, 0.2f, 0.2f);
        }
        else
        {
            spriteIcon.color = Color.white;
        }
    }

    public void Select(bool bValue)
    {
        if (TutorialManager.instance != null)
        {
            // When the tutorial is at step 406, selecting a slot advances it before the selection
            // marker is shown.
            if (TutorialManager.instance.m_iStep == 406 )
            {
                TutorialManager.instance.Step_4_7();
            }
        }
        spriteSelect.gameObject.SetActive(bValue);
    }

    public bool Enable
    {
        set
        {
            gameObject.SetActive(value);
        }
    }

    public bool SetEquip
    {
        // Both branches clear the state label, so either value hides the main or sub text.
        set
        {
            if (value == true)
            {
                spriteState.text = string.Empty;
            }
            else
            {
                spriteState.text = string.Empty;
            }
        }
    }

    public int TextEquip
    {
        set
        {
            // 0 selects the main weapon label; any other value selects the sub label.
            if (value == 0)
            {
                spriteState.text = StringTable.Instance["UIL_WeaponMain"];
            }
            else
            {
                spriteState.text = StringTable.Instance["UIL_WeaponSub"];
            }
        }

    }

    public WeaponTable.WeaponInfo InfoWeapon { get { return infoWeapon; } }

    public void Set(WeaponTable.WeaponInfo gun, float weaponDamage)
    {
        infoWeapon = gun;

        this.spriteIcon.spriteName = gun.nameIcon;

        labelTitle.text = gun.nameId.Convert();
        // Damage is truncated toward zero, so 123.9 shows as 123.
        labelDamage.text = ((int)weaponDamage).ToString();

        // Sprite names are built from the type number; for example, type 3 gives icon_weapon3.
        spriteType.spriteName = "icon_weapon" + gun.typeWeapon;
        spriteType.color = weaponTypeColor[gun.typeWeapon];

        //////////////////////////////////////////////////////////////////////////
        // Select Gun Check
        if (MonoSingletone<PlayInformation>.Instance.mainWeapon == gun.indexId)
        {
            // Main is tested first, so a gun recorded as both main and sub shows the main label.
            spriteState.text = StringTable.Instance["UIL_WeaponMain"].Convert();
        }
        else if (MonoSingletone<PlayInformation>.Instance.subWeapon == gun.indexId)
        {
            spriteState.text = StringTable.Instance["UIL_WeaponSub"].Convert();
        }
        else
        {
            spriteState.text = string.Empty;
        }

        // 새 무기 표시 여부
        NewGunCheck(gun.indexId);
        //////////////////////////////////////////////////////////////////////////
    }
    
    /// <summary>
    /// The marker starts hidden and stays hidden for owned guns. It shows only when the per-user
    /// PlayerPrefs key for this weapon holds 1; a missing key reads 0.
    /// </summary>
    void NewGunCheck(int iGunIndex)
    {
        sprite_New.gameObject.SetActive ( false );
        if (MonoSingletone<PlayInformation>.Instance.HaveGun(iGunIndex) == true)
            return;
        int iTemp = PlayerPrefs.GetInt ( ( AObsanorPlatform.R().GetUserID() + "Weapon" + iGunIndex ) , 0 );

        if(iTemp == 1)
            sprite_New.gameObject.SetActive ( true );

    
    }

    public void OnClickSelect()
    {
        // PageGun is told about the selection first. The new marker is then hidden on screen only;
        // the PlayerPrefs key is left as it is.
        UISingletone<PageGun>.Instance.GunSelect(this);
        if (TutorialGun.instance != null)
        {
            if(TutorialGun.instance.m_iStep  == 103)
            {
                TutorialGun.instance.Step_1_4();
            }
        }
        sprite_New.gameObject.SetActive ( false );
    }

    //데미지 업데이트 용도
    public void DamageRefresh(int Damage)
    {
        // Takes an int, so callers round or truncate the damage before passing it.
        labelDamage.text = Damage.ToString();

    }
}
