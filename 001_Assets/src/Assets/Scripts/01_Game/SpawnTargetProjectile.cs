/*
 * Repeatedly spawns TargetProjectileCurve copies at this object's position. Each copy aims at
 * center or at the PlayerDamageSingle object, depending on type. Every Spawn call reschedules
 * itself through Invoke after a random delay between timeMin and timeMax for as long as isEnable
 * is true.
 */
using UnityEngine;

// 추적형 발사체 발사기
// 생성해서... center에 충돌하거나 Radius 반경안에서 랜덤위치로 떨어짐
public class SpawnTargetProjectile : MonoBehaviour {
	public enum TargetType {
		Object, PlayerObject
	}
	
	public TargetType type;
	
	public TargetProjectileCurve spwanObject;
	public Transform center;
	
	public float timeMin;
	public float timeMax;
	
	public float Radius;
	
	public float speedMin = 3f;
	public float speedMax = 3f;
	
	public bool isEnable;
	
	public int Damage;
		
	public bool IsEnable { 	
		get {
			return isEnable;
		}
		set {
			isEnable = value;
			
			// Setting false does not cancel a pending Spawn. That call still fires once and then
			// stops rescheduling.
			if (isEnable)
				Invoke("Spawn", Random.Range(timeMin, timeMax));
		}
	}
	// Use this for initialization
	void Start () {
		if (isEnable)
			Invoke("Spawn", Random.Range(timeMin, timeMax));
	}
	
	void Spawn() {
		GameObject obj = Instantiate(spwanObject.gameObject, transform.position, Quaternion.identity) as GameObject;
		TargetProjectileCurve proj = obj.GetComponent<TargetProjectileCurve>();
		
		// This value becomes the projectile's flight time in seconds, because
		// TargetProjectileCurve divides elapsed time by Length.
		proj.Length = Random.Range(speedMin, speedMax);
		proj.Damage = Damage;
		
		Vector3 rv = Random.insideUnitSphere * Radius;
		// Zeroing y keeps the landing offset horizontal, within Radius of the target on the XZ
		// plane.
		rv.y = 0f;
		
		proj.Offset = rv;
				
		if (type == TargetType.Object)
			proj.Target = center.gameObject;
		else
			proj.Target = MonoSingletone<PlayerDamageSingle>.Instance.gameObject;
			
		if (isEnable)
			Invoke("Spawn", Random.Range(timeMin, timeMax));
	}
	
}
