/*
 * Flies from its start position to Target over Length seconds along a straight line raised by
 * curve. On arrival it sends ApplyDamage with damage and debuff data and destroys itself. If the
 * target's ZombieBase enters its die state first, the projectile is removed without dealing
 * damage.
 */
using UnityEngine;
using System.Collections;

// 타겟을 추적하고 도착시 파리해짐

public class TargetProjectile : MonoBehaviour {
	public GameObject Target;
	
	public float Length {
		get;
		set;
	}
	public float Damage {
		get;
		set;
	}
	
	public Ability.Kind DebuffKind;
	public float DebuffValue;
	public float DebuffTime;
	
	public AnimationCurve curve;
	
	// Use this for initialization
	void Start () {
		// Without a target the projectile never moves.
		if (Target != null)
			StartCoroutine(Loop());
	}
	
	IEnumerator Loop() {
		float startTime = Time.time;
		Vector3 startPosition = transform.position;
		
		ZombieBase zombieObject = Target.GetComponent<ZombieBase>();
		
		while(true) {
			// With a Length of 2, after 1 second the ratio is 0.5, halfway along the path.
			float ratio = (Time.time - startTime)/Length;
			
			ratio = Mathf.Clamp(ratio, 0f, 1f);

			if (zombieObject != null && zombieObject.IsDieState) {
				Destroy(gameObject, 0.1f);
				yield break;
			}
				
			// The target position is read every step, so a moving target is followed.
			Vector3 lerpPosition = Vector3.Lerp(startPosition, Target.transform.position, ratio);
			
			lerpPosition.y += curve.Evaluate(ratio);
			
			transform.rotation = Quaternion.LookRotation(lerpPosition - transform.position);
			transform.position = lerpPosition;
			
			// Exactly 1 is reached only through the clamp, once elapsed time is at least Length.
			if (ratio == 1f) {
				// The float Damage is truncated to an int.
				Target.SendMessage("ApplyDamage", new DamageInfo() { Damage = (int) Damage, 
					Team = -1, DebuffKind = DebuffKind, DebuffValue = DebuffValue, DebuffTime = DebuffTime} , SendMessageOptions.DontRequireReceiver );		
				Destroy(gameObject, 0.1f);
			
				yield break;
			}
			
			// The 0.01-second wait means the loop usually advances once per rendered frame.
			yield return new WaitForSeconds(0.01f);
		}
	}
	
}
