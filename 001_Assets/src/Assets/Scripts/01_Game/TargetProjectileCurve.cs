/*
 * Flies toward Target plus Offset. curveTarget reshapes progress along the path over time, and
 * curveY adds height. A ReachDamage projectile sends ApplyDamage when its time runs out, then
 * destroys itself. A ReachHit projectile keeps tracking the point until LimitTime ends it or the
 * target disappears.
 */
using UnityEngine;
using System.Collections;

// 타겟을 추적하고 도착시 파리해짐

public class TargetProjectileCurve : MonoBehaviour {
	public GameObject Target;
	public Vector3	Offset{
		get;
		set;
	}
	
	public float Length {
		get;
		set;
	}
	
	public enum TargetReachKind {
		ReachDamage,
		ReachHit
	}
	
	public TargetReachKind kind;
	
	public AnimationCurve curveY;
	public AnimationCurve curveTarget;
	
	public Ability.Kind DebuffKind;
	public float DebuffValue;
	public float DebuffTime;
	
	public float LimitTime;
	
	public int Damage;
	
	// Use this for initialization
	void Start () {
		if (Target != null)
			StartCoroutine(Loop());
		
		// A positive LimitTime bounds the lifetime whether or not the target is reached.
		if (LimitTime > 0f) {
			Destroy(gameObject, LimitTime);
		}
	}
	
	IEnumerator Loop() {
		float startTime = Time.time;
		Vector3 startPosition = transform.position;
		
		while(true) {
			// If the target is destroyed mid-flight, the projectile removes itself.
			if (Target == null) {
				Destroy(gameObject);
				yield break;
			}
			
			float ratioTime = (Time.time - startTime)/Length;
			
			ratioTime = Mathf.Clamp(ratioTime, 0f, 1f);
			
			
			// Clamping keeps a curve that overshoots 0 or 1 from carrying the projectile past
			// either endpoint.
			float ratioTarget = curveTarget.Evaluate(ratioTime);
			ratioTarget = Mathf.Clamp(ratioTarget, 0f, 1f);
			
			
			
			Vector3 lerpPosition = Vector3.Lerp(startPosition, Target.transform.position + Offset, ratioTarget );
			
			lerpPosition.y += curveY.Evaluate(ratioTime);
			
			// Skipping the update when the position is unchanged avoids a zero look direction.
			if (lerpPosition != transform.position) {
				transform.rotation = Quaternion.LookRotation(lerpPosition - transform.position);
				transform.position = lerpPosition;
			}
			
			// ReachHit never sends damage here. After the time ratio reaches 1, it simply stays on
			// the moving target point.
			if (kind == TargetReachKind.ReachDamage && ratioTime == 1f) {
				Target.SendMessage("ApplyDamage", new DamageInfo() { Damage = Damage, 
					Team = -1, DebuffKind = DebuffKind, DebuffValue = DebuffValue, DebuffTime = DebuffTime} , SendMessageOptions.DontRequireReceiver );		
				
				Destroy(gameObject, 0.1f);
				yield break;
			}
			
			yield return new WaitForSeconds(0.01f);
		}
	}
}
