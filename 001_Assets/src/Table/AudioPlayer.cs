/*
 * A singleton that owns one sound-effect source and one looping music source, both added when Init
 * runs. SetVolume turns the 0–100 values stored in PlayInformation into 0–1 factors, for example
 * 80 becomes 0.8. SfxVolume is 0 until SetVolume runs, so one-shots are silent until then.
 */
using UnityEngine;

public class AudioPlayer : MonoSingletone<AudioPlayer> {

	private AudioSource sfxAudio = null;
    private AudioSource bgmAudio = null;

	public float SfxVolume { get; private set; }
	public float BgmVolume { get; private set; }

	/// <summary>
	/// Called by reflection from MonoSingletone.Awake, only for the first AudioPlayer instance.
	/// </summary>
	void Init()
	{
		sfxAudio = gameObject.AddComponent<AudioSource>();
		bgmAudio = gameObject.AddComponent<AudioSource>();
	}

	public void SetVolume()
	{
		SfxVolume = MonoSingletone<PlayInformation>.Instance.SfxVolume * 0.01f;
		BgmVolume = MonoSingletone<PlayInformation>.Instance.BgmVolume * 0.01f;
		bgmAudio.volume = BgmVolume;
	}

    public void PlayOneShot(AudioClip audio, float volume = 1.0f)
    {
        // The caller's volume is scaled by SfxVolume, for example 1.0 × 0.8 gives 0.8.
        sfxAudio.PlayOneShot(audio, volume * SfxVolume);
    }

    public void PlayBgm(AudioClip audio, float volume = 0.6f)
    {
		bgmAudio.clip = audio;
        bgmAudio.loop = true;
        bgmAudio.Play();
    }

    public void PlayBgmStop()
    {
        bgmAudio.Stop();
    }
}

public static class AudioPlayerExtension
{
	/// <summary>
	/// Needs AudioPlayer.Instance to be set, which happens only in its Awake.
	/// </summary>
	public static void PlayOneShot(this AudioClip source, float volume = 1.0f)
	{
		AudioPlayer.Instance.PlayOneShot(source, volume);
	}
}
