/*
 * Shows one achievement row with a success or fail mark and its converted description text.
 */
using UnityEngine;

public class ResultRewardIcon : MonoBehaviour 
{
	[SerializeField]
	private UISprite spriteSuccess = null;
	[SerializeField]
	private UISprite spriteFail = null;
	[SerializeField]
	private UILabel labelDesc = null;

	public bool IsRewardAction { set {} }

	public void RewardAction( float delayTime )
	{
		IsRewardAction = true;
	}

	public void Set( AchievementsTable.Achievements achievmentData, bool isCleared, bool isReward )
	{
		bool boolean = true;
		// Exactly one of the two marks is shown, and isCleared alone decides which.
		spriteSuccess.enabled 	= boolean == isCleared;
		spriteFail.enabled 		= isCleared == false;
		
		// A null achievement still sets the marks but blanks the description.
		if ( achievmentData == null ) 
		{
			labelDesc.text = string.Empty;
			return;
		}

		labelDesc.text = achievmentData.Desc.Convert();
	}	
}
