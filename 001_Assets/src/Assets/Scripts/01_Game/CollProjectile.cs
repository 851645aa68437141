/*
 * A destructible projectile that registers with ZombieSpawnManager in Awake and unregisters in
 * OnDestroy. ApplyDamage, the name the SendMessage calls here use, lowers health. Once health
 * drops below zero, ApplyDamage spawns an explosion effect, applies area damage to nearby zombies
 * and destroys the parent object.
 */
using UnityEngine;

public class CollProjectile : MonoBehaviour {
	public int health;
	public GameObject effectExplosion;
	
	public float radius;
	public int damage;
	
	Collider m_kCollider = null;
	public Collider GetCollider()
	{
		// The collider is looked up on first use and cached.
		if( null == m_kCollider ) m_kCollider = gameObject.GetComponent<Collider>();
		
		return m_kCollider;
	}
	
	void Awake()
	{
		MonoSingletone<ZombieSpawnManager>.Instance.AddProejctTileObject(this);
	}
	
	void OnDestroy()
	{
		MonoSingletone<ZombieSpawnManager>.Instance.DelProejctTileObject(this);
	}
	
	void ApplyDamage(DamageInfo info)
	{
		health -= info.Damage;
		// Health must go below zero. Health of 10 hit for 10 survives at 0.
		if (health < 0) {
			
			if (effectExplosion != null) {
				GameObject ExploEffect = Instantiate(effectExplosion, transform.position, transform.rotation) as GameObject;
					// Explosion damage and the kill count happen only when an effect prefab is
					// assigned.
					this.ExplosionDamage();
				Destroy(ExploEffect, 2f);
				
				MonoSingletone<PlayInformation>.Instance.IncMonsterBulletKill();
			}
			
			// The whole parent is destroyed, so this object needs a parent transform.
			Destroy(transform.parent.gameObject);
		}
	}
	
	void ExplosionDamage()
	{
		// A damage of 0 disables the area effect entirely.
		if( 0 == damage ) return ;
		
		var zombies = MonoSingletone<ZombieSpawnManager>.Instance.GetZombiles(transform.position, radius);
		
		foreach( var zb in zombies ) {
			zb.GetDamage( HitPoint.eHitPoint.UpperBody, new DamageInfo() 
			              { Damage = damage, IsShotgun = true, 
				HitPoint = transform.position, DistanceNuck = 0.4f, Team = -1,
				WeaponType = WeaponScript.WeaponType.Barrel } );	
		}
	}
}
