/*
 * Full-screen sprite overlay with three alpha tweens: a configurable fade in or out, a damage
 * flash and a debuff flash of given length.
 */
using UnityEngine;

public class FadeUi : UISingletone<FadeUi>
{
    #region public

    public UISprite          Sprite;
    public TweenAlpha   tweenAlpha = null;
    public TweenAlpha   tweenDamageAlpha = null;
    public TweenAlpha   tweenDebuffAlpha = null;

    #endregion

    public void Fade(bool isInout, float duration)
    {
        IsShow = true;
        Sprite.enabled = true;
        if (isInout)
        {
            // Fading in leaves the sprite enabled. Only fading out schedules Hide.
            tweenAlpha.from = 0;
            tweenAlpha.to = 1;
            tweenAlpha.duration = duration;
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
        }
        else
        {
            tweenAlpha.from = 1;
            tweenAlpha.to = 0;
            tweenAlpha.duration = duration;
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
            // Hide runs half a second after the tween's duration, for example 1.5 seconds for a
            // duration of 1.
            Invoke("Hide", duration + 0.5f);
        }
    }
    public void Damage()
    {
        tweenDamageAlpha.enabled = true;
        tweenDamageAlpha.ResetToBeginning();
        tweenDamageAlpha.PlayForward();
    }

    public void Debuff(float time)
    {
        tweenDebuffAlpha.enabled = true;
        tweenDebuffAlpha.ResetToBeginning();
        // Duration is set on each call before playing, so every debuff flash lasts the time passed
        // in.
        tweenDebuffAlpha.duration = time;
        tweenDebuffAlpha.PlayForward();
    }

    public void Hide()
    {
        Sprite.enabled = false;
    }
}
