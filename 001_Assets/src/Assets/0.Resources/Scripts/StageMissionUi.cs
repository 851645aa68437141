/*
 * Shows one stage mission line: its description text and a clear mark that the caller turns on or
 * off.
 */
using UnityEngine;

[System.Serializable]
public class StageMissionUi : MonoBehaviour 
{
	[SerializeField]
	private UILabel 	labelMission = null;
	[SerializeField]
	private UISprite 	spriteClear = null;

	public void SetDesc( string desc )
	{
		labelMission.text = desc;
	}

	public void SetClear( bool clear )
	{
		spriteClear.gameObject.SetActive( clear );
	}
}
