/*
 * Plays its clip once on Start through the shared AudioPlayer.
 */
using UnityEngine;

public class AudioSourceEx : MonoBehaviour {
    public float volume;
    public AudioClip clip;
	
	void Start () {
        AudioPlayer.Instance.PlayOneShot(clip, volume);
	}
	
}
