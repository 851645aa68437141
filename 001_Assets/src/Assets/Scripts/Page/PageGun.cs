/*
 * Drives the weapon screen: it builds an ordered weapon list for a recycled scroll grid, shows the
 * selected weapon's stats, purchase limits and prices, and handles equip, buy and upgrade actions.
 * OnEnable either rebuilds the list through InitGunList and Refresh, which hand each visible slot
 * to onItemUpdate, or, when bLobbyMove is false, only repaints the price area. GunSelect stores
 * the chosen weapon in currentGunUI and currentGunInfo, which most other methods read. GunRefresh
 * then fills stats, upgrade prices and parts for owned weapons, or runs LimitSet and LimitCheck
 * for unowned ones to decide whether buy buttons appear.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageGun : UISingletone< PageGun >
{
	//=====================================================================================================
	// Member var
	//=====================================================================================================
	public	enum	LimitKind
	{
		None = 0,
		Level,
		OpenRate,
		Weapon,
		MapGroup,
		Damage,
	};
    /// <summary>
    /// Maps each limit kind to the text key passed through Convert() and used as a format pattern
    /// in AddLabelKind; in this file only OpenRate, Level and MapGroup rows are ever added, and
    /// None maps to an empty key.
    /// </summary>
    private Dictionary<LimitKind, string> mapText = new Dictionary<LimitKind, string>()
    {
        { LimitKind.None      	, string.Empty  			},
        { LimitKind.Level     	, "UIL_LimitPopup_Level"  	},
        { LimitKind.OpenRate  	, "UIL_LimitPopup_OpenRate" },
        { LimitKind.Weapon    	, "UIL_LimitPopup_Weapon"   },
		{ LimitKind.MapGroup	, "UIL_LimitPopup_GroupLevel"},
		{ LimitKind.Damage		, "UIL_LimitPopup_Weaponpower"},
    };

	//-----------------------------------
	// Inspector
	//-----------------------------------
	#region Inspector variables

	[SerializeField] GameObject				ObjHaveGunInfo			  = null;
	[SerializeField] GameObject				ObjNotHaveGunLimit		  = null;

	/// <summary>
	/// Row labels and toggles are used in parallel by index through lineCount, so toggleLimits
	/// needs at least as many entries as labelLimits, and both need room for the three rows
	/// LimitCheck can add.
	/// </summary>
	[SerializeField] List< UILabel >		labelLimits 			  = new List< UILabel >();
	[SerializeField] List< UIToggle >		toggleLimits              = new List< UIToggle >();
	[SerializeField] UILabel				labelGunLevel             = null;
	[SerializeField] UILabel				labelGunMaxLevel          = null;
	[SerializeField] GameObject				spriteMax				  = null;
	[SerializeField] public GameObject				UpgradeLoading				  = null;
	[SerializeField] UILabel				labelBuygold              = null;		
	[SerializeField] UILabel				labelBuycash              = null;		
	[SerializeField] UISprite				spriteIcon                = null;		
	[SerializeField] UILabel				labelGunTitle             = null;		
	[SerializeField] UILabel				labelGunDesc              = null;		
	[SerializeField] UILabel				labelGunKind              = null;		
	[SerializeField] UILabel				labelGunType              = null;
	[SerializeField] UISprite				spriteGunType             = null;
	[SerializeField] public UIButton                      btnEquip                  = null;		
	[SerializeField] public UIButton                      btnUpgrade                = null;		
	[SerializeField] UIButton               btnBuygold                = null;		
	[SerializeField] UIButton               btnBuycash                = null;		
	[SerializeField] UIButton		        btnSureYes                = null;		
	[SerializeField] UIButton				btnSureNo                 = null;		
	[SerializeField] UILabel		        labelPrice                = null;
	[SerializeField] UILabel		        labelPriceMedal           = null;
	[SerializeField] Transform              rootButtons               = null;
	[SerializeField] Transform              rootSure                  = null;

	[SerializeField]	WrapContentMax		WrapGrid				  = null;
	[SerializeField]	UIScrollView		scrollView				  = null;
	
	/// <summary>
	/// Slot objects recycled by WrapGrid; several methods walk this list to repaint selection,
	/// equip and lock states without rebuilding the grid.
	/// </summary>
	[SerializeField] public List< GunSlotUi >               listObject                = new List<GunSlotUi>();
	/// <summary>
	/// Stat rows indexed by position: 0 damage, 1 critical rate, 2 fire rate, 3 reload time, as
	/// filled in GunRefresh.
	/// </summary>
	[SerializeField] public List< GunAblilitySlotUi >		listAbility               = new List<GunAblilitySlotUi>();
	/// <summary>
	/// Weapon order shown in the grid, rebuilt by InitGunList; onItemUpdate maps a slot index
	/// directly into this list.
	/// </summary>
	[SerializeField] List< WeaponTable.WeaponInfo >     listGun                   = new List< WeaponTable.WeaponInfo >();
	[SerializeField] List< GunPartUi >                  listGunParts             = new List< GunPartUi >();
	#endregion

	//-----------------------------------
	// Variables
	//-----------------------------------
	#region Variables
	public int Upgradegold            { get; private set; }
	public int Upgradegoldmedal		  { get; private set; }
	
	private	bool						isPause					  = false;
	private float						timeRamain				  = 0.0f;
	/// <summary>
	/// Selected slot and weapon, set together in GunSelect; ItemInfoRefresh, Equip, GunRefresh and
	/// BuyGunComplete return early when these are null.
	/// </summary>
	public GunSlotUi					currentGunUI			  = null;
	public WeaponTable.WeaponInfo		currentGunInfo            { get; private set; }
	
	/// <summary>
	/// Cache of prefabs keyed by resource name, filled by AddPrefabObject or by GetPrefabObject on
	/// demand.
	/// </summary>
	private Dictionary< string, GameObject > m_kDicPrefabObject = new Dictionary<string, GameObject>();

	/// <summary>
	/// Three tables indexed by WeaponInfo.typeWeapon and kept in the same order, so a type value
	/// must be within 0 to 6 for SetGunInfo to index them.
	/// </summary>
	private string[] weaponTypeColorString = { "[C600FF]", "[FF00FF]", "[FFFF00]", "[00A0FF]", "[00FFFF]", "[FF7800]", "[C0A1FF]" };
	private string[] weaponTypeKey = { "W_Type_Rifle", "W_Type_Sniper", "W_Type_RPG", "W_Type_Machinegun", "W_Type_pistol", "W_Type_Shotgun", "W_Type_Etc" };
	private Color[] weaponTypeColor =
	{
		new Color( 0.7764706f, 0f, 1f ),
		new Color( 1f, 0f, 1f ),
		new Color( 1f, 1f, 0f ),
		new Color( 0f, 0.627451f, 1f ),
		new Color( 0f, 1f, 1f ),
		new Color( 1f, 0.47058824f, 0f ),
		new Color( 0.7529412f, 0.6313726f, 1f ),
	};
	#endregion

	
	/// <summary>
	/// Read once by OnEnable: true makes the next enable rebuild the whole list and is then
	/// cleared, false keeps the list and only refreshes prices.
	/// </summary>
	public bool bLobbyMove = false;
	/// <summary>
	/// Registers a prefab under a name; null prefabs are ignored and the first registration for a
	/// name is kept, so later calls with the same name do not replace it.
	/// </summary>
	public void AddPrefabObject( string stPrefabName, GameObject kObjPrefab )
	{
		if ( null == kObjPrefab )
		{
			return;
		}
		
		if ( false == m_kDicPrefabObject.ContainsKey(stPrefabName) ) 
		{
			m_kDicPrefabObject[stPrefabName] = kObjPrefab;
		}
	}
	/// <summary>
	/// Returns a cached prefab, or loads it from Resources when bLoadPrefab is true. The load
	/// result is stored even when Resources.Load finds nothing and yields null, so later lookups
	/// for that name return the cached null without loading again.
	/// </summary>
	public GameObject GetPrefabObject( string stPrefabName, bool bLoadPrefab )
	{
		GameObject kObjPrefab = null;
		if ( m_kDicPrefabObject.ContainsKey(stPrefabName) )
		{
			kObjPrefab = m_kDicPrefabObject[stPrefabName];
		}
		else if ( bLoadPrefab )
		{
			kObjPrefab = Resources.Load( stPrefabName ) as GameObject;
			m_kDicPrefabObject[stPrefabName] = kObjPrefab;
		}
		return kObjPrefab;
	}

	/// <summary>
	/// Wires each button to its handler by method name through EventDelegate, so renaming any of
	/// these handler methods silently breaks the matching button.
	/// </summary>
	private void Init()
	{
		Upgradegold = 0;	
		Upgradegoldmedal = 0;
		
		EventDelegate kEvent = new EventDelegate( this, "OpenEquipPopup");
		EventDelegate.Add( btnEquip.onClick, kEvent );
		
		kEvent = new EventDelegate( this, "Buygold" );
		EventDelegate.Add( btnBuygold.onClick, kEvent );

		kEvent = new EventDelegate( this, "Buycash" );
		EventDelegate.Add( btnBuycash.onClick, kEvent );

		kEvent = new EventDelegate( this, "Upgrade" );
		EventDelegate.Add( btnUpgrade.onClick, kEvent );

		kEvent = new EventDelegate( this, "UpgradeSureYes" );
		EventDelegate.Add( btnSureYes.onClick, kEvent );

		kEvent = new EventDelegate( this, "UpgradeSureNo" );
		EventDelegate.Add( btnSureNo.onClick, kEvent );
	}
	/// <summary>
	/// Index of the next free row in labelLimits and toggleLimits; LimitReset sets it back to zero
	/// and each AddLabelKind advances it by one.
	/// </summary>
	private int lineCount = 0;
	/// <summary>
	/// Rebuilds listGun in display order: main weapon, sub weapon, the tutorial weapon with index 2
	/// while a gun tutorial step is active, then owned weapons, then unowned ones. The scroll reset
	/// and the six-slot grid size are applied only on the first build, when the list is still
	/// empty; later calls just clear it.
	/// </summary>
	private void InitGunList()
	{		
		if ( 0 < listGun.Count )
		{
			listGun.Clear();
		}
		else
		{			
			UIPanel panel = scrollView.GetComponent<UIPanel>();
			scrollView.GetComponent<UIScrollView>().ResetPosition();
										
			WrapGrid.MaxCount = 6;
		}

		// Each found equipped weapon is removed from this id list so the owned and unowned passes
		// below do not add it a second time; breaking right after Remove keeps the foreach from
		// continuing over the changed list.
		List< int > iweaponList = MonoSingletone< TableIndex >.Instance.tableWeapon.TotalWeapons();
		// 첫번째 메인 무기
		foreach( int id in iweaponList )
		{
			if ( id == MonoSingletone<PlayInformation>.Instance.mainWeapon )
			{
				WeaponTable.WeaponInfo mainInfo = MonoSingletone< TableIndex >.Instance.tableWeapon[ id ];
				listGun.Add( mainInfo );
				iweaponList.Remove( id );
				break;
			}						
		}
		// 보조 무기		
		foreach( int id in iweaponList )
		{
			if ( id == MonoSingletone<PlayInformation>.Instance.subWeapon )
			{
				WeaponTable.WeaponInfo mainInfo = MonoSingletone< TableIndex >.Instance.tableWeapon[ id ];
				listGun.Add( mainInfo );
				iweaponList.Remove( id );
				break;
			}						
		}
		if ( null != TutorialGun.instance )
		{
			if( 0 != TutorialGun.instance.m_iStep )
			{
				WeaponTable.WeaponInfo mainInfo = MonoSingletone< TableIndex >.Instance.tableWeapon[ 2 ];
				listGun.Add( mainInfo );
				iweaponList.Remove( 2 );						
			}						
		}
		// 소유한 무기들 추가
		foreach (int id in iweaponList )
		{
			if ( MonoSingletone< PlayInformation>.Instance.HaveGun( id ) )
			{				
				WeaponTable.WeaponInfo mainInfo = MonoSingletone< TableIndex >.Instance.tableWeapon[ id ];
				listGun.Add( mainInfo );
			}
		}		
		// 소유하지 않은 무기들 추가
		foreach (int id in iweaponList )
		{
			if ( false == MonoSingletone< PlayInformation>.Instance.HaveGun( id ) )
			{				
				WeaponTable.WeaponInfo mainInfo = MonoSingletone< TableIndex >.Instance.tableWeapon[ id ];
				listGun.Add( mainInfo );
			}
		}
	}
	
	/// <summary>
	/// Points the wrap grid at the current list length and its slot callback, then reparents and
	/// reactivates every existing slot so Reposition lays them out again; it also leaves the
	/// confirmation area closed.
	/// </summary>
	public void Refresh()
	{	
		WrapGrid.limitID = listGun.Count;
		WrapGrid.SetItemUpdateEvent( onItemUpdate );
		
		if ( 0 < listObject.Count )
		{
			foreach ( GunSlotUi slot in listObject )
			{
				slot.transform.parent = WrapGrid.transform;
				slot.gameObject.SetActive( true );	
			}
			WrapGrid.Reposition();
		}		
		SelectSure( false );
	}
	
	public void ItemInfoRefresh( int Damage )
	{
		if ( null == currentGunUI )
		{
			return;
		}
		currentGunUI.DamageRefresh ( Damage );
	}
	
	/// <summary>
	/// Called by WrapGrid for each visible slot; indexes past the end of listGun are skipped so
	/// spare slots keep their last content.
	/// </summary>
	void onItemUpdate( Transform item, int slotindex )
	{
		if ( slotindex >= listGun.Count )
			{
				return;
			}
		GunSlotUi slot = item.GetComponent<GunSlotUi>();
		slot.transform.parent = WrapGrid.transform;
		WeaponTable.WeaponInfo info = listGun[slotindex];
			

		bool haveGun =  MonoSingletone<PlayInformation>.Instance.HaveGun( info.indexId );
		bool isEquip = false;
		if ( MonoSingletone<PlayInformation>.Instance.mainWeapon == info.indexId 
			|| MonoSingletone<PlayInformation>.Instance.subWeapon == info.indexId )
		{
				isEquip = true; 
			}
		
		int level = 0;
		float damage = 0.0f;
		if( true == haveGun )
		{			
			// For an owned weapon the shown damage is the table damage at the stored damage level
			// plus the socket bonus cut to an int; for example table damage 120 with socket bonus
			// 15.8 shows 135.
			level = MonoSingletone< PlayInformation >.Instance.GetGunLevel( info.indexId, GunAbilityKind.Damage );
			int gunDamage = info.abilitys[ level ].damage ;
			float socketdamage = MonoSingletone< PlayInformation >.Instance.GetSocketDamage( gunDamage , info.indexId ) ;				
			damage = gunDamage + (int)socketdamage;
			slot.SetLock = false;			
		}
		else
		{
			// An unowned weapon shows its level-0 damage and is locked unless every purchase
			// requirement is already met; LimitSet with an argument only checks and changes no
			// panel UI.
			damage = info.abilitys[ 0 ].damage;
			slot.SetLock = !LimitSet( info );
		}
		slot.Set( info, damage );
		slot.SetEquip = isEquip;
		// The equip tag index is 0 for the main slot and 1 for the sub slot; it is left unchanged
		// for weapons in neither slot.
		if ( MonoSingletone< PlayInformation >.Instance.mainWeapon == slot.InfoWeapon.indexId )
		{
			slot.TextEquip = 0;
		}
		else if ( MonoSingletone< PlayInformation >.Instance.subWeapon == slot.InfoWeapon.indexId )
		{
			slot.TextEquip = 1;
		}
		
		slot.SetLockWeapon( ! haveGun );
		
		bool isSelect = false;
		if ( null != currentGunInfo  )
		{
			if ( currentGunInfo.indexId == info.indexId )
			{
				isSelect = true;
			}
		}		
		slot.Select( isSelect );
		slot.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// Runs tutorial hooks first, then refreshes the screen. While a gun tutorial is active,
	/// equipping weapon 2 in either slot ends that tutorial and saves; otherwise step 101 advances
	/// it.
	/// </summary>
	void OnEnable()
	{
        if (null != TutorialManager.instance)
        {
            switch (TutorialManager.instance.m_iStep)
            {
                case 404:
                    {
                        TutorialManager.instance.Step_4_5();
                    }
                    break;
            }
                }

		if ( null != TutorialGun.instance )
		{
			if (MonoSingletone<PlayInformation>.Instance.mainWeapon == 2 || MonoSingletone<PlayInformation>.Instance.subWeapon == 2)
			{
				MonoSingletone<PlayInformation>.Instance.StageFirstFail = 2;
				TutorialGun.instance = null;
				MonoSingletone<PlayInformation>.Instance.Save(true);
			}
			else if ( TutorialGun.instance.m_iStep == 101 )
			{
				TutorialGun.instance.Step_1_2();
			}
		}

		// In this branch currentGunInfo must already be set, because its indexId is read without a
		// null check.
		if ( false == bLobbyMove )
		{
			MonoSingletone<Ui3DObject>.Instance.Weapon = currentGunInfo;
			if ( false == MonoSingletone<PlayInformation>.Instance.HaveGun (currentGunInfo.indexId) )
			{
				SetBuyPrice();
			}
			else
			{
				labelPrice.text = string.Format("{0:N0}", Upgradegold);
				labelPriceMedal.text = string.Format("{0:N0}", Upgradegoldmedal);
				
				// The confirm button is enabled only when both gold and medals cover the upgrade
				// cost; each price label turns red on its own when its balance is short.
				if( Upgradegold > MonoSingletone<PlayInformation>.Instance.gold 
				   || Upgradegoldmedal > MonoSingletone<PlayInformation>.Instance.GoldMedal )
				{
					if ( Upgradegold > MonoSingletone<PlayInformation>.Instance.gold )
					{
						labelPrice.color = Color.red;
					}
					else
					{
						labelPrice.color = Color.white;
					}											
					if ( Upgradegoldmedal > MonoSingletone<PlayInformation>.Instance.GoldMedal )
					{
						labelPriceMedal.color = Color.red;
					}
					else
					{
						labelPriceMedal.color = Color.white;
					}					
					btnSureYes.isEnabled=false;

				}
						
				else
				{	
					labelPrice.color = Color.white;
					labelPriceMedal.color = Color.white;
					btnSureYes.isEnabled=true;
				}
			}
		} 
		else
		{
			bLobbyMove = false;
			UISingletone<BarTop>.Instance.BackShow(true);
			InitGunList();		
			foreach ( GunAblilitySlotUi slot in listAbility )
			{
				slot.gameObject.SetActive(true);
			}			
			Refresh();
		}
	}

	void OnDisable()
	{
		MonoSingletone<Ui3DObject>.Instance.Weapon = null;	
	}
	
	/// <summary>
	/// Moves the highlight to the given slot, makes its weapon current and repaints details with
	/// current-level stats and the confirmation closed. A per-user PlayerPrefs flag for this weapon
	/// is changed from 1 to 2; any other value is left alone.
	/// </summary>
	public void GunSelect( GunSlotUi slot )
	{		 
		UnSelectGuns();
		currentGunUI = slot;
		currentGunInfo = slot.InfoWeapon;
		slot.Select(true);
		
		SetGunInfo();
		GunRefresh( 0, false );
		SelectSure ( false );

        int iRetVal = PlayerPrefs.GetInt(AObsanorPlatform.R().GetUserID() + "Weapon" + currentGunInfo.indexId, 0);
        if (iRetVal == 1)
        {
            PlayerPrefs.SetInt(AObsanorPlatform.R().GetUserID() + "Weapon" + currentGunInfo.indexId, 2);
        }
	}
	
	/// <summary>
	/// With no argument it checks the current weapon and updates the buy buttons and panels; with a
	/// weapon it only reports whether all three requirements are met. A weapon listed in
	/// Config.LimitEdition, split on '|' so "3|7" yields ids 3 and 7, gets both buy buttons hidden
	/// and returns false before any requirement is checked.
	/// </summary>
	public bool LimitSet( WeaponTable.WeaponInfo kWeaponInfo = null )
	 {
		bool [] arResult = new bool[3];

		if ( null == kWeaponInfo )
		{
			char[] separators = { '|' };
			string[] arbuyFreeGun = MonoSingletone<TableIndex>.Instance.Config.LimitEdition.Split( separators );
			if ( 0 < arbuyFreeGun.Length )
			{	
				for ( int i=0; i<arbuyFreeGun.Length; i++ )
				{
					if ( arbuyFreeGun[i] == currentGunInfo.indexId.ToString() )
					{										
						btnBuycash.gameObject.SetActive( false );
						btnBuygold.gameObject.SetActive( false );
						
						ObjHaveGunInfo.SetActive( true );
						ObjNotHaveGunLimit.SetActive( false );

						return false;
					}
				}
			}
			 
			LimitCheck( currentGunInfo, out arResult, true );
			if ( arResult[0] && arResult[1] && arResult[2] )
			{	
				btnBuycash.gameObject.SetActive( true );
				btnBuygold.gameObject.SetActive( true );

				ObjHaveGunInfo.SetActive( true );
				ObjNotHaveGunLimit.SetActive( false );
				return true;
			}
			else
			{
				btnBuycash.gameObject.SetActive( false );
				btnBuygold.gameObject.SetActive( false );
			}
			return false;
		}
		else
		{
			LimitCheck( kWeaponInfo, out arResult, false );	
			if ( arResult[0] && arResult[1] && arResult[2] )
			{	
				return true;
			}
		}
		return false;
	}	
	/// <summary>
	/// Hides and clears every limit row and restarts row filling at the first label.
	/// </summary>
	private void LimitReset()
	{		
		foreach (UILabel label in labelLimits )
		{
			label.text = string.Empty;
			label.gameObject.SetActive( false );	
		}
		lineCount = 0 ;
	}
	/// <summary>
	/// Fills the next limit row with the kind's converted text formatted with value and sets its
	/// toggle to show whether it is met. It does not check lineCount against the list size, so
	/// callers must call LimitReset first and add no more rows than there are labels.
	/// </summary>
	public void AddLabelKind( LimitKind kind, string value, bool isCheck )
	{
		labelLimits[lineCount].gameObject.SetActive( true );
		labelLimits[lineCount].text = string.Format( mapText[kind].Convert() , value );		
		toggleLimits[lineCount].enabled = true;
		toggleLimits[lineCount].value = isCheck;
		
		lineCount++;
	}
	/// <summary>
	/// Same as the string overload but without touching the toggle's enabled flag.
	/// </summary>
	public void AddLabelKind( LimitKind kind, int value, bool isCheck )
	{
		labelLimits[lineCount].gameObject.SetActive( true );
		labelLimits[lineCount].text = string.Format( mapText[kind].Convert() , value );				
		toggleLimits[lineCount].value = isCheck;
		
		lineCount++;
	}
	/// <summary>
	/// Shows either the upgrade confirmation group or the regular button group, never both.
	/// </summary>
	public void SelectSure( bool bis )
	{
		rootSure.transform.gameObject.SetActive( bis );
		rootButtons.transform.gameObject.SetActive( !bis );
	}
	
	/// <summary>
	/// Selects the equipped weapon for the requested slot; the sub choice falls back to the main
	/// weapon when no sub weapon is set, which is stored as -1.
	/// </summary>
	public void StartSelect( bool main )
    {
        WeaponTable.WeaponInfo targetWeaponInfo = null;
        if (main)
        {
            targetWeaponInfo = MonoSingletone<TableIndex>.Instance.tableWeapon[MonoSingletone<PlayInformation>.Instance.mainWeapon];
        }
        else
        {
            if (MonoSingletone<PlayInformation>.Instance.subWeapon == -1)
            {
                targetWeaponInfo = MonoSingletone<TableIndex>.Instance.tableWeapon[MonoSingletone<PlayInformation>.Instance.mainWeapon];
            }
            else
            {
                targetWeaponInfo = MonoSingletone<TableIndex>.Instance.tableWeapon[MonoSingletone<PlayInformation>.Instance.subWeapon];
            }
        }
		foreach( GunSlotUi slot in listObject )
		{
			if ( null == slot.InfoWeapon )
			{
				continue;
			}

			if ( slot.InfoWeapon.indexId == targetWeaponInfo.indexId )
			{
				GunSelect( slot );
			}
			else
			{
				currentGunInfo = targetWeaponInfo;
				SetGunInfo();				
			}
		}
		GunRefresh( 0, false );		
	}
	
	/// <summary>
	/// Repaints the level label and stats after the current weapon's stored level changes.
	/// </summary>
	public void SelectGunRefresh()
	{
		SetGunLevel( MonoSingletone< PlayInformation >.Instance.GetGunLevel( currentGunInfo.indexId, GunAbilityKind.Damage ) );
		GunRefresh( 0, false );		
	}	
	
	private void UnSelectGuns()
	{
		foreach( GunSlotUi slot in listObject )
			slot.Select( false );
	}
	
	/// <summary>
	/// Opens the upgrade confirmation using the prices left by the last GunRefresh, then previews
	/// next-level stats with offset 1. That preview reads abilitys one entry past each current
	/// level, which SetUpgradeButton only allows while another level exists.
	/// </summary>
	private void Upgrade()
	{
		if( null != TutorialGun.instance && TutorialGun.instance.m_iStep == 106 )
		{
			TutorialGun.instance.Step_1_7();
		}
		labelPrice.text = string.Format("{0:N0}", Upgradegold);
		labelPriceMedal.text = string.Format("{0:N0}", Upgradegoldmedal);
		
		if( Upgradegold > MonoSingletone<PlayInformation>.Instance.gold 
		   || Upgradegoldmedal > MonoSingletone<PlayInformation>.Instance.GoldMedal )
		{
			if ( Upgradegold > MonoSingletone<PlayInformation>.Instance.gold )
			{
				labelPrice.color = Color.red;
			}
			else
			{
				labelPrice.color = Color.white;
			}
						
			if ( Upgradegoldmedal > MonoSingletone<PlayInformation>.Instance.GoldMedal )
		{
				labelPriceMedal.color = Color.red;
			}
			else
			{
				labelPriceMedal.color = Color.white;
			}
			
			btnSureYes.isEnabled=false;
		}
				
		else
		{	
			labelPrice.color = Color.white;
			labelPriceMedal.color = Color.white;
			btnSureYes.isEnabled=true;
		}

		
		
		SelectSure( true );
		GunRefresh( 1, true );
	}
	/// <summary>
	/// When the upgrade costs medals the request is handed to ANetwork with the medal amount
	/// negated and the gold cost, a loading object is shown and nothing changes locally here.
	/// Otherwise all eight ability kinds, cast from 0 to 7, rise by one level, the gold is spent,
	/// progress is saved and the screen returns to current-level stats.
	/// </summary>
	private void UpgradeSureYes()
	{
		if( Upgradegoldmedal > 0 )
		{
			UpgradeLoading.SetActive(true);
			
            ANetwork.R().MedalRequest(2, -Upgradegoldmedal, Upgradegold);
			
			return;
		}
		
		int iWeaponIndex = UISingletone<PageGun>.Instance.currentGunInfo.indexId;		
		for( int socket=0; socket < 8 ; ++socket )
		{
			MonoSingletone< PlayInformation >.Instance.GunAbilityInc( 
					iWeaponIndex, (GunAbilityKind)(socket));
		}
		
		MonoSingletone< PlayInformation >.Instance.UsedGold(Upgradegold);
		MonoSingletone< PlayInformation >.Instance.Save(false);
		
		SelectGunRefresh ();
		SelectSure( false );

        UISingletone<PageEffect>.Instance.WeaponUpgradeEffect(UISingletone<PageEffect>.Instance.WeaponUpgradePoint);
	}
	private void UpgradeSureNo()
	{
		GunRefresh( 0, false );
		SelectSure( false );
	}
	
    /// <summary>
    /// Opens the purchase popup in mode 1 only when the device reports being online; otherwise
    /// shows a network error notice.
    /// </summary>
    private void Buycash()
    {
        MonoSingletone<PlayInformation>.Instance.LoginAuthCheck();
        if (AJavaPlugin.R().IsOnline())
        {
            UISingletone<GunBuyMenu>.Instance.Set( 1 );
            MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<GunBuyMenu>.Instance);
        }
        else
        {
            UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_Network_Error"], false, false, 0);
        }
    }
	
	/// <summary>
	/// Opens the purchase popup in mode 0 without an online check.
	/// </summary>
	private void Buygold()
	{
		MonoSingletone<PlayInformation>.Instance.LoginAuthCheck();
		UISingletone<GunBuyMenu>.Instance.Set( 0 );
		MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<GunBuyMenu>.Instance);
	}
	
	/// <summary>
	/// While the general tutorial exists, the equip popup opens only at step 408; at any other step
	/// the click is ignored.
	/// </summary>
	private void OpenEquipPopup()
    {
        if (null != TutorialManager.instance)
        {
            if (TutorialManager.instance.m_iStep == 408)
            {
                TutorialManager.instance.Step_4_9();
            }
            else return;
        }
        if (null != TutorialGun.instance && TutorialGun.instance.m_iStep == 104)
        {
            TutorialGun.instance.Step_1_5();
        }
		MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<GunEquipMenu>.Instance);
    }
	/// <summary>
	/// Equips the current weapon into slot 0 as main or slot 1 as sub, then repaints every slot's
	/// equip tag. Nothing happens when no weapon is selected, the weapon is not owned, or it is
	/// already equipped; any other slot number changes nothing but still saves and repaints.
	/// </summary>
	public void Equip( int slotnum )
	{
		if ( null == currentGunInfo )
		{
			return;
		}
		if ( false == MonoSingletone< PlayInformation >.Instance.HaveGun ( currentGunInfo.indexId ) )
		{
			return;
		}
		if ( true == MonoSingletone< PlayInformation >.Instance.isEquipGun( currentGunInfo.indexId ) )
		{
			return;
		}
		
		if ( 0 == slotnum )
		{
			MonoSingletone< PlayInformation >.Instance.MainWeapon( currentGunInfo.indexId );			
		}
		
		if ( 1 == slotnum )
		{
			MonoSingletone< PlayInformation >.Instance.SubWeapon ( currentGunInfo.indexId );		
		}

		MonoSingletone< PlayInformation >.Instance.Save ( false );
		
		foreach( GunSlotUi slot in listObject )
		{
			if ( MonoSingletone< PlayInformation >.Instance.isEquipGun ( slot.InfoWeapon.indexId ) )
			{
				slot.SetEquip = true;
				if ( MonoSingletone< PlayInformation >.Instance.mainWeapon == slot.InfoWeapon.indexId )
				{
					slot.TextEquip = 0;
				}
				else if ( MonoSingletone< PlayInformation >.Instance.subWeapon == slot.InfoWeapon.indexId )
				{
					slot.TextEquip = 1;
				}
			}
			else
			{
				slot.SetEquip = false;
			}
		}
		GunRefresh( 0, false );
		
	}
	
	/// <summary>
	/// Fills the header from currentGunInfo and swaps between the owned info panel and the limit
	/// panel. The type icon sits left of the type label at x = -35 - width / 2, so a label 100 wide
	/// puts it at -85.
	/// </summary>
	private void SetGunInfo()
	{
		spriteIcon.spriteName = currentGunInfo.nameIcon;
		labelGunTitle.text = currentGunInfo.nameId.Convert();
		labelGunDesc.text = currentGunInfo.textDesc.Convert();

		labelGunType.text = weaponTypeColorString[currentGunInfo.typeWeapon]+ weaponTypeKey[currentGunInfo.typeWeapon].Convert();
        spriteGunType.spriteName = "icon_weapon" + currentGunInfo.typeWeapon;

        spriteGunType.transform.localPosition = new Vector3(-35f - labelGunType.width * 0.5f, 0f, 0f);
        spriteGunType.color = weaponTypeColor[currentGunInfo.typeWeapon];
		MonoSingletone<Ui3DObject>.Instance.Weapon = currentGunInfo;
		if ( MonoSingletone<PlayInformation>.Instance.HaveGun( currentGunInfo.indexId ) )
		{
			ObjHaveGunInfo.SetActive( true );
			ObjNotHaveGunLimit.SetActive( false );
		}
		else
		{
			ObjHaveGunInfo.SetActive( false );
			ObjNotHaveGunLimit.SetActive( true );
		}
	}
	
	/// <summary>
	/// The gold path records the purchase and then runs the parameterless refresh; the cash path
	/// only records the purchase through BuyGunCash.
	/// </summary>
	public void BuyGunComplete( bool isCash )
	{		
		if ( isCash )
		{
			MonoSingletone<PlayInformation>.Instance.BuyGunCash( currentGunInfo.indexId, true );
			

		}
		else
		{
			MonoSingletone<PlayInformation>.Instance.BuyGun( currentGunInfo.indexId, true );
			BuyGunComplete();
		}
	}
	
	/// <summary>
	/// Saves, repaints the current weapon's details and unlocks its grid slot, stopping at the
	/// first slot that matches.
	/// </summary>
	public void BuyGunComplete( )
	{
		MonoSingletone<PlayInformation>.Instance.Save(true);
		if ( null == currentGunInfo )
		{
			return;
		}
		SetGunInfo();
		GunRefresh( 0, false );
		foreach( GunSlotUi slot in listObject )
		{
			if ( slot.InfoWeapon.indexId == currentGunInfo.indexId )
			{
				slot.SetLockWeapon( false );
				return;
			}
		}
	}
	
	/// <summary>
	/// Repaints the detail area for currentGunInfo. offset 0 shows the current level and 1 previews
	/// the next; bUpgrade passes current values to the stat rows for comparison and marks a changed
	/// clip size in red.
	/// </summary>
	public void GunRefresh( int offset = 0, bool bUpgrade = false )
	{
		if ( null == currentGunInfo )
		{
			return;
		}
		int curlevel = 0;
		bool isHaveGun = MonoSingletone< PlayInformation >.Instance.HaveGun ( currentGunInfo.indexId );
		// Unowned: stats come from entry offset of the ability table, equip and upgrade are
		// hidden, the level label is hidden and every part shows no ability; buy prices are filled
		// only when LimitSet reports all requirements met.
		if ( false == isHaveGun )
		{
			listAbility[0].Set( false, curlevel, currentGunInfo.abilitys[ curlevel + offset ].damage , bUpgrade, currentGunInfo, 0 );
			listAbility[2].Set( false, curlevel, currentGunInfo.abilitys[ curlevel + offset ].rateFire , bUpgrade, currentGunInfo, 0 );
			listAbility[3].Set( false, curlevel, currentGunInfo.abilitys[ curlevel + offset ].timeReload , bUpgrade, currentGunInfo, 0 );
			listAbility[1].Set( false, curlevel, currentGunInfo.abilitys[ curlevel + offset ].rateCritical , bUpgrade, currentGunInfo, 0);
			
			labelGunKind.text = currentGunInfo.abilitys[ curlevel ].clipBullet.ToString();
			btnEquip.gameObject.SetActive( false );
			btnUpgrade.gameObject.SetActive( false );
			
			spriteMax.gameObject.SetActive( false );

			bool bSale = LimitSet(null);
			
			if( bSale )
			{
				SetBuyPrice();
			}
			labelGunLevel.gameObject.SetActive( false );
			labelGunMaxLevel.text = "MAX UPGRADE : Lv."+ currentGunInfo.MaxUpgradeLevel;
            for (int socket = 0; socket < listGunParts.Count; ++socket)
            {
                listGunParts[socket].Set(socket, Ability.Kind.None);
            }
		}
		else
		{
			// Owned: each stat row uses its own stored level plus offset as the index into the
			// ability table, while the clip size follows the damage level.
			curlevel = MonoSingletone< PlayInformation >.Instance.GetGunLevel ( currentGunInfo.indexId, GunAbilityKind.Damage );			
			int limitlevel = currentGunInfo.MaxUpgradeLevel;
			GunAbilityElement gunAbility = MonoSingletone<PlayInformation>.Instance[ currentGunInfo.indexId ];
			List< GunTableAbility > ability = currentGunInfo.abilitys;

			if ( bUpgrade ) 
			{
				listAbility[0].Set( true, gunAbility.Damage, ability[ gunAbility.Damage + offset].damage , bUpgrade, currentGunInfo, ability[ gunAbility.Damage ].damage );
				listAbility[2].Set( true, gunAbility.Accuracy,  ability[ gunAbility.Damage + offset].rateFire , bUpgrade, currentGunInfo, ability[ gunAbility.Damage ].rateFire );
				listAbility[3].Set( true, gunAbility.Reload,  ability[ gunAbility.Reload + offset].timeReload , bUpgrade, currentGunInfo,0);
				listAbility[1].Set( true, gunAbility.Critical,  ability[ gunAbility.Critical + offset].rateCritical , bUpgrade, currentGunInfo, ability[ gunAbility.Critical ].rateCritical );
			}
			else
			{
				listAbility[0].Set( true, gunAbility.Damage, ability[ gunAbility.Damage + offset].damage , bUpgrade, currentGunInfo, 0 );
				listAbility[2].Set( true, gunAbility.Accuracy,  ability[ gunAbility.Damage + offset].rateFire , bUpgrade, currentGunInfo,0 );
				listAbility[3].Set( true, gunAbility.Reload,  ability[ gunAbility.Reload + offset].timeReload , bUpgrade, currentGunInfo,0);
				listAbility[1].Set( true, gunAbility.Critical,  ability[ gunAbility.Critical + offset].rateCritical , bUpgrade, currentGunInfo,0);
			}

            // Keeps the text from before this refresh so a preview can detect a changed clip size.
            string strClip = labelGunKind.text;

            // With a clip bonus the label shows base plus bonus; for example clip 30 and bonus 0.2
            // gives "30(+6)" in the colour tag, where the base uses curlevel and the bonus uses
            // curlevel plus offset.
            float fAdd_Value =MonoSingletone<PlayInformation>.Instance[ currentGunInfo.indexId ].FindAbilityValue(Ability.Kind.FixClip);
            if (fAdd_Value > 0f)
            {
                float fTemp = currentGunInfo.abilitys[curlevel + offset].clipBullet * fAdd_Value;
                labelGunKind.text = string.Format("{0}[1EFF00](+{1})", currentGunInfo.abilitys[curlevel].clipBullet, (int)fTemp);
            }
            else
			    labelGunKind.text = currentGunInfo.abilitys[curlevel+offset].clipBullet.ToString();
            
			if ( bUpgrade && strClip != labelGunKind.text )
			{
				labelGunKind.text = "[FF0000]" + labelGunKind.text;
			}
			
			// Equipped weapons need no equip button, so the upgrade button and MAX badge move into
			// its place at width 275; otherwise they shrink to 214 beside the equip button.
			if ( MonoSingletone< PlayInformation >.Instance.isEquipGun( currentGunInfo.indexId ) )
			{
				btnEquip.gameObject.SetActive( false );
				btnUpgrade.transform.localPosition =  new Vector3( -312.5f, -151.6f, 0 );
				spriteMax.transform.localPosition =  new Vector3( -312.5f, -151.6f, 0 );
				btnUpgrade.GetComponent<UISprite>().width = 275;
				spriteMax.transform.FindChild("BG").GetComponent<UISprite>().width = 275;
			}
			else
			{
				btnEquip.gameObject.SetActive( true );	
				btnUpgrade.transform.localPosition =  new Vector3( -197.43f, -151.6f, 0 );
				spriteMax.transform.localPosition =  new Vector3( -207.73f, -154.4f, 0 );
				btnUpgrade.GetComponent<UISprite>().width = 214;
				spriteMax.transform.FindChild("BG").GetComponent<UISprite>().width = 214;
			}			
			btnBuygold.gameObject.SetActive( false );
			btnBuycash.gameObject.SetActive( false );		
			SetUpgradeButton	( curlevel, limitlevel );
			SetGunLevel ( curlevel );
			labelGunMaxLevel.text = "MAX UPGRADE : Lv."+ currentGunInfo.MaxUpgradeLevel;
			GunAbilityElement element = MonoSingletone<PlayInformation>.Instance[ currentGunInfo.indexId ];
			// Only part indexes 0 to 3 receive an ability kind; element.m_kSocketSlot is read for
			// every index, so it must have at least as many entries as listGunParts.
			for ( int i=0; i<listGunParts.Count; i++ )
			{
				GunAbilityElement.GunAbilitySkill skill = element.m_kSocketSlot[i];
				switch( i )
				{
				case 0:
					listGunParts[i].Set( i, currentGunInfo.abilityKind1 );
					break;
				case 1:
					listGunParts[i].Set( i, currentGunInfo.abilityKind2 );
					break;
				case 2:
					listGunParts[i].Set( i, currentGunInfo.abilityKind3 );
					break;
				case 3:
					listGunParts[i].Set( i, currentGunInfo.abilityKind4 );
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Levels are zero-based, so with maxlevel 10 a weapon at level 8 still shows an upgrade priced
	/// for level 9, while at level 9 the check 10 &gt; 10 fails and the MAX badge replaces the
	/// button. Gold uses the damage cost row and medals the critical cost row.
	/// </summary>
	private void SetUpgradeButton( int curlevel, int maxlevel )
	{
		int weaponIndex = currentGunInfo.indexId;
		if ( maxlevel > curlevel + 1 )
		{			
			Upgradegold = MonoSingletone<PlayInformation>.Instance.GetGunLevelGold( 
				MonoSingletone< TableIndex >.Instance.tableWeapon, 
				weaponIndex,
				GunAbilityKind.Damage, curlevel +1);

			Upgradegoldmedal = MonoSingletone<PlayInformation>.Instance.GetGunLevelGold( 
				MonoSingletone< TableIndex >.Instance.tableWeapon, 
				weaponIndex,
				GunAbilityKind.Critical, curlevel +1);
			
			spriteMax.gameObject.SetActive( false );
			btnUpgrade.gameObject.SetActive( true );
			
		}
		else
		{
			spriteMax.gameObject.SetActive( true );
			btnUpgrade.gameObject.SetActive( false );
		}		
	}
	
	/// <summary>
	/// Each buy button is enabled only when the matching balance covers the price, and is hidden
	/// entirely when its price is zero or less; a price above the balance turns its label red.
	/// </summary>
	private void SetBuyPrice()
	{
		btnBuycash.gameObject.SetActive( true );
		btnBuygold.gameObject.SetActive( true );
		btnBuycash.isEnabled = MonoSingletone<PlayInformation>.Instance.cash >= currentGunInfo.cash;
		btnBuygold.isEnabled = MonoSingletone<PlayInformation>.Instance.gold >= currentGunInfo.price;
		if ( 0 < currentGunInfo.price )
		{
			if( currentGunInfo.price > MonoSingletone<PlayInformation>.Instance.gold )
			{
				labelBuygold.color = Color.red;
			}
			else
			{
				labelBuygold.color = Color.white;
			}
			labelBuygold.text = string.Format("{0:N0}", currentGunInfo.price );
			btnBuygold.gameObject.SetActive( true );
		}
		else
		{
			btnBuygold.gameObject.SetActive( false );
		}
		if ( 0 < currentGunInfo.cash )
		{
			if( currentGunInfo.cash > MonoSingletone<PlayInformation>.Instance.cash )
			{
				labelBuycash.color = Color.red;
			}
			else
			{
				labelBuycash.color = Color.white;
			}
			labelBuycash.text = string.Format("{0:N0}", currentGunInfo.cash);
			btnBuycash.gameObject.SetActive( true );
		}
		else
		{
			btnBuycash.gameObject.SetActive( false );
		}
	}
	/// <summary>
	/// Shows the zero-based level as one-based, so level 0 reads Lv.1.
	/// </summary>
	private void SetGunLevel( int curlevel )
	{
		labelGunLevel.text = string.Format("Lv.{0}", curlevel+1 );
		labelGunLevel.gameObject.SetActive( true );
	}
	
	
	/// <summary>
	/// Computes the three results in order: reward points against the open rate, player level
	/// against the level limit, and last opened map group against the group limit. When bReset is
	/// true it rebuilds the limit rows, adding one only for limits above zero, so a limit of 0
	/// never shows although its result is still computed; for example limit level 5 with player
	/// level 3 adds an unchecked level row.
	/// </summary>
	public void LimitCheck( WeaponTable.WeaponInfo InfoWeapon , out bool[] arresult, bool bReset = true)
	 {
		// ui셋팅
		int limitlevel 		  = InfoWeapon.LimitLevel;
		int limitopenrate 	  = InfoWeapon.LimitOpenrate;
		int limitopengroup    = InfoWeapon.LimitOpenGroup;
		
		int rewardpoint		  = MonoSingletone< PlayInformation >.Instance.GetStageRewardPoint();
		int userlevel         = MonoSingletone< PlayInformation >.Instance.level;
		int userOpenGroup 	  = MonoSingletone< PlayInformation >.Instance.GetLastOpendMapGroup( 0 );
		
		bool[] result 		  = { true, true, true }; 
		result[0] 			  = ( rewardpoint >= limitopenrate );
		result[1] 			  = ( userlevel >= limitlevel );
		result[2]			  = ( userOpenGroup >= limitopengroup );
		arresult              = result;

        if (bReset)
        {
            LimitReset();
            
            
                if (limitopenrate > 0)
                {
                    AddLabelKind(LimitKind.OpenRate, limitopenrate, result[0]);
                }
                if (limitlevel > 0)
                {
                    AddLabelKind(LimitKind.Level, limitlevel, result[1]);
                }
                if (limitopengroup > 0)
                {
                    AddLabelKind(LimitKind.MapGroup, limitopengroup.ToString(), result[2]);
                }
        }
	}
}
