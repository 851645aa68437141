/*
 * Animates a light's range and intensity by looping two curves, scaled by MaxRange and
 * MaxIntensity.
 */
using UnityEngine;
using System.Collections;

public class LightAnimation : MonoBehaviour {
	public float MaxRange = 0;
	public float MaxIntensity = 0;
	
	public AnimationCurve curveRange = null;
	public AnimationCurve curveIntensity = null;
	
	public float frequenceTime = 0;
	Light light;
	
	/// <summary>
	/// Start runs as an endless coroutine that updates once every frequenceTime seconds; with 0 it
	/// updates about once per frame.
	/// </summary>
	IEnumerator Start(){
		float	rangeStart = Time.time;
		float	rangeIntensity = Time.time;
		light = GetComponent<Light>();
		
		while(true) {
			float	CTime = Time.time;
			
			// Each curve is read at the time elapsed since its own start, and that start is reset
			// once the elapsed time passes the curve's last key. A null or empty curve leaves its
			// property untouched.
			if(curveRange != null && curveRange.length > 0) {
			
				Keyframe key = curveRange.keys[curveRange.length-1];
				if((CTime - rangeStart) > key.time) {
					rangeStart = CTime + (CTime - rangeStart - key.time);
				}
				
				float data = MaxRange * curveRange.Evaluate(CTime - rangeStart);
				
				light.range = data;
			}
			
			if(curveIntensity != null && curveIntensity.length > 0) {
			
				Keyframe key = curveIntensity.keys[curveIntensity.length-1];
				if((CTime - rangeIntensity) > key.time) {
					rangeIntensity = CTime + (CTime - rangeIntensity - key.time);
				}
				
				float data = MaxIntensity * curveIntensity.Evaluate(CTime - rangeIntensity);
				
				light.intensity = data;
			}
	
			yield return new WaitForSeconds(frequenceTime);
		}
	}
}
