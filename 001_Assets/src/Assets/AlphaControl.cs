/*
 * Animates the alpha of one material color along a curve, sampling it every updateTime seconds up
 * to the time of the last key, and starts again from zero when isLoop is set.
 */
using UnityEngine;
using System.Collections;

public class AlphaControl: MonoBehaviour
{
	public AnimationCurve alphaCurve;
	public string colorProperty;
	public bool isLoop;
	public float updateTime = 0.01f;
	
	IEnumerator Start()
	{
		Renderer renderer = GetComponent<Renderer>();
		// No renderer, no material or a curve with no keys means nothing is animated.
		if( renderer == null || renderer.material == null || alphaCurve.keys.Length <1 ) yield break;
		
		Color color = renderer.material.GetColor( colorProperty );
		
		float lastTime = alphaCurve.keys[ alphaCurve.length - 1 ].time;
		float startTime = Time.time;
		
		while(true)
		{
			while( (Time.time - startTime) < lastTime )
			{
				float alphaValue = alphaCurve.Evaluate( Time.time - startTime );
				
				color.a = alphaValue;
				renderer.material.SetColor(colorProperty, color);
				
				yield return new WaitForSeconds( updateTime );
			}
			// With a last key at or before zero the inner loop never waits, so looping stops here
			// to avoid spinning forever.
			if( !isLoop || lastTime <= 0 ) break ;
			startTime = Time.time;
		}
	}
}
