/*
 * Shows a floating damage number built from per-character sprites, with an optional head-shot or
 * critical marker, then plays a tween group and hides itself. A caller sets Damage, CriticalDamage
 * or HeadDamage. That setter lays out the characters through RefreshDamage and picks the tween
 * group. The caller then calls Play, which reads that group, so the setter must come first. The
 * root is hidden from Awake until Play, and OnFinished, scheduled by Play, hides it again.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageUi : MonoBehaviour {
    [SerializeField] GameObject rootNumbers     = null;
    [SerializeField] List<UISprite>     spriteDamage    = null;
    [SerializeField] UISprite   spriteHeadShot  = null;
    [SerializeField] UISprite   spriteCritical  = null;
    [SerializeField] public bool isEnableNumber = false;
    [SerializeField] public string spritePrefix;
    [SerializeField] public int spellWidth;

    /// <summary>
    /// Tweeners found on rootNumbers itself in Awake. Play starts only those whose tweenGroup
    /// equals selectedGroup.
    /// </summary>
    List<UITweener> tWeens = null;
    /// <summary>
    /// 0 for normal and critical hits, 1 for head shots.
    /// </summary>
    int     selectedGroup = 0;

    public bool IsEnabled {
        get {
            return rootNumbers.activeSelf;
        }
        set {
            rootNumbers.SetActive( value );
        }
    }

    public int Damage {
        set {
            RefreshDamage( value );
            spriteHeadShot.enabled = false;
            spriteCritical.enabled = false;
            selectedGroup = 0;
        }
    }

    public int CriticalDamage {
        set {
            RefreshDamage( value );
            spriteHeadShot.enabled = false;
            spriteCritical.enabled = true;
            selectedGroup = 0;
        }
    }

    public int HeadDamage {
        set {
            RefreshDamage( value );
            spriteHeadShot.enabled = true;
            spriteCritical.enabled = false;
            selectedGroup = 1;
        }
    }

    void Awake() {
        IsEnabled = false;
        tWeens = new List<UITweener>( rootNumbers.GetComponents<UITweener>() );
    }

    public void Play() {
        IsEnabled = true;

        foreach( UITweener tWeen in tWeens ) {
            if( tWeen.tweenGroup != selectedGroup )
                continue;

            tWeen.enabled = true;
            tWeen.ResetToBeginning();
            tWeen.PlayForward();
            // Cancelling before each Invoke leaves a single pending OnFinished, one second after
            // the matching tweens start. If no tween matches the group, none is scheduled and the
            // root stays visible.
            CancelInvoke( "OnFinished" );
            Invoke( "OnFinished", 1.0f );
        }
    }

    public void DisableDamages() {
        for( int loop = 0; loop < spriteDamage.Count; ++loop ) {
            spriteDamage[loop].enabled = false;
        }
    }

    public void RefreshDamage( int Count ) {
        if( isEnableNumber == false ) {
            DisableDamages();
            return;
        }

        // The value is negated before printing, so 25 becomes "-25" and the minus sign gets its
        // own sprite.
        string tDamage = (-Count).ToString();
        int fullDamageCount = spellWidth * spriteDamage.Count;
        int damageCount = 0;

        for( int loop = 0; loop < spriteDamage.Count; ++loop ) {
            if( loop < tDamage.Length ) {
                spriteDamage[loop].enabled = true;
                // Sprites are filled from the end of the string. For "-25", index 0 shows 5, index
                // 1 shows 2 and index 2 shows the minus. Characters beyond the sprite count are
                // dropped from the front.
                spriteDamage[loop].spriteName = spritePrefix + tDamage[ tDamage.Length - 1 - loop ];
                damageCount += spellWidth;
            } else {
                spriteDamage[loop].enabled = false;
            }
        }

        // Shifts the parent left by half the unused width, using integer division. With spellWidth
        // 20 and five sprites, "-25" gives (100 - 60) / 2, so x = -20, always at height 50.
        spriteDamage[ 0 ].transform.parent.localPosition = new Vector3( -( ( fullDamageCount - damageCount ) / 2 ), 50, 0 );
    }

    public void OnFinished() {
        IsEnabled = false;
    }
}
