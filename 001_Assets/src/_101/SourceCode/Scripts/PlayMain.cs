//-------------------------------------------
// 로컬 실행 테스트.
//
// 리소스 플레이어 체크등.
//------------------------------------------- 
using UnityEngine;
using GardeVio;
using AdvancedInspector;

[AdvancedInspector]
public class PlayMain : MainBase<PlayMain>
{
    /// <summary>
    /// When no platform object exists yet, instantiates the platform and PlayerAbility prefabs,
    /// marks the player logged in, loads save data and prepares abilities; the string table,
    /// singleton wake-up and language setup run in every case.
    /// </summary>
    private void Init()
    {
        if (null == AObsanorPlatform.R())
        {
			MonoSingletone<FpsUiProcess>.GInstance.KeepGenIndex = true;
            GameObject goObject        = Resources.Load("SystemPrefab/@obsanor_platform") as GameObject;
            GameObject goInstance      = Instantiate(goObject, Vector3.zero, Quaternion.identity) as GameObject;

            if( null == PlayerAbility.GInstance )
            {
                goObject        = Resources.Load("SystemPrefab/PlayerAbility") as GameObject;
                goInstance      = Instantiate(goObject, Vector3.zero, Quaternion.identity) as GameObject;
            }

            PlayInformation.GInstance.bLogin = true;

            // Save path is per user ID; when no such file exists the data is reset first, and Load
            // runs either way.
            string stPath = Application.persistentDataPath + string.Format("/{0}_enc.xml", AObsanorPlatform.R().GetUserID() );
            if (false == System.IO.File.Exists(stPath))
            {
                PlayInformation.GInstance.ResetLoadData();
            }

            PlayInformation.GInstance.Load();
            PlayInformation.GInstance.CurrentMap(MonoSingletone<FpsUiProcess>.GInstance.ZombieGenIndex);
            // InitGame must come first: it rebuilds the skill and ability dictionaries that
            // StartGame then fills with modifiers.
            PlayerAbility.GInstance.InitGame();
            PlayerAbility.GInstance.StartGame();
            ALanguage.R().SetLanguage();
        }

        TableIndex.GInstance.tableString.Init();

        AwakeAllSingletoneBase();
        SetLanguage(PlayInformation.GInstance.language);
    }

    private void Start()
    {
        UISingletone<GameResult>.Instance.IsShow = false;
        AudioPlayer.Instance.SetVolume();

    }
}
