/*
 * Runs the intro scene. Start collects the login buttons and debug label, sets the language and
 * after one second calls LoadStart, which begins StartLoad only when online and otherwise shows a
 * network error notice. StartLoad reads the config and polls the server running mode; in mode 0 it
 * preloads scene 1 while waiting for the agreement and a login, then activates it. Other modes
 * show an update, inspection or error notice. Escape toggles the common popup only while the login
 * buttons are shown.
 */
using UnityEngine;
using System.Collections;

public class IntroMain : MainBase<IntroMain>
{
	/// <summary>
	/// 인트로 팝업, 로그인 버튼들.
	/// </summary>
    UIButton[] m_kBtnLogins;

    UILabel m_kLabelDebug;

    bool LoginBtnEnable;

    public GameObject m_kFireEffect;

    bool bLoadStart = false;

    private void SetButtonActive(bool bActivate)
    {
        for (int a = 0; a < m_kBtnLogins.Length; ++a)
        {
            m_kBtnLogins[a].gameObject.SetActive(bActivate);
        }
        LoginBtnEnable = bActivate;
    }

    #region static and get.
    public GameObject FindChildObject(string withName)
    {
        // Includes inactive children, so LabelDebug is found even when disabled; the first match
        // in hierarchy order wins.
        Transform[] childrens = GetComponentsInChildren<Transform>(true);

        foreach (Transform childTr in childrens)
        {
            if (childTr.gameObject.name == withName)
            {
                return childTr.gameObject;
            }
        }
        return null;
    }
    #endregion

    void Init()
    {
        PlayInformation.GInstance.StartLoad();
    }

    void Start()
    {
        m_kBtnLogins = GetComponentsInChildren<UIButton>();
        GameObject obj = FindChildObject("LabelDebug");
        m_kLabelDebug = obj.GetComponent<UILabel>();

        m_kLabelDebug.gameObject.SetActive(Debug.isDebugBuild);

        SetButtonActive( false );
		ALanguage.R().SetLanguage();

		Time.timeScale = 1.0f;

        Invoke("LoadStart", 1.0f);
    }

    public void LoadStart()
    {
        if(AJavaPlugin.R().IsOnline())
        {
            if (!bLoadStart)
                StartCoroutine(StartLoad());
        }

        else
        {
            PagaIntroNotice.ms_kSelf.IntroNoticeSet("NetworkError", StringTable.Instance["UIL_Network_Error"]);
        }
    }

    IEnumerator StartLoad()
    {
        // Set before any wait, so a second LoadStart call cannot start a second load.
        bLoadStart = true;
        PagaIntroNotice.ms_kSelf.ClosedWindow();
        
		yield return StartCoroutine(AObsanorPlatform.R().GetConfigFile());

        AObsanorPlatform.R().CheckInspect();

        int iServerRunningMode = -1;

        // The mode is polled once per frame until it is 0 or higher.
        do
        {
            iServerRunningMode = AObsanorPlatform.R().GetServerRunningMode();
            yield return null;
        } while (iServerRunningMode < 0);

        if (iServerRunningMode == 0)
        {
            AObsanorPlatform.R().ShowAggrement();

            AsyncOperation kAsyncLoinLevel = Application.LoadLevelAsync(1);
            // With activation held, Unity stops the load's progress at 0.9, so this loop waits
            // until the scene is ready without switching to it.
            kAsyncLoinLevel.allowSceneActivation = false;
            do
            {
                yield return null;
            } while (kAsyncLoinLevel.progress < 0.9f);

            while (!AObsanorPlatform.R().IsAggrementPass())
            {
                yield return null;
            }
            AObsanorPlatform.R().TryAutoLogin();
            
			int iLoginMode = AObsanorPlatform.R().GetLoggedinMode();
			// A negative login mode shows the login buttons and 0 waits without them; the loop
			// runs until the mode turns positive.
			if( iLoginMode <= 0 )
			{
				if ( iLoginMode < 0 )
				{
					SetButtonActive(true);
				}
				int iCurMode;
				do
				{
					iCurMode = AObsanorPlatform.R().GetLoggedinMode();
					// Buttons are only re-shown when the mode changes to a negative value, so a
					// value that stays the same does not re-enable them every frame.
					if (iCurMode != iLoginMode)
					{
						if ( iCurMode < 0 )
                        {
                            SetButtonActive(true);
                        }
						iLoginMode = iCurMode;
					}
					yield return null;
				} while (iCurMode <= 0);
			}

            kAsyncLoinLevel.allowSceneActivation = true;
            yield return kAsyncLoinLevel;

        }
        else if (iServerRunningMode == 101)
        {
            string stValue = StringTable.Instance["UIL_NewVersion_Update"].Convert();
            PagaIntroNotice.ms_kSelf.IntroNoticeSet("Update",stValue);
        }
        else if (iServerRunningMode == 1)
        {
            string stValue = StringTable.Instance["UIL_Server_Inspect"].Convert();
            string stTime = AObsanorPlatform.R().GetInspectFinishTime();
            // Expects at least 12 characters and joins positions 0–3, 4–5, 6–7, 8–9 and 10–11 as
            // AAAA.BB.CC DD:EE; a shorter string throws ArgumentOutOfRangeException.
            string stTimeString = stTime.Substring(0, 4) + "." + stTime.Substring(4, 2) + "." + stTime.Substring(6, 2)
                + " " + stTime.Substring(8, 2) + ":" + stTime.Substring(10, 2);
            PagaIntroNotice.ms_kSelf.IntroNoticeSet("Inspect", stValue + "\n~ " + stTimeString + " (GMT)");
        }
        else
        {
            PagaIntroNotice.ms_kSelf.IntroNoticeSet("Inspect", "Server Error Code : " + iServerRunningMode);
        }




    }

    public void OnClickGuestLogin()
    {
        // Buttons are hidden first so they cannot be pressed again while the login runs; StartLoad
        // shows them again if the mode turns negative.
        SetButtonActive(false);
        AObsanorPlatform.R().GuestLogin();
    }

    public void OnClickObsanorLogin()
    {
        SetButtonActive(false);
        AObsanorPlatform.R().ObsanorLogin();
    }

    void Update()
    {
        AObsanorPlatform.R().DebugMessage(m_kLabelDebug);

        // Escape only acts while the login buttons are shown, and the fire effect is hidden
        // whenever the common popup is open.
        if (Input.GetKeyDown(KeyCode.Escape) && LoginBtnEnable)
        {
            if (UISingletone<CommonPopup>.Instance.IsShow)
            {
                UISingletone<CommonPopup>.Instance.IsShow = false;
                MonoSingletone<IntroMain>.Instance.m_kFireEffect.SetActive(true);
            }
            else
            {
                UISingletone<CommonPopup>.Instance.IsShow = true;
                MonoSingletone<IntroMain>.Instance.m_kFireEffect.SetActive(false);
            }
        }
    }
}
