/*
 * Holds serialized references for a player-info popup: main and sub weapon sprites and labels,
 * plus skill and set-gun buttons. It defines no behaviour.
 */
using GardeVio;
using GardeVio.Common;
using UnityEngine;

public class PopupMyInfo : UISingletone<PopupMyInfo>
{
    [SerializeField]
    private UISprite            spriteMainWeapon;
    [SerializeField]
    private UISprite            spriteSubWeapon;
    [SerializeField]
    private UILabel             labelMainWeapon;
    [SerializeField]
    private UILabel             labelSubWeapon;

    [SerializeField]
    private UIButton            btnSkill;
    [SerializeField]
    private UIButton            btnSetGun;
}
