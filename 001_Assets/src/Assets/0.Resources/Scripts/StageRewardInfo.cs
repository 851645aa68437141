/*
 * Writes a text summary of one achievement into a label, made of its clear state, index and
 * description plus its positive rewards when isReward is set, and always hides the sprite.
 */
using UnityEngine;

public class StageRewardInfo : MonoBehaviour 
{
	[SerializeField]
	private UILabel labelStageInfo = null;
	[SerializeField]
	private UISprite spriteInfo = null;

	public void Set( AchievementsTable.Achievements data, bool isClear, bool isReward )
	{
		if ( data == null ) 
		{
			labelStageInfo.text 	= string.Empty;
			spriteInfo.enabled 		= false;
			return;
		}

		// Cleared and rewarded both count as "(Clear)"; index 3 then reads "(Clear)[3](desc)".
		labelStageInfo.text 		= string.Format ( "{0}[{1}]({2})", ( isClear || isReward ) ? "(Clear)" : "(NotYet)", data.Index, data.Desc );

		if ( isReward ) 
		{
			string rewardDesc       = "\n";

			// All rewards above zero are appended on one added line, each with its own leading
			// spaces; zero or negative values are left out.
			if ( data.RewardCash > 0 ) 
			{
				rewardDesc += "   보석:" + data.RewardCash;
			}
			if ( data.RewardExp > 0 ) 
			{
				rewardDesc += "    경험치:" + data.RewardExp;
			}
			if ( data.RewardGold > 0) 
			{
				rewardDesc += "   골드:" + data.RewardGold;
			}
			if ( data.RewardItem > 0) 
			{
				rewardDesc += "   아이템:" + data.RewardItem;
			}

			labelStageInfo.text     += rewardDesc;
		}

		spriteInfo.enabled = false;
	}
}
