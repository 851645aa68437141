/*
 * Keeps timed skill effects, each with two countdowns: a validity time, and a life time that
 * normally runs longer. Create shortens and rounds the life time using the player's CoolTime
 * ability, then registers the instance in the shared static list. UpdateTime, called with an
 * elapsed time, ticks every registered instance. It flags an instance disabled once its validity
 * time drops below zero and destroyed once its life time does, then drops destroyed ones. Ability
 * elements read IsDisable to expire their modifiers.
 */
using UnityEngine;
using System.Collections.Generic;
// 쿨타임시간의 정보. 호출한 Skill에서 이 정보에 따라 기능을 완료함.
public class Cooltime
{
    /// <summary>
    /// Built with the constructor rather than Create, so it never enters listCooltime and
    /// UpdateTime never disables it; modifiers that point here never expire through IsDisable.
    /// </summary>
    public static Cooltime Null = new Cooltime(0f, 0f);

    private float timeValid = 0;            // Skill 유효시간.
    private float timeLife = 0;             // Skill 캐릭터 퍼포먼스.

    public float TimeValid { get { return timeValid; } }

    public float TimeLife { get { return timeLife; } }

    private bool isDisable;
    public bool IsDestroy { get { return isDestroy; } }

    private bool isDestroy;
    public bool IsDisable { get { return isDisable; } }

    public Cooltime(float timeValid, float timeLife)
    {
        this.timeValid = timeValid;
        this.timeLife = timeLife;
    }

    public void DestroyState()
    {
        isDestroy = true;
        timeLife = 0;
    }

    public void DisableState()
    {
        isDisable = true;
        timeValid = 0;
        // Each disabled instance is kept in listRemoveCooltime until Clear empties it.
        listRemoveCooltime.Add(this);
    }

    static public List<Cooltime> listCooltime = new List<Cooltime>();
    static public List<Cooltime> listRemoveCooltime = new List<Cooltime>();

    static public Cooltime Create(float timeValid, float timeLife)
    {
        // Only the life time is scaled, then rounded to the nearest whole number: life 10 with
        // CoolTime result 0.2 gives 10 - 2 = 8, and 8 + 0.5 truncates to 8; life 7.6 gives 8.1,
        // which truncates to 8.
        timeLife -= timeLife * MonoSingletone<PlayerAbility>.Instance[Ability.Kind.CoolTime].Resultf;
        timeLife = (int)(timeLife + 0.5f);
        Cooltime cooltime = new Cooltime(timeValid, timeLife);
        listCooltime.Add(cooltime);
        return cooltime;
    }

    static public void UpdateTime(float delta)
    {
        if (listCooltime.Count <= 0)
            return;

        // DisableState writes to listRemoveCooltime, not to this list, so the foreach is not
        // disturbed; removal from this list waits until after the loop.
        foreach (Cooltime element in listCooltime)
        {
            if (!element.isDisable)
            {
                element.timeValid -= delta;
                if (element.timeValid < 0)
                    element.DisableState();
            }

            if (!element.isDestroy)
            {
                element.timeLife -= delta;
                if (element.timeLife < 0)
                    element.DestroyState();
            }
        }

        // Disabled but not yet destroyed instances stay here so their life time keeps counting
        // down.
        listCooltime.RemoveAll(data => data.IsDestroy == true);
    }

    static public void Clear()
    {
        listRemoveCooltime.Clear();
    }
}
