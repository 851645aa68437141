/*
 * Controls one stage point on the area map. Set reads the stage from the map table and decides
 * whether the point is open, using the configured starting map and the last cleared stage on the
 * chosen difficulty. Open but uncleared stages that fail PageAreaSelect.LimitCheck show a limit
 * marker. Set then refreshes clear badges, achievement level marks, lock state and line color.
 * OnClickSelect advances the tutorial at certain steps, then asks PageAreaSelect to show the stage
 * details.
 */
using UnityEngine;
using System.Collections.Generic;



[System.Serializable]
public class MapStageUi : MonoBehaviour
{
    [SerializeField]
    public Vector3 zoomPos = new Vector3();

    [SerializeField]
    public int pointindex = 0;

    [SerializeField]
    private UIButton btnSelect;

    [SerializeField]
    private UISprite spriteLine;

    [SerializeField]
    private UILabel labelTitle;

    [SerializeField]
    private UISprite SpriteTitle;

    [SerializeField]
    private UISprite SpriteLimit;

    [SerializeField] 
    private GameObject levelparent;

    [SerializeField]
    private GameObject spriteLock;

    [SerializeField]
    private UISprite SpriteClearHard;

    [SerializeField]
    private UISprite SpriteClearHell;

    [SerializeField]
    public Transform rootboxEffect;

    /// <summary>
    /// Assigned by MapAreaUi.Set to the following point in the same area.
    /// </summary>
    public MapStageUi nextUI;

    // 열린 상태
    public bool open = false;

    public bool Limit = false;
    
    [SerializeField]
    private UISprite[] spriteClearModeOn;

    [SerializeField]
    private List<GameObject> listlevel = new List<GameObject>();

    /// <summary>
    /// Filled by LimitCheck; only the first two entries decide the limit.
    /// </summary>
    public bool[] arResult = new bool[3];

    private Color[] weaponTypeColor = new Color[]
            {
                new Color( 198/255.0f, 0/255.0f,     1f ),
                new Color( 1f,       0/255.0f, 1f ),
                new Color( 1f,       1f,       0/255.0f ),
                new Color( 0/255.0f, 160/255.0f, 1f ),
                new Color( 0/255.0f, 1f,       1f ),
                new Color( 1f,       120/255.0f, 0/255.0f ),
                new Color( 192/255.0f, 161/255.0f, 1f )
            };

    public MapStageUi Set(int iDifficulty, int index)
    {
        // Reset first, so a stage stays closed unless a rule below opens it.
        open = false;

        pointindex = index;
        MapTable.Map mapInfo = MonoSingletone<TableIndex>.Instance.tableMap[pointindex];

        #region 정보 표시 변경용
        if(mapInfo == null)
        {
            // A missing table row returns null before any UI is changed.
            return null;
        }
        labelTitle.text = mapInfo.Name.Convert();
        // The title background is padded around the label, 35 wider and 12 taller.
        SpriteTitle.width = labelTitle.width + 35;
        SpriteTitle.height = labelTitle.height + 12;

        #endregion

        // 클리어한 스테이지 가져오기
        int preOpendIndex = MonoSingletone<PlayInformation>.Instance.GetLastClearedStageNum(iDifficulty);

        // 기본 open ( 1-1 이동 )
        if (pointindex == MonoSingletone<TableIndex>.GInstance.Config.OpenMap)
        {
            // The configured starting map is open before anything is cleared.
            open = true;
        }

        // 클리어 한 스테이지가 있다 입구 처리
        if (preOpendIndex > 0)
		{
            // 다음 단계로 이동
            if (MonoSingletone<TableIndex>.Instance.tableMap[preOpendIndex].NextIndex == pointindex)
			{
                // Once any stage has been cleared, this decision replaces the starting map rule. A
                // stage is open if it is the table successor of the last cleared stage, or if it
                // has been cleared itself.
                open = true;
            }
            else
			{
				open = MonoSingletone<PlayInformation>.Instance.IsClearedStage(iDifficulty, pointindex);
			}

            //출격 제한 레벨 체크 하자
            if(open == true  && MonoSingletone<PlayInformation>.Instance.IsClearedStage(iDifficulty, pointindex)== false) 
            {
	            // Only open, uncleared stages are checked; both of the first two results must be
	            // true for no limit.
	            UISingletone<PageAreaSelect>.Instance.LimitCheck(pointindex, out arResult);

                if (arResult[0] == true && arResult[1] == true)
	            {
		            SpriteLimit.gameObject.SetActive(false);
		            Limit = false;
	            }
	            else // 제한
	            {
		            SpriteLimit.gameObject.SetActive(true);
		            Limit = true;
	            }
            }
            else//안열렸으면 제한표시 끄자
            {
	            SpriteLimit.gameObject.SetActive(false);
	            Limit = false;
            }

        }
        else
		{
            SpriteLimit.gameObject.SetActive(false);
		}

        // The selection effect is hidden here and shown again by OnClickSelect.
        rootboxEffect.gameObject.SetActive(false);

        SetLevel(iDifficulty, index);
        SetOpen(iDifficulty);

        // Stage_BoxColor is indexed by difficulty.
        spriteLine.color = UISingletone<PageAreaSelect>.Instance.Stage_BoxColor[iDifficulty];

        //세팅 완료
        SetSuggest();

        return this;
    }

    void SetSuggest()    // 추천 무기 표시 UI
    {
        Dictionary<WeaponScript.WeaponType, int> VtexPlus = new Dictionary<WeaponScript.WeaponType, int>()
        {
            
            {WeaponScript.WeaponType.Pistol, 4},
            {WeaponScript.WeaponType.MachineGun, 3},
            {WeaponScript.WeaponType.Rifle, 0},
            {WeaponScript.WeaponType.RPG, 2},
            {WeaponScript.WeaponType.ShotGun, 5},
            {WeaponScript.WeaponType.Sniper, 1},
            {WeaponScript.WeaponType.Saw, 6},
            {WeaponScript.WeaponType.None, -1},
        };
    }

    void SetOpen(int iDifficulty)
    {
        // IsOpend reads btnSelect.enabled, so it reflects this call rather than the open field.
        spriteLock.SetActive(open == false);
        btnSelect.enabled = open;
    }

    public bool IsOpend
    {
        get { return btnSelect.enabled; }
    }

    void SetLevel(int iDifficulty, int index)
    {
        for (int idx = 0; idx < 2; idx++)
        {
            // Marker idx shows clearance on difficulty idx + 1, so the two markers cover
            // difficulties 1 and 2 whatever difficulty is being shown.
            if (MonoSingletone<PlayInformation>.Instance.IsClearedStage(idx + 1, index))
                spriteClearModeOn[idx].gameObject.SetActive(true);
            else
                spriteClearModeOn[idx].gameObject.SetActive(false);
        }

        // Only difficulty 1 or 2 can show a badge, and only when this stage is cleared on it: Hard
        // for 1, Hell for 2.
        if (iDifficulty == 1)
        {
            if (MonoSingletone<PlayInformation>.Instance.IsClearedStage(iDifficulty, pointindex))
            {
                SpriteClearHard.gameObject.SetActive(true);
                SpriteClearHell.gameObject.SetActive(false);
            }
            else
            {
                SpriteClearHard.gameObject.SetActive(false);
                SpriteClearHell.gameObject.SetActive(false);
            }
        }
        else if (iDifficulty == 2)
        {
            if (MonoSingletone<PlayInformation>.Instance.IsClearedStage(iDifficulty, pointindex))
            {
                SpriteClearHard.gameObject.SetActive(false);
                SpriteClearHell.gameObject.SetActive(true);
            }
            else
            {
                SpriteClearHard.gameObject.SetActive(false);
                SpriteClearHell.gameObject.SetActive(false);
            }
        }
        else
        {
            SpriteClearHard.gameObject.SetActive(false);
            SpriteClearHell.gameObject.SetActive(false);
        }

        foreach (GameObject go in listlevel)
            go.SetActive(false);

        int level = 0;

        // All level marks start hidden, and they stay hidden when there is no achievement list.
        var list = MonoSingletone<PlayInformation>.Instance.GetClearedStageAchievement(pointindex);
        if (list == null)
            return;

        level = list.Count;

        for (int idx = 0; idx < 3; idx++)
        {
            // The count of cleared achievements lights that many marks, capped at three; two
            // achievements turn on the first two. listlevel needs at least three entries.
            listlevel[idx].SetActive(idx < level);
        }
    }

    public void OnClickSelect()
    {
        if (TutorialManager.instance != null)
        {
            // Tutorial steps 104, 316 and 415 each advance when this point is selected; other
            // steps do nothing here.
            switch (TutorialManager.instance.m_iStep)
            {
                case 104:   //1 - 1 선택
                    TutorialManager.instance.Step_1_5();
                    break;
                case 316:   //1 - 2 선택
                    TutorialManager.instance.Step_3_17();
                    break;
                case 415:   //1 - 3 선택
                    TutorialManager.instance.Step_4_16(); 
                    break;
            }   
        }

        // PageAreaSelect receives the stage before its selection effect turns on.
        UISingletone<PageAreaSelect>.Instance.StageInfo(this);
        rootboxEffect.gameObject.SetActive(true);
    }
}
