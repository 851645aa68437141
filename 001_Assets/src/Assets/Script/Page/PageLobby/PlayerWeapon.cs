/*
 * Fills one lobby weapon slot from the weapon table. Refresh looks up a weapon by index and shows
 * its icon, localized name and attack value, plus a tinted weapon-type icon. If the lookup gives
 * null, it hides the slot's parts instead.
 */
using UnityEngine;

public class PlayerWeapon : MonoBehaviour 
{
	[SerializeField]
	UISprite				spriteWeapon;
	[SerializeField]
	UISprite				spriteWeaponType;
	[SerializeField]
	UILabel					labelWeapon;
	[SerializeField]
	UILabel					labelWeaponAttack;
	[SerializeField]
	public UIButton			btnGun;
	/// <summary>
	/// Indexed directly by the weapon's typeWeapon value, so that value must lie in 0–6 to match
	/// the seven entries here.
	/// </summary>
	Color[]					weaponTypeColor = {
		new Color(0.7764706f, 0f, 1f),			//보라
		new Color(1f, 0f, 1f),				//핑쿠
		new Color(1f, 1f, 0f),				//노랑
		new Color(0f, 0.627451f, 1f),			//파랑
		new Color(0f, 1f, 1f),				//하늘
		new Color(1f, 0.47058824f, 0f),			//주황
		new Color(0.7529412f, 0.6313726f, 1f),		//연보
	};

	void Init()
	{
		
	}

	public void Refresh(int type)
	{
		WeaponTable.WeaponInfo tWeaponInfo = MonoSingletone<TableIndex>.Instance.tableWeapon[type];
		if(null != tWeaponInfo)
		{
			spriteWeapon.spriteName = tWeaponInfo.nameIcon;
			labelWeapon.text = tWeaponInfo.nameId.Convert();
			spriteWeapon.gameObject.SetActive(true);
			labelWeapon.gameObject.SetActive(true);

			// The attack shown is the base damage at the player's Damage upgrade level plus any
			// socket bonus. The float bonus is truncated toward zero: base 50 with 12.7 gives 12
			// and a label of 62.
			int level = MonoSingletone<PlayInformation>.Instance.GetGunLevel(tWeaponInfo.indexId, GunAbilityKind.Damage);
			int damage = tWeaponInfo.abilitys[level].damage;
			float res = MonoSingletone<PlayInformation>.Instance.GetSocketDamage(damage, tWeaponInfo.indexId);
			int useSocketDamage = (int)res;
			if (useSocketDamage > 0)
				labelWeaponAttack.text = string.Format("{0}", tWeaponInfo.abilitys[level].damage + useSocketDamage);
			else
				labelWeaponAttack.text = tWeaponInfo.abilitys[level].damage.ToString();
			spriteWeaponType.spriteName = string.Format("icon_weapon{0}", tWeaponInfo.typeWeapon);
			spriteWeaponType.color = weaponTypeColor[tWeaponInfo.typeWeapon];
			spriteWeaponType.gameObject.SetActive(true);
		}
		else
		{
			spriteWeapon.gameObject.SetActive(false);
			labelWeapon.gameObject.SetActive(false);
			// The attack label is emptied rather than deactivated, unlike the other three parts.
			labelWeaponAttack.text = string.Empty;
			spriteWeaponType.gameObject.SetActive(false);
		}
	}
}
