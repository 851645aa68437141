/*
 * Scene-persistent singleton that plays full-screen movies from a URL in a coroutine, tracks
 * whether one is running, and hands out separate copies of a dissolve material.
 */
using UnityEngine;
using System.Collections;

public class AMoviePlayer : MonoBehaviour 
{
	private static AMoviePlayer ms_kInstance;
	public Shader DissolveShader { get; private set; }
	public Material DissolveMaterial;

	private bool m_bPlaying;
	private bool m_bCancel;

	private string[] m_stMovies = { 
		"https://movies.example/movie/CinematicTrailer3841.mp4",
		"https://movies.example/movie/CinematicTrailer5256.mp4",
		"https://movies.example/movie/CinematicTrailer_boss1.mp4",
		"https://movies.example/movie/CinematicTrailer_end.mp4",
		"https://movies.example/movie/Sidonai.mp4"
	};

	public static AMoviePlayer R()
	{
		return ms_kInstance;
	}

	public Material GetDissolveMateral()
	{
		// Each call clones the assigned material, so a caller can change its copy without touching
		// the shared one.
		Material kMat = Instantiate<Material>(DissolveMaterial);
		return kMat;
	}

	void Awake()
	{
		ms_kInstance = this;

		DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start () 
	{
		if(null != DissolveMaterial)
		{
			// The shader lookup is skipped when no material is assigned, which leaves
			// DissolveShader null.
			DissolveShader = Shader.Find("Dissolves/Mobile/Dissolve");
		}
	}

	public void Play(string stUrl)
	{
		StartCoroutine(PlayMovie(stUrl));
	}

	public void Stop()
	{
		m_bCancel = true;
	}

	public bool IsPlaying()
	{
		return m_bPlaying;
	}

	IEnumerator PlayMovie(string stUrl)
	{
		// A call made while m_bPlaying is set plays nothing, yet still runs the two closing steps
		// below.
		if(false == m_bPlaying)
		{
			m_bPlaying = true;
			m_bCancel = false;

			bool bResult = Handheld.PlayFullScreenMovie(stUrl, Color.black, FullScreenMovieControlMode.CancelOnInput);
			yield return new WaitForSeconds(0.5f);
		}

		m_bPlaying = false;

		// Flags the FPS UI as paused after every run of this coroutine.
		MonoSingletone<FpsUiProcess>.Instance.bAndroidPause = true;
	}
}
