/*
 * Holds the chosen language in PlayInformation and pushes it to the intro, lobby and play screens;
 * the single instance is created by the static Awake, which AJavaPlugin.Awake calls, and is
 * reached through R().
 */
using UnityEngine;

public class ALanguage
{
	private static ALanguage ms_kInstance;

	public static ALanguage R()
	{
		return ms_kInstance;	
	}

	public static void Awake()
	{
		ms_kInstance = new ALanguage();
	}

	/// <summary>
	/// Storing first matters, because SetLanguage only picks a system default when the stored value
	/// is None.
	/// </summary>
	public void SaveLanguage(eLanguageType e_languageIndex)
    {
        MonoSingletone<PlayInformation>.Instance.language = e_languageIndex;
		SetLanguage();
	}

	public void SetLanguage()
	{
		if(eLanguageType.None == MonoSingletone<PlayInformation>.Instance.language)
		{
			// Any system language outside the five listed cases falls back to English.
			eLanguageType eType = eLanguageType.English;
			
			switch(Application.systemLanguage)
			{
			case SystemLanguage.Korean:			eType = eLanguageType.Korea;		break;
			case SystemLanguage.Indonesian:		eType = eLanguageType.Indonesia;	break;
			case SystemLanguage.German:			eType = eLanguageType.German;		break;
			case SystemLanguage.Russian:		eType = eLanguageType.Russia;		break;
			case SystemLanguage.Spanish:		eType = eLanguageType.Spanish;		break;	
			}
			
			MonoSingletone<PlayInformation>.Instance.language = eType;
		}
		
		// Each screen is updated only if its singleton exists, so this can run from any scene.
		if(null != MonoSingletone<IntroMain>.Instance)
		{
			MonoSingletone<IntroMain>.Instance.SetLanguage(MonoSingletone<PlayInformation>.Instance.language);
		}
		
		if(null != MonoSingletone<LobbyMain>.Instance)
		{
			MonoSingletone<LobbyMain>.Instance.SetLanguage(MonoSingletone<PlayInformation>.Instance.language);
		}

		if(null != MonoSingletone<PlayMain>.Instance)
		{
			MonoSingletone<PlayMain>.Instance.SetLanguage(MonoSingletone<PlayInformation>.Instance.language);
		}
	}
}
