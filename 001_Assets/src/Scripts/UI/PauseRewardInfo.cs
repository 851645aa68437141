// 일시정지 화면에서 보여지는 보상 정보
using UnityEngine;

public class PauseRewardInfo : MonoBehaviour
{
    [SerializeField]
    private UISprite spriteIcon;        // 보상 보여지기 전에 표시되는 Icon
    [SerializeField]
    private UISprite spriteCheck;
    [SerializeField]
    private UILabel labelDesc;          // 보상 정보
    [SerializeField]
    private UILabel labelState;         // 보상 상태 정보
    [SerializeField]
    private UISprite spriteClearMark;   // 달성했을때 VFX
    [SerializeField]
    private UISprite spriteNormalMark;

    private bool bTimeMission;

    /// <summary>
    /// Fills one reward row for the pause screen. Null data blanks both labels and both sprites and
    /// returns, leaving the clear and normal marks as they were.
    /// </summary>
    public void Set(AchievementsTable.Achievements data, bool isClear)
    {
        if (data == null)
        {
            labelDesc.text = string.Empty;
            labelState.text = string.Empty;

            spriteIcon.enabled = false;
            spriteCheck.enabled = false;
            return;
        }

        // The icon hides once the row is cleared. The check sprite shows when the stage record
        // meets the condition but the row isn't cleared yet.
        spriteIcon.enabled = !isClear;

        // Progress is read with the Stage type.
        int recordData = MonoSingletone<PlayInformation>.Instance.GetValue(data, AchievementsTable.Type.Stage);
        var issuccess = MonoSingletone<PlayInformation>.Instance.Operate(recordData, data.Value, data.Condition);
        spriteCheck.enabled = issuccess && !isClear;

        if (isClear)
        {
            labelState.text = StringTableExtensionClass.Convert(StringTable.Instance["UIL_Finish"]);
            // Both marks are optional and are changed only when both are assigned.
            if (spriteClearMark != null && spriteNormalMark != null)
            {
                spriteClearMark.gameObject.SetActive(true);
                spriteNormalMark.gameObject.SetActive(false);
            }
        }
        else
        {
            // GetTextState may toggle the marks for count actions, but the block below sets them
            // again afterwards, so its choice wins.
            labelState.text = GetTextState(data, recordData, issuccess);
            if (spriteClearMark != null && spriteNormalMark != null)
            {
                // SpendTime rows follow the Operate result. All other actions mark clear once
                // recordData reaches data.Value, whatever the Condition.
                if (data.Action == AchievementsTable.Action.SpendTime)
                {
                    if (issuccess && !isClear)
                    {
                        spriteClearMark.gameObject.SetActive(true);
                        spriteNormalMark.gameObject.SetActive(false);
                    }
                    else
                    {
                        spriteClearMark.gameObject.SetActive(false);
                        spriteNormalMark.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (recordData >= data.Value)
                    {
                        spriteClearMark.gameObject.SetActive(true);
                        spriteNormalMark.gameObject.SetActive(false);
                    }
                    else
                    {
                        spriteClearMark.gameObject.SetActive(false);
                        spriteNormalMark.gameObject.SetActive(true);
                    }
                }
            }
        }

        // The NGUI color prefix greys out cleared rows with [808080] and shows the others in
        // white.
        labelDesc.text = string.Format("{0}{1}", isClear ? "[808080]" : "[ffffff]", StringTableExtensionClass.Convert(data.Desc));
    }

    public string GetTextState(AchievementsTable.Achievements data, int recordData, bool issuccess)
    {
        switch (data.Action)
        {
            case AchievementsTable.Action.HitPoint:
            case AchievementsTable.Action.WeaponKill:
            case AchievementsTable.Action.MonsterKill:
            case AchievementsTable.Action.BarrelKill:
                if (recordData >= data.Value)
                {
                    if (spriteClearMark != null && spriteNormalMark != null)
                    {
                        spriteClearMark.gameObject.SetActive(false);
                        spriteNormalMark.gameObject.SetActive(true);
                    }
                }
                return string.Format("{0}/{1}", recordData, data.Value);

            case AchievementsTable.Action.NewClearStage:
            case AchievementsTable.Action.ClearStage:
                // Stage-clear actions show the Finish or NotFinish string according to the Operate
                // result.
                return issuccess ? StringTableExtensionClass.Convert(StringTable.Instance["UIL_Finish"]) : StringTableExtensionClass.Convert(StringTable.Instance["UIL_NotFinish"]);

            case AchievementsTable.Action.SpendTime:
                // Value is in seconds. Example: 125 gives 02:05, shown after the current timer
                // string as "<timer>/02:05".
                return string.Format("{0}/{1:D2}:{2:D2}", UISingletone<GameTopTime>.Instance.TimeString, data.Value / 60, data.Value % 60);

            default:
                return string.Format("{0}/{1}", recordData, data.Value);
        }
    }
}
