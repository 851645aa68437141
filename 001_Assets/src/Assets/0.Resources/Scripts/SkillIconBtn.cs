/*
 * Drives one button in the skill page, which shows either a skill or an armor kind. ToggleBG or
 * ToggleArmor picks the background and the visibility of the armor count and records the mode; the
 * matching Set overload then fills icon, title and level from the tables and player data and
 * refreshes the New badge. A click marks the button selected and reports it, together with its
 * mode flag, to PageSkill.
 */
using UnityEngine;

public class SkillIconBtn : MonoBehaviour 
{
	[SerializeField]
	public UISprite	spriteIcon;

	[SerializeField]
	private UISprite	spriteSelect;
	[SerializeField]
	private UILabel		labelName;
	[SerializeField]
	private UILabel		labellevel;
	[SerializeField]
	private UISprite	spriteBG;

	[SerializeField]
	private GameObject  sprite_New;

	[SerializeField]
	private UILabel		m_kArmorCount;

	/// <summary>
	/// True after ToggleArmor and false after ToggleBG; OnClickSelect forwards it so PageSkill can
	/// tell whether Armortype or type applies.
	/// </summary>
	private bool		m_bArmor;


	[SerializeField] public SkillKind type { get; private set; }
	public ArmorKind Armortype { get; private set; }

	public void Select( bool bValue )
	{
		spriteSelect.gameObject.SetActive( bValue );
	}

	/// <summary>
	/// Resets the mode to skill and hides the armor count, so it must come after ToggleArmor if the
	/// button is reused for a skill.
	/// </summary>
	public void ToggleBG( bool bPassive )
	{
		m_bArmor = false;

		if ( bPassive ) {
			spriteBG.spriteName = "btn_passiveskill";
		} else {
			spriteBG.spriteName = "btn_activeskill";
		}

		m_kArmorCount.gameObject.SetActive( false );
	}

	/// <summary>
	/// Set(ArmorKind) does not change this flag, so ToggleArmor is also needed for clicks to be
	/// reported as armor.
	/// </summary>
	public void ToggleArmor()
	{
		m_bArmor = true;
		spriteBG.spriteName = "btn_armor";
		m_kArmorCount.gameObject.SetActive( true );
	}

	/// <summary>
	/// Write-only; a value of 3 shows as "Lv.3".
	/// </summary>
	public int Level { set { labellevel.text = string.Format( "Lv.{0}", value ); } }

	public void Set( ArmorKind kind )
	{
		Armortype = kind;
		Level = MonoSingletone<PlayInformation>.Instance.GetArmorLevel( Armortype );
		labellevel.gameObject.SetActive( true );
		
		ArmorTable.ArmorDataGroup skillData = MonoSingletone<TableIndex>.Instance.tableArmor[Armortype];
		spriteIcon.spriteName 	= skillData.nameSprite;
		labelName.text 			= skillData.nameTitle.Convert();
		
		// The count is always written but is visible only after ToggleArmor.
		m_kArmorCount.text 		= MonoSingletone<PlayInformation>.Instance.GetArmorCount( Armortype ).ToString();
		
		NewSkillLearn( kind );
	}

	public void Set( SkillKind kind )
	{
		type = kind;

		int iCurLevel = MonoSingletone<PlayInformation>.Instance[type];

		Level = MonoSingletone<PlayInformation>.Instance[type];
		labellevel.gameObject.SetActive( true );

		SkillTable.SkillDataGroup skillData = MonoSingletone<TableIndex>.Instance.tableSkill[type];
		spriteIcon.spriteName = skillData.nameSprite;
		labelName.text = skillData.nameTitle.Convert();

		NewSkillLearn( kind );
	}

	/// <summary>
	/// Shows the New badge when a next level exists and all three unlock limits of that level are
	/// met: stage reward points, player level and last opened map group must each be at or above
	/// them.
	/// </summary>
	public void NewSkillLearn( SkillKind kind )
	{
	    SkillTable.SkillDataGroup skillData = MonoSingletone<TableIndex>.Instance.tableSkill[kind];
	    int iCurLevel = MonoSingletone<PlayInformation>.Instance[kind];

	    // At max level no next entry is read, which keeps listSkill[iCurLevel + 1] within the
	    // levels below SkillMaxLevel.
	    if ( iCurLevel < MonoSingletone<TableIndex>.Instance.Config.SkillMaxLevel ) 
	    {
            //잠금 조건 레벨
            int uilevel = skillData.listSkill[iCurLevel + 1].LimitLevel;

            //잠금 조건 오픈 비율
            int openrate = skillData.listSkill[iCurLevel + 1].LimitOpenrate;

            //잠금 조건 오픈 시리얼 넘버
            int openserial = skillData.listSkill[iCurLevel + 1].LimitOpenGroup;
            
    	    int iCurStar = MonoSingletone<PlayInformation>.Instance.GetStageRewardPoint();
    		int iCurLevel2 = MonoSingletone<PlayInformation>.Instance.level;
    	    int iCurSerial = MonoSingletone<PlayInformation>.Instance.GetLastOpendMapGroup();

    		bool[] is_OpenSkill = new bool[3];
    		
    		is_OpenSkill[0] = (iCurStar >= openrate); 
    		is_OpenSkill[1] = (iCurLevel2 >= uilevel);
    		is_OpenSkill[2] = (iCurSerial >= openserial);

    	    // Example: limits of 10 points, level 5 and group 2 against a player with 12, 4 and 3
    	    // fail on level, so the badge stays hidden.
    	    if ( is_OpenSkill[0] && is_OpenSkill[1] && is_OpenSkill[2] ) 
    		{
				sprite_New.SetActive( true );
    		} 
    		else 
    		{
				sprite_New.SetActive( false );
    		}
	    }
	    else 
	    {
			sprite_New.SetActive( false );
	    }
	}

	/// <summary>
	/// The armor badge appears once the owned material count reaches the next level's requireValue;
	/// at ArmorMaxLevel or above it stays hidden without reading the table.
	/// </summary>
	public void NewSkillLearn( ArmorKind kind )
	{
		sprite_New.SetActive( false );

		ArmorTable.ArmorDataGroup skillData = MonoSingletone<TableIndex>.Instance.tableArmor[kind];
		int iCurLevel = MonoSingletone<PlayInformation>.Instance.GetArmorLevel( kind );

		if ( iCurLevel >= MonoSingletone<PlayInformation>.Instance.Config.ArmorMaxLevel ) {
			sprite_New.SetActive( false );
			return;
		}
		
		// Example: a requireValue of 20 with 20 owned shows the badge, while 19 owned hides it.
		if ( skillData.listArmor[iCurLevel + 1].requireValue > MonoSingletone<PlayInformation>.Instance.GetArmorCount( kind ) ) {
			sprite_New.SetActive( false );
		}
		else {
			sprite_New.SetActive( true );
		}
	}

	/// <summary>
	/// Turns on only this button's marker, then hands the button and the flag from the last Toggle
	/// call to PageSkill.
	/// </summary>
	public void OnClickSelect()
	{
		spriteSelect.gameObject.SetActive( true );

		UISingletone<PageSkill>.Instance.SkillBtnMethod( this, m_bArmor );
	}
}
