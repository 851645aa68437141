/*
 * Renders one achievement or daily mission row and lets the player claim its reward. Set clears
 * the reward label list, records the table index and calls Refresh. Refresh reads the mission row
 * and player progress to pick one of three states, places reward labels at PageMission.vecpos
 * slots and draws the progress bar. Set then moves the collected reward labels into fixed layouts
 * for one, two or three rewards. PageMission.m_bMissionRewardOK is shared by all rows as a pending
 * flag, so only one claim is sent until it is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionSlotUi : MonoBehaviour
{
    [SerializeField]
    private UILabel labelTitle;

    [SerializeField]
    private UILabel labelGold;

    [SerializeField]
    private UILabel labelCash;

    [SerializeField]
    private UILabel labelExp;

    [SerializeField]
    private UILabel labelCount;

    [SerializeField]
    private UISprite spriteIcon;

    [SerializeField]
    private UISprite spriteExp;

    [SerializeField]
    private UISprite background;

    [SerializeField]
    private GameObject objExp;

    [SerializeField]
    private UIButton btnReward;

    [SerializeField]
    private UISprite disable;

    public int index = -1;

    private int posindex = 0;
    
    List<GameObject> m_kListReward = new List<GameObject>();

    public void OnReward()
    {
        // A pending claim from any row blocks this one.
        if (UISingletone<PageMission>.Instance.m_bMissionRewardOK)
            return;

        MonoSingletone<PlayInformation>.Instance.LoginAuthCheck();

        if (AJavaPlugin.R().IsOnline() == true)
        {
            // The flag is set before Reward is requested, so repeated taps during the request are
            // ignored.
            UISingletone<PageMission>.Instance.m_bMissionRewardOK = true;
            MonoSingletone<PlayInformation>.Instance.Reward(index);
        }

        else
        {
            UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_Network_Error"]);
        }
    }

	void Refresh(int iIndex)
    {
        posindex = 0;

        var missionInfo = MonoSingletone<TableIndex>.Instance.tableAchievements[(int)iIndex];

        // Daily missions read their progress with the Day type; all others use None.
        int iValue = MonoSingletone<PlayInformation>.Instance.GetValue(missionInfo, missionInfo.Type == AchievementsTable.Type.Day ? AchievementsTable.Type.Day : AchievementsTable.Type.None);
        // Operate compares progress with the target using the mission's condition. Complete and
        // claimable shows the reward button, complete but not claimable shows the disabled
        // overlay, and incomplete shows the progress group.
        bool bIsOk = MonoSingletone<PlayInformation>.Instance.Operate(iValue, missionInfo.Value, missionInfo.Condition);
        bool bIsCanReward = MonoSingletone<PlayInformation>.Instance.IsRewardActive(iIndex);
        spriteIcon.spriteName = missionInfo.Icon;

        if (bIsOk == true)
        {
            if (bIsCanReward == true)
            {
                btnReward.gameObject.SetActive(true);
                objExp.gameObject.SetActive(false);
                disable.gameObject.SetActive(false);
            }
            else
            {
                btnReward.gameObject.SetActive(false);
                objExp.gameObject.SetActive(false);
                disable.gameObject.SetActive(true);
            }
        }
        else
        {
            btnReward.gameObject.SetActive(false);
            objExp.gameObject.SetActive(true);
            disable.gameObject.SetActive(false);
        }

        labelTitle.text = missionInfo.Desc.Convert();

        if (missionInfo.RewardGold > 0)
        {
            labelGold.gameObject.SetActive(true);
            // Each shown reward takes the next vecpos slot, in the order gold, exp, cash, and is
            // added to m_kListReward for the layout step in Set.
            labelGold.transform.localPosition = UISingletone<PageMission>.Instance.vecpos[posindex];
            labelGold.text = missionInfo.RewardGold.ToString();
            ++posindex;

            m_kListReward.Add(labelGold.gameObject);
        }
        else
        {
            labelGold.gameObject.SetActive(false);
        }

        if(missionInfo.RewardExp > 0)
        {
            labelExp.gameObject.SetActive(true);
            labelExp.transform.localPosition = UISingletone<PageMission>.Instance.vecpos[posindex];
			labelExp.text = missionInfo.RewardExp.ToString();
            ++posindex;

            m_kListReward.Add(labelExp.gameObject);
        }
        else
        {
            labelExp.gameObject.SetActive(false);
        }

        if (missionInfo.RewardCash > 0)
        {
            // Cash is placed only when a vecpos slot is left, and it does not advance posindex
            // because it is the last reward.
            if (posindex < UISingletone<PageMission>.Instance.vecpos.Length)
            {
                labelCash.gameObject.SetActive(true);
                labelCash.transform.localPosition = UISingletone<PageMission>.Instance.vecpos[posindex];
                labelCash.text = missionInfo.RewardCash.ToString();

                m_kListReward.Add(labelCash.gameObject);
            }
        }
        else
        {
            labelCash.gameObject.SetActive(false);
        }

        labelCount.text = string.Format("{0}/{1}",iValue, missionInfo.Value);

        // Zero progress hides the bar. Otherwise the width scales with integer math: a background
        // of 300 with progress 4 of 10 gives 120.
        if (iValue == 0)
        {
            spriteExp.gameObject.SetActive(false);
        }
        else
        {
            spriteExp.width = background.width * iValue / missionInfo.Value;
            spriteExp.gameObject.SetActive(true);
        }
    }


    public void Set(int i_index = 0)
    {
        // Refresh only appends to the list, so it is cleared first.
        m_kListReward.Clear();
		
        index = i_index;

        Refresh(i_index);

        // Fixed x positions override the vecpos placement: one reward at -50, two at -113 and 36,
        // three at -192, -42 and 106, all at y -26.8. Any other count keeps the vecpos positions.
        if(m_kListReward.Count == 1)
        {
            m_kListReward[0].transform.localPosition = new Vector3(-50.0f, -26.8f, 0f);
        }
        else if (m_kListReward.Count == 2)
        {
            m_kListReward[0].transform.localPosition = new Vector3(-113.0f, -26.8f, 0f);
            m_kListReward[1].transform.localPosition = new Vector3(36.0f, -26.8f, 0f);
        }
        else if (m_kListReward.Count == 3)
        {
            m_kListReward[0].transform.localPosition = new Vector3(-192.0f, -26.8f, 0f);
            m_kListReward[1].transform.localPosition = new Vector3(-42.0f, -26.8f, 0f);
            m_kListReward[2].transform.localPosition = new Vector3(106.0f, -26.8f, 0f);
        }
    }
}
