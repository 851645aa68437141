/*
 * Drives a dialogue box with a portrait, speaker name and text that types out one character at a
 * time, faded in and out by alpha curves. StartTypeEffect begins typing through CoStartTypeEffect.
 * The first OK press jumps to the full text, and a second press finishes the line: it flags
 * IsDialogCompletion after a short delay and, on certain tutorial steps, schedules the next
 * tutorial call. Show runs CoAlphaEffect, which sets m_bDialogEventActive, and DialogCompletion
 * clears it.
 */
using UnityEngine;
using System.Collections;


public class Dialog : UISingletone<Dialog>
{

    #region public


    /// <summary>
    /// Member names double as resource file names under Ui/Portrait and, with underscores turned
    /// into spaces, as the NPC label text, so renaming one changes both.
    /// </summary>
    public enum ePortraitKind
    {
        Techsmith_314,
        Arphaun,
        Aeron,
        Brandon,
        Brother,
        Commander_Murphy,
        Emmera,
        The_Father,
        Jessica,
        Lucious,
        Maxim,
        Mechanic,
        The_Mother,
        Murmur,
        Rorke,
        Ser_Sing,
        The_Sister,
        Soldier,
        User,
        Raymond_Baker //레이먼드
        
    }

    #endregion

    public string TextContents
    {
        get;
        private set;
    }
    public float TypeEffectSpeed
    {
        get;
        private set;
    }

    public ePortraitKind Portrait
    {
        set
        {
            // The enum name picks the texture. A missing file leaves the portrait texture null.
            Texture2D tex = Resources.Load("Ui/Portrait/" + value.ToString()) as Texture2D;
            imgPortrit.mainTexture = tex;
        }
    }
    public string Name
    {
        set
        {
            labelName.text = value;
        }
    }
    public string Text
    {
        set
        {
            labelText.text = value;
        }
    }
    public ePortraitKind NpcName
    {
        set
        {
            // For example, Commander_Murphy is shown as "Commander Murphy".
            labelNpcName.text = value.ToString().Replace("_", " ");
        }
    }
    public bool IsDialogCompletion
    {
        get;
        private set;
    }
    public bool IsAlphaEffect
    {
        get;
        private set;
    }

    [SerializeField] private UILabel        labelText = null;
    [SerializeField] private UILabel        labelName = null;
    [SerializeField] private UILabel        labelNpcName = null;
    [SerializeField] private UIButton       btonOk = null;
    [SerializeField] private UITexture      imgPortrit = null;
    [SerializeField] private AnimationCurve curveShow = null;
    [SerializeField] private AnimationCurve curveHide = null;

    UIPanel panel = null;
    /// <summary>
    /// OkMethod sets this to make the typing loop break and show all text. CoStartTypeEffect also
    /// sets it when typing ends, which lets the next OK press complete the dialogue.
    /// </summary>
    bool m_bShowAll = false;

    public  bool m_bDialogEventActive;

    private void Init()
    {
        EventDelegate tEvent = new EventDelegate(this, "OkMethod");
        EventDelegate.Add(btonOk.onClick, tEvent);
    }
    public void StartTypeEffect(string strText,float speed)
    {
        CancelInvoke("DialogCompletion");
        StopCoroutine("CoStartTypeEffect");

        Text = string.Empty;
        TextContents = strText;
        TypeEffectSpeed = speed;
        IsDialogCompletion = false;
        StartCoroutine(CoStartTypeEffect());
    }

    IEnumerator CoAlphaEffect(bool isShow,float multiTime = 1)
    {
        float startTime = Time.time;
        panel = GetComponent<UIPanel>();
        IsAlphaEffect = true;
        m_bDialogEventActive = true;

        // The fade always lasts three seconds of game time. multiTime only scales the curve time
        // read per sample, so with 3 it reads curve time 0 to 9 within those three seconds.
        while (Time.time - startTime < 3)
        {
            float value = isShow ? curveShow.Evaluate((Time.time - startTime) * multiTime) : curveHide.Evaluate((Time.time - startTime) * multiTime);
            panel.alpha = value;
            yield return new WaitForSeconds(0.01f);
        }
        IsAlphaEffect = false;
        if (!isShow)
        {
            // Only a finished fade-out hides the dialog. A fade-in leaves IsShow as Show set it.
            IsShow = false;
        }
    }

    IEnumerator CoStartTypeEffect()
    {
        m_bShowAll = false;
        // Shows prefixes of length 0 to Length - 1, one per TypeEffectSpeed wait, and the final
        // assignment adds the last character, so "Hi" goes "", "H", "Hi".
        for (int loop = 0; loop < TextContents.Length; loop++)
        {
            if(m_bShowAll)
            {
                break;
            }
            Text = TextContents.Substring(0, loop);
            yield return new WaitForSeconds(TypeEffectSpeed);
        }
        m_bShowAll = true;
        Text = TextContents;
    }

    public void OkMethod()
    {
        // A press during typing only requests the full text, which the coroutine applies on its
        // next step.
        if (m_bShowAll == false)
        {
            m_bShowAll = true;
            return;
        }
        StopCoroutine("CoStartTypeEffect");
        Text = TextContents;
        IsAlphaEffect = false;
        // IsDialogCompletion turns true 0.1 seconds later, through DialogCompletion.
        Invoke("DialogCompletion",0.1f);

        // On tutorial steps 106, 318 and 417, the matching tutorial method runs after 1, 5 or 1
        // seconds.
        if (TutorialManager.instance != null)
        {
            if (TutorialManager.instance.m_iStep == 106)
            {
                Invoke("Tutorial_Step_2_1", 1.0f);
            }

            if (TutorialManager.instance.m_iStep == 318)
            {
                Invoke("Tutorial_Step_3_19", 5.0f);
            }

            if (TutorialManager.instance.m_iStep == 417)
            {
                Invoke("Tutorial_Step_4_18", 1.0f);
            }
        }
    }

    void DialogCompletion()
    {
        
        IsDialogCompletion = true;
        m_bDialogEventActive = false;

    }


    void Tutorial_Step_2_1()
    {
        TutorialManager.instance.Step_2_1();
    }
    void Tutorial_Step_3_19()
    {
        TutorialManager.instance.Step_3_19();
    }
    void Tutorial_Step_4_18()
    {
        TutorialManager.instance.Step_4_18();
    }

    public void Show(bool isShow )
    {
        // Stopping every coroutine ends both typing and any running fade. An interrupted fade
        // leaves IsAlphaEffect true, so the new fade reads its curve three times as fast.
        StopAllCoroutines();
        if(isShow)
        {
            // Showing marks the dialog shown before fading in. Hiding clears IsShow only once the
            // fade-out coroutine ends.
            IsShow = true;
        }
        StartCoroutine(CoAlphaEffect(isShow, IsAlphaEffect ? 3 : 1));

        
    }
}
