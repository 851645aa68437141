/*
 * Keeps a world-space progress bar turned toward the player. FillAmount sets the bar sprite's
 * fill, and Start loops forever, re-aiming this object at the player's position every 0.1 seconds
 * whenever a player exists.
 */
using UnityEngine;
using System.Collections;

public class ProgressBarObject : MonoBehaviour {

    public UISprite spriteBar;
    public UISprite spriteBk;

    public float FillAmount {
        set {
            spriteBar.fillAmount = value;
        }
    }

	// Use this for initialization
	IEnumerator Start () {
  
        while(true) {
            if(ZombieSpawnManager.Instance.Player != null) {
				transform.rotation = Quaternion.LookRotation(ZombieSpawnManager.Instance.Player.position - transform.position);
            }
            yield return new WaitForSeconds(0.1f);
        }
	}
}
