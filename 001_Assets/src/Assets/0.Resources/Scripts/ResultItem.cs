/*
 * Fills one result slot: an icon with a count label, set either from a weapon table entry with no
 * count or as a reached-level icon showing a number.
 */
using UnityEngine;

public class ResultItem : MonoBehaviour 
{
	[SerializeField]
	private UISprite 	spriteBox 	= null;
	[SerializeField]
	private UISprite 	spriteIcon 	= null;
	[SerializeField]
	private UILabel 	labelCount 	= null;

	public bool IsEnable 
	{ 
		set 
		{ 
			spriteIcon.enabled 	= value; 
			// Turning the slot off blanks the count text; turning it back on keeps whatever text
			// was already there.
			labelCount.text 	= value == false ? string.Empty : labelCount.text;
		} 
	}


	public void ItemResult( int index )
	{
		WeaponTable.WeaponInfo weaponInfo = MonoSingletone<TableIndex>.Instance.tableWeapon[index];
		
		spriteIcon.spriteName 	= weaponInfo.nameIcon;
		spriteIcon.MakePixelPerfect();

		labelCount.text 		= string.Empty;
	}

	public void RankingResult( int index )
	{
		spriteIcon.spriteName 	= "icon_ReachLevel";
		labelCount.text 		= index.ToString();
	}
}
