/*
 * Drives a skill button that shows a name, an icon and the remaining cooldown. CoolTimeStart runs
 * a coroutine that follows a Cooltime object through two phases. While IsDisable is false, the
 * icon's colour pulses and the collider is off, so the button can't be pressed. After that, the
 * icon turns gray, the label shows whole seconds left and the gauge drains from full until
 * IsDestroy. Then the button is re-enabled and the active marker is hidden. Awake must run before
 * CoolTimeStart, because it caches the collider the coroutine toggles.
 */
using UnityEngine;
using System.Collections;

public class BtnSkill : MonoBehaviour {

    public UILabel  labelSkillName;
    public UILabel  labelCoolTime;

    public UISprite spriteIcon;
    public UISprite spriteGauge;
    public UISprite spriteActive;

    public SkillKind    SkilKind { get; set; }
    public SkillTable.SkillDataElement SkilData { get; set; }

    public string SkillName {
        set{ labelSkillName.text = value;}
    }
    public int CoolTime {
        set { 
            labelCoolTime.text = value.ToString();
            if(value == 0) {
                labelCoolTime.gameObject.SetActive(false);
            }
            else {
               labelCoolTime.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// The assigned string is ignored; setting this property only hides the cooldown label, which
    /// CoCoolTime does at its start.
    /// </summary>
    public string CoolTimes {
        set { 
            labelCoolTime.gameObject.SetActive(false);
        }
    }

    public string IconSprite {
        set {
            spriteIcon.spriteName = value;
			var button = GetComponent<UIButton>();
			button.hoverSprite   = value;
			button.normalSprite  = value;
			button.pressedSprite = value;
        }
    }

    public UIButton BtnComponent {
        get {
            return GetComponent<UIButton>();
        }
    }
    
    Collider  collider;
    public Collider Collider {
        get {
            return collider;
        }
    }

	void Awake() {
        collider = GetComponent<Collider>();
        spriteActive.gameObject.SetActive(false);
	}
    public void CoolTimeStart(Cooltime cooltime) {
        StartCoroutine(CoCoolTime(cooltime));
        spriteActive.gameObject.SetActive(true);
    }
    IEnumerator CoCoolTime(Cooltime cooltime) {
        collider.enabled = false;
        CoolTimes = string.Empty;
        float startTime = Time.time;
        while(!cooltime.IsDisable) {
            // The absolute value of sin(2t) swings between 0 and 1 about every 1.57 s; at t =
            // 0.785 s it reaches 1, so the icon is fully white.
            float ratio = Mathf.Sin((Time.time - startTime)*2);

            spriteIcon.color = Color.Lerp(new Color(0 ,213,255), Color.white,ratio < 0 ? -ratio : ratio);
            yield return new WaitForSeconds(0.01f);
        }

        // The TimeLife left when the first phase ends counts as the full duration, so the gauge
        // starts at 1; with 8 s at that point and 2 s left, fillAmount is 0.25.
        float coolTimeMax = cooltime.TimeLife;
        spriteIcon.color = Color.gray;
        while(!cooltime.IsDestroy) {
            spriteIcon.color = Color.gray;
            // The cast truncates, so 2.9 seconds left shows as 2.
            CoolTime = (int)cooltime.TimeLife;
            spriteGauge.fillAmount = (cooltime.TimeLife)/coolTimeMax;
            yield return new WaitForSeconds(0.1f);
        }
        spriteGauge.fillAmount = 0;
        collider.enabled = true;
        spriteIcon.color = Color.white;
        spriteActive.gameObject.SetActive(false);
    }
}
