/*
 * Runs the pause panel, showing progress for the current play mode and handling continue, give up,
 * restart and options. Show sets visibility and then fills one of three layouts while hiding the
 * others: a stage track for hell lift, round and kill counts for infinite rush, or the mission
 * list for other modes. Give up records a map event chosen by mode, restores time speed and loads
 * scene 1; restart reloads the current scene. Give up is blocked while a tutorial exists.
 */
using System.Collections.Generic;
using UnityEngine;

/// =======================================================================================
/// Title : GamePause
/// Desc : 게임 일시 정지시 사용됩니다.
/// =======================================================================================
public class GamePause : UISingletone<GamePause>
{
	[SerializeField]
	private GameObject MissionList;
	[SerializeField]
	private GameObject HellLiftInfo;
	[SerializeField]
	private GameObject InfiniteInfo;
	
    [SerializeField]
    private List<PauseRewardInfo> rewardList = new List<PauseRewardInfo>();


    [SerializeField]
    private UIButton btnContinue;
    [SerializeField]
    private UIButton btnGiveup;
    [SerializeField]
    private UIButton btnRegame;
    [SerializeField]
    private UIButton btnOption;

	/// State
	///////////////////////////////////////////////////////////
	[SerializeField]
	private UISprite[]		m_kSprite_Stage ;	// 스테이지
	[SerializeField]
	private UISprite[]	m_kSprite_ClearStage ;	// 클리어 스테이지
	[SerializeField]
	private GameObject	m_kObj_Stage ;			// 스테이지 객체
	[SerializeField]
	private UILabel[]	m_kLabel_Info ;			// 정보 라벨

	[SerializeField]
	private UILabel m_labelRound;
	[SerializeField]
	private UILabel[] m_kLabel_InfiniteInfo;
	
	private bool isPause = false;
    private void Init()
    {
        EventDelegate evt = new EventDelegate(this, "ContinueMethod");
        EventDelegate.Add(btnContinue.onClick, evt);

        evt = new EventDelegate(this, "GiveupMethod");
        EventDelegate.Add(btnGiveup.onClick, evt);

        evt = new EventDelegate(this, "RegameMethod");
        EventDelegate.Add(btnRegame.onClick, evt);
		
		evt = new EventDelegate(this, "OptionMethod");
        EventDelegate.Add(btnOption.onClick, evt);
    }
	
	private void OptionMethod()
	{
		// Hides the pause panel and opens the options through LobbyMain; the options close path
		// later sets timeScale back to 1.
		MonoSingletone<LobbyMain>.Instance.PopupShow(GameOption.Instance);
		IsShow = false;
	}


    private void ContinueMethod()
    {
		// Clears the map menu's pause flag before hiding.
		UISingletone<MapMenu>.Instance.Pause = false;
	    IsShow =false;
    }

    private void GiveupMethod()
    {
		// Returns silently during a tutorial, matching the disabled button set in Show.
		if ( TutorialManager.instance != null )
			return;
		
		// Each play mode passes its own event code, 5, 6 or 1, before leaving the level.
		if(MonoSingletone<PlayInformation>.Instance.GetPlayMode() == PlayInformation.eGamePlayMode.eHELL_LIFT)
			MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(5);
		else if(MonoSingletone<PlayInformation>.Instance.GetPlayMode() == PlayInformation.eGamePlayMode.eINFINITE_RUSH)
			MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(6);
		else
			MonoSingletone<PlayInformation>.Instance.CurrentMapEvent(1);
		
        // Unity's timeScale carries across scene loads, so it is reset before loading or the next
        // scene would start paused.
        Time.timeScale = 1.0f;
        Application.LoadLevel(1);
    }

    private void RegameMethod()
    {
        Time.timeScale = 1.0f;
        Application.LoadLevel(Application.loadedLevel);
    }
	
	public void Show(bool isShow)
	{
		IsShow = isShow;
		
		switch ( MonoSingletone<PlayInformation>.Instance.GetPlayMode() )
		{
		case PlayInformation.eGamePlayMode.eHELL_LIFT:
		{
			MissionList.gameObject.SetActive(false);
			if(InfiniteInfo != null)
				InfiniteInfo.gameObject.SetActive(false);

			// 스테이지 정보가 없는 경우
			int iMapNumber = (MonoSingletone<PlayInformation>.Instance.currentmap / 100) * 100 + 5 ;
			MapTable.Map kMapInfo = MonoSingletone<TableIndex>.Instance.tableMap[iMapNumber];
			if ( kMapInfo == null )
			{
				m_kSprite_Stage[5].gameObject.SetActive(false);
				m_kObj_Stage.transform.localPosition = new Vector3(40f, 2.7f, 0);
			}		

			// 클리어 스테이지
			int iStageIndex = MonoSingletone<PlayInformation>.Instance.currentmap % 100 ;
			for ( int i = 0 ; i < m_kSprite_ClearStage.Length ; ++ i )
			{
				if ( i <= iStageIndex )
				{
					if ( i == iStageIndex )
					{
						m_kSprite_ClearStage[i].gameObject.SetActive(true);
					}
					else	// 클리어 스테이지
					{
						// Needs a child named Label under each stage sprite.
						m_kSprite_Stage[i].transform.FindChild("Label").GetComponent<UILabel>().color = Color.gray;
						m_kSprite_Stage[i].color = Color.gray;
						m_kSprite_ClearStage[i].gameObject.SetActive(false);
					}
				}
				else
				{
					m_kSprite_ClearStage[i].gameObject.SetActive(false);
				}
			}
			// Info label 0 shows the kill count and label 1 the head hits.
			m_kLabel_Info[0].text = MonoSingletone<PlayInformation>.Instance.StageRecord.kill.ToString();
			m_kLabel_Info[1].text = MonoSingletone<PlayInformation>.Instance.StageRecord[HitPoint.eHitPoint.Head].ToString();
		}
		break;
		
		case PlayInformation.eGamePlayMode.eINFINITE_RUSH:
		{
			MissionList.gameObject.SetActive(false);
			HellLiftInfo.gameObject.SetActive(false);
			
			// The round number comes from the endless dungeon state.
			m_labelRound.text = "ROUND " + AEndlessDungeon.R().Round;
			
			m_kLabel_InfiniteInfo[0].text = MonoSingletone<PlayInformation>.Instance.StageRecord.kill.ToString();
			m_kLabel_InfiniteInfo[1].text = MonoSingletone<PlayInformation>.Instance.StageRecord[HitPoint.eHitPoint.Head].ToString();
		}
		break;
		
		default:
		{
			HellLiftInfo.gameObject.SetActive(false);
			if(InfiniteInfo != null)
				InfiniteInfo.gameObject.SetActive(false);

			// 미션 리스트 보여줌
			if(isShow)
			{
				// The mission list fills only when showing. rewardList is indexed in step with the
				// stage's achievements, so it needs at least as many entries; entries past that
				// count are left untouched.
				int i =0;
				List<AchievementsTable.Achievements> list = MonoSingletone<PlayInformation>.Instance.GetStageAchievements(MonoSingletone<PlayInformation>.Instance.currentmap);
				foreach (AchievementsTable.Achievements tbl in list)
				{
					bool Success = MonoSingletone<PlayInformation>.Instance.IsClearAchievement(tbl.Index);
					rewardList[i++].Set(tbl,Success);
				}
			}
		}
		break;
		}

        // Give up is disabled whenever a tutorial exists, and enabled again otherwise.
        if (btnGiveup != null)
		{
			if ( TutorialManager.instance != null )
			{
				btnGiveup.isEnabled = false;
			}
			else
			{
				btnGiveup.isEnabled = true;
			}
		}
			
    }
}
