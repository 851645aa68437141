/*
 * Health bar that floats above a linked zombie. Set fills it to current/max and shows it, and Play
 * restarts its tweens and hides it again one second later. A coroutine started in Start moves the
 * bar every 0.02 s to the zombie's screen position.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpProcess : MonoBehaviour
{
    [SerializeField]
    UISprite spriteForward;
    [SerializeField]
    UISprite spriteBg;

    List<UITweener> tWeens;

    public Transform RootParent { get; set; }

    public ZombieBase LinkZombie { get; set; }

    public void Set(int current, int max)
    {
        // Float division, so 30 of 120 gives 0.25.
        spriteForward.fillAmount = (float)current / max;
        IsEnabled = true;
    }

    public void Play()
    {
        IsEnabled = true;
        foreach (var a in tWeens)
        {
            a.enabled = true;
            a.ResetToBeginning();
            a.PlayForward();
            // Cancelling first means repeated Play calls push the hide back to one second after
            // the latest call instead of stacking.
            CancelInvoke("OnFinished");
            Invoke("OnFinished", 1.0f);
        }
    }

    void Awake()
    {
        IsEnabled = false;
        tWeens = new List<UITweener>(spriteForward.GetComponents<UITweener>());
        tWeens.AddRange(spriteBg.GetComponents<UITweener>());
    }
    void Start()
    {
        StartCoroutine(Position());
    }
    System.Collections.IEnumerator Position()
    {
        while (true)
        {
            if (IsEnabled && (LinkZombie != null) && (null != Camera.main))
            {
                // The world point above the zombie (NaviHeight plus 0.3) is projected onto the
                // main camera's screen, z is dropped, and the result is mapped back into the UI
                // camera's world.
                Vector3 positionBone = Camera.main.WorldToScreenPoint(LinkZombie.transform.position + Vector3.up * (LinkZombie.NaviHeight + 0.3f));
                positionBone.z = 0;
                Vector3 positionUi = UICamera.currentCamera.ScreenToWorldPoint(positionBone);
                transform.position = positionUi;
            }
            yield return new WaitForSeconds(0.02f);
        }
    }
    public bool IsEnabled
    {
        get { return spriteForward.enabled; }
        set
        {
            spriteForward.enabled = value;
            spriteBg.enabled = value;
        }
    }
    public void OnFinished()
    {
        IsEnabled = false;
        LinkZombie.LinkHpProcess = null;
    }
}
