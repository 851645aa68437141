/*
 * Relays an ApplyDamage message to the owning zombie, tagged with the body part this point stands
 * for.
 */
using UnityEngine;

public class HitPoint : MonoBehaviour {
	public enum eHitPoint
    {
        Head,
        UpperBody,
        LowerBody,
        MonsterBullet,
    }

    public ZombieBase objectZombie = null;
    public eHitPoint typeHit = eHitPoint.Head;

    void ApplyDamage(DamageInfo info) {
        objectZombie.GetDamage(typeHit, info);  
    }
}
