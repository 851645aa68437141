/*
 * Drives a health gauge that shows current over max health as a label and a fill ratio, and eases
 * the shown value toward the real one. Setting MaxHealth fills both the real and the shown value
 * and redraws at once. Setting CurrentHealth only stores a clamped target. The coroutine started
 * in Start then moves the shown value toward that target every 0.01 seconds, and Struck replays a
 * color tween as a hit flash.
 */
using UnityEngine;
using System.Collections;
/// =======================================================================================
/// Title : GameHealth
/// Desc : 체력 게이지 입니다.
/// =======================================================================================
public class GameHealth : UISingletone<GameHealth>
{
	[SerializeField] private UISprite spriteGauge;
	[SerializeField] private UILabel  labelHealth;
	[SerializeField] private TweenColor colorCircleLabel;
	
	private float healthMax;
	private float healthCur;
	/// <summary>
	/// Value currently drawn on the gauge; it trails healthCur and is moved toward it by CoHealth.
	/// </summary>
	private float healthProgress = 0.0f;
	
	public float MaxHealth
	{
		set
		{
			healthMax = value;
			healthCur = healthMax;
			healthProgress = healthMax;
			
			RefreshGauge(healthCur);
		}
	}
	public float CurrentHealth
	{
		set 
		{ 
			// Negative values clamp to zero, so a set of -15 stores 0 and the gauge never goes
			// below empty.
			healthCur = ( value < 0 ) ? 0 : value;
		}
	}
	
	public void Struck()
	{
		colorCircleLabel.enabled = true;
		colorCircleLabel.ResetToBeginning();
		colorCircleLabel.PlayForward();
	}
	
	public void RefreshGauge(float current)
	{
		labelHealth.text = string.Format("{0} / {1}", (int)current, (int)healthMax);
		// The fill is current divided by max, so 30 of 120 gives 0.25.
		spriteGauge.fillAmount = current / healthMax;
	}
	
	private void Start()
	{
		StartCoroutine(CoHealth());
	}
	private IEnumerator CoHealth()
	{
		while (true)
		{
			// Reduce the health with an animation
			float velocity = 0;
			float healthProgressNext = Mathf.SmoothDamp ( healthProgress, healthCur, ref velocity, 0.01f );
			// Redraws only when the whole-number part changes, because the label shows integers; a
			// move from 99.6 to 99.2 stays at 99 and is skipped.
			if ( (int)healthProgressNext != (int)healthProgress)
			{
				RefreshGauge(healthProgressNext);
			}
			healthProgress = healthProgressNext ;
		
			yield return new WaitForSeconds(0.01f);	
		}
	}
	
	public void ResetHP()
	{
		labelHealth.text = string.Format("{0} / {1}", (int)healthMax, (int)healthMax);
		spriteGauge.fillAmount = healthMax / healthMax;
	}
}
