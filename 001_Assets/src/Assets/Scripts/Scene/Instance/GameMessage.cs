/*
 * Shows a game message on a label and plays an entrance tween chosen by an effect value. Show sets
 * the text, marks the panel shown, and schedules HideAfterTime to clear the shown flag after the
 * given seconds.
 */
using UnityEngine;
/// =======================================================================================
/// Class : GameMessage
/// Desc : 게임의 메시지를 출력 합니다.
/// =======================================================================================
public class GameMessage : UISingletone<GameMessage> 
{
    public UILabel LabelText;
	public TweenAlpha alphaFlash ;
	public TweenScale  tweenScale ;
    public string Text
    {
        get { return LabelText.text; }
        set { LabelText.text = value; }
    }
	
	public void Show(string text, float duration)
    {
        Text = text;
        // Invoke finds the method by its string name, so renaming HideAfterTime means changing
        // this string as well.
        Invoke("HideAfterTime", duration);
        IsShow = true;
    }
	
	public void TweenStart(EventZombieGenerate.Effect effect, float duration)
	{
		UITweener tweener = null;
		switch ( effect )
		{
		case EventZombieGenerate.Effect.AlphaFlash:
			tweener = alphaFlash;
			break;
		// ScaleAppear and None force full alpha so the label is visible without a fade; None also
		// restores unit scale and plays no tween.
		case EventZombieGenerate.Effect.ScaleAppear:
			{
				LabelText.alpha = 1 ;
				tweener = tweenScale;
			}
			break;
		case EventZombieGenerate.Effect.None:
			{
				LabelText.alpha = 1 ;
				transform.localScale = Vector3.one;
			}
			break;
		}
		
		// The passed duration overrides the tween's own, and the tween restarts from its start so
		// a repeated message animates again.
		if ( tweener != null )
		{
			tweener.duration = duration ;
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}
	}

    void HideAfterTime()
    {
        IsShow = false;
    }
}
