/*
 * Copies the current effect volume into one AudioSource, either in Awake or later in Start.
 */
using UnityEngine;

public class AudioSourceManageVolume : MonoBehaviour {
	public AudioSource source;
	public bool isAwake = true;
	void Awake()
	{
		if ( isAwake )
		{
			source.volume = AudioPlayer.Instance.SfxVolume;
		}
	}

	// Use this for initialization
	void Start () {
		// Choosing Start lets other objects' Awake methods, such as a volume setup, run first.
		if ( !isAwake )
		{
			source.volume = AudioPlayer.Instance.SfxVolume;
		}
	}
}
