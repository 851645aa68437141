/*
 * Drives one combat unit as a coroutine state machine built on NaviMan. ChangeState stops every
 * running coroutine and starts the one matching the new state, while Strucked is handled inline as
 * damage and replaces the routine only when the hit stuns, knocks down, kills or drops health
 * below 30 percent. Patrol and SearchTarget poll for an enemy within SearchRange, CloseToTarget
 * walks to a free slot around the target, and Attack aims and strikes until the target dies, moves
 * out of reach or the aim drifts. Coroutines hand over by calling ChangeState themselves, and the
 * unit registers with GuyManager on Start and leaves it on death.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 3D Rotuine 네비게이션
/// </summary>
public class SampleNavagation : NaviMan
{
    public bool IsDebug = false;

    public AnimationClip Walk;
    public AnimationClip Run;
    public AnimationClip Idle;
    public AnimationClip Attack1;
    public AnimationClip Strucked;
    public AnimationClip Stuned;
    public AnimationClip Die;
    public AnimationClip Avoid;
    public AnimationClip Down;

    private int TimeCount;
    private Vector3 closeToDirection;
    private Vector3 currentDirection;

    /// <summary>
    /// Number of far-away repath attempts CloseToTarget allows on an assigned slot before releasing
    /// it; with 5, the slot is released on the sixth attempt.
    /// </summary>
    public int RefindCount = 5;
    public float TurnSpeed = 2f;
    public float CloseRange = 24.0f;
    /// <summary>
    /// Base delay in seconds that is folded into most waits; Berserker halves it, which speeds up
    /// every loop that uses it.
    /// </summary>
    public float AgilityDelay = 0.5f;

    /// <summary>
    /// Compared against the values of SqrDistance and SqrBodyDistance, and added twice to the
    /// target's SqlLength to form the attack reach.
    /// </summary>
    private readonly float AttackRange = 1.0f;
    /// <summary>
    /// Seconds over which Berserker grows the model to 1.3 times its scale.
    /// </summary>
    public float KeepTime = 0.5f;
    /// <summary>
    /// Init runs before Patrol starts, and registration makes the unit visible to GuyManager
    /// lookups such as FindShortRangeGuy.
    /// </summary>
    void Start()
    {
        Init();
        ChangeState(NaviState.Patrol);
        GuyManager.Instance.AddGuy(this);
    }

    //! newState로 바꾸어준다
    //! 여기에서 State가 바뀜을 알려준다.
    public override void ChangeState(NaviState newState, NaviArgument data = null)
    {
        // A hit does not call StopAllCoroutines up front, so the running state keeps going unless
        // a branch below replaces it. data must be non-null and must have at least one TypeList
        // entry.
        if (newState == NaviState.Strucked)
        {
            // Any special attack removes invincibility, so only plain hits are blocked by it.
            if (data.TypeList[0] != SpecialAttack.None)
            {
                IsInvincible = false;
            }
            // A successful avoid roll plays Avoid and skips all damage and state changes.
            if (IsInvincible == false && GetRateIsSuccess(AvoidRate) == true)
            {
                CrossPlay(Avoid.name);
                return;
            }
            if (IsInvincible == false)
            {
                float OldHealth = health;
                navi.Stop();

                // Damage is scaled by the critical multiplier: for example, 10 damage at 1.5
                // removes 15 health.
                health -= data[NaviArgument.DataType.Damage] * data[NaviArgument.DataType.CriticalDamage];
                // Down and stun replace the current routine only when the unit survives the hit; a
                // lethal down or stun falls through to the death handling below.
                if (data.TypeList[0] == SpecialAttack.DownStrike)
                {
                    if (state != NaviState.Die && health > 0)
                    {
                        StopAllCoroutines();
                        StartCoroutine(DownProc(data));
                        angerCount = 0;
                        return;
                    }
                }
                else if (data.TypeList[0] == SpecialAttack.Stune)
                {
                    if (state != NaviState.Die && health > 0)
                    {
                        StopAllCoroutines();
                        StartCoroutine(Stun(data));
                        angerCount = 0;
                        return;
                    }
                }
                // Clamped only at this point, after the down and stun branches, because those
                // branches run only while health is above zero.
                health = health < 0 ? 0 : health;

                // Hits add anger only when IsTimeAnger is false and a threshold is set; Attack
                // switches to a special move once angerCount exceeds maxAngerCounter.
                if (IsTimeAnger == false && maxAngerCounter > 0)
                {
                    angerCount++;
                }

                if (state != NaviState.Die)
                {
                    // IsMotionKeep is set while a stun, down, berserk or attack motion must not be
                    // interrupted by the hit reaction.
                    if (IsMotionKeep == false)
                    {
                        CrossPlay(Strucked.name);
                    }

                    // With chance struckChageRatio, the unit switches its target to whoever hit
                    // it.
                    if (GetRateIsSuccess(struckChageRatio) == true)
                    {
                        SetTarget(data.Caster);
                    }
                }

                SetHp();

                // Death replaces whatever routine was running; the state becomes Die inside ToDie.
                if (state != NaviState.Die && health <= 0)
                {
                    StopAllCoroutines();
                    StartCoroutine(ToDie());
                }

                // Fires only when this hit crosses 30 percent of maxhealth and the unit owns a
                // Berserker attack. With maxhealth 100, going from 35 to 25 fires it, but going
                // from 28 to 20 does not.
                if (state != NaviState.Die && OldHealth >= maxhealth * 0.3f && health < maxhealth * 0.3f)
                {
                    SpecialAttackArg skill = FindSpecialAttack(SpecialAttack.Berserker);
                    if (skill != null)
                    {
                        StopAllCoroutines();
                        StartCoroutine(Berserker(skill));
                    }
                }
            }
            return;
        }

        // Every non-hit transition first ends all running routines, including the one that called
        // ChangeState, which halts at its next yield. A state with no branch below leaves the unit
        // with no running routine.
        StopAllCoroutines();

        if (newState == NaviState.Battle)
        {
            StartCoroutine(Attack());
        }
        if (newState == NaviState.Patrol)
        {
            StartCoroutine(Patrol());
        }
        if (newState == NaviState.SearchTarget)
        {
            StartCoroutine(SearchTarget());
        }
        if (newState == NaviState.GoToTarget)
        {
            StartCoroutine(CloseToTarget());
        }
    }

    /// <summary>
    /// Holds the stun animation for Duration seconds, restarting it every 0.2 seconds if it
    /// stopped, then resumes the approach to the current target.
    /// </summary>
    IEnumerator Stun(NaviArgument skill)
    {
        state = NaviState.Stuned;
        float NextTime = Time.time + skill[NaviArgument.DataType.Duration];
        CrossPlay(Stuned.name);
        IsMotionKeep = true;
        while (Time.time < NextTime)
        {
            yield return new WaitForSeconds(0.2f);
            if (GetComponent<Animation>().IsPlaying(Stuned.name) == false)
            {
                CrossPlay(Stuned.name);
            }
        }
        IsMotionKeep = false;
        // ChangeState has stopped this coroutine, so the yield after it is where the coroutine
        // ends.
        ChangeState(NaviState.GoToTarget);
        yield return new WaitForSeconds(0.1f);
    }

    IEnumerator DownProc(NaviArgument skill)
    {
        state = NaviState.Down;
        float NextTime = Time.time + GetComponent<Animation>()[Down.name].length;
        // NextIdleTime is a span of time, not a time stamp. With a 1 second down clip, Duration 2
        // and AgilityDelay 0.5, the unit lies in the loop for about 1 second and then waits 3 -
        // 0.05 = 2.95 seconds more before standing up.
        float NextIdleTime = GetComponent<Animation>()[Down.name].length + skill[NaviArgument.DataType.Duration];
        CrossPlay(Down.name);
        IsMotionKeep = true;
        while (Time.time < NextTime)
        {
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(NextIdleTime - AgilityDelay / 10);
        // Blends to Idle over 0.3 seconds and gives the blend 0.2 seconds before releasing
        // IsMotionKeep.
        CrossPlay(Idle.name, 0.3f);
        yield return new WaitForSeconds(0.2f);
        IsMotionKeep = false;
        ChangeState(NaviState.GoToTarget);
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Plays the skill motion while invincible and growing in scale, then boosts this unit for
    /// good. Attack speed is multiplied by specialDamage, move speed rises by half of
    /// specialDamage, normal attack damage triples and AgilityDelay halves.
    /// </summary>
    IEnumerator Berserker(SpecialAttackArg data)
    {
        state = NaviState.Stuned;
        float NextTime = Time.time + GetComponent<Animation>()[data.motion.name].length;
        float StartTime = Time.time;
        Vector3 startScale = transform.localScale;
        CrossPlay(data.motion.name);
        IsMotionKeep = true;
        IsInvincible = true;
        while (Time.time < NextTime)
        {
            yield return new WaitForSeconds(0.2f);
            if (GetComponent<Animation>().IsPlaying(data.motion.name) == false)
            {
                CrossPlay(data.motion.name);
            }

            // Vector3.Lerp clamps rate to 1, so with KeepTime 0.5 the model reaches 1.3 times its
            // starting scale after half a second and stays at that size for the rest of the
            // motion.
            float rate = (Time.time - StartTime) / KeepTime;
            transform.localScale = Vector3.Lerp(startScale, startScale * 1.3f, rate);
        }
        IsMotionKeep = false;
        IsInvincible = false;
        normalAttackSpeed = normalAttackSpeed * data.specialDamage;
        navi.speed = navi.speed + data.specialDamage * 0.5f;
        normalAttack.specialDamage *= 3;
        AgilityDelay *= 0.5f;
        ChangeState(NaviState.GoToTarget);
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// The weapon attack's damage is added to the normal attack's only when a weapon attack is set.
    /// </summary>
    private float NormalAttackDamage()
    {
        if (weaponAttack == null)
        {
            return normalAttack.specialDamage;
        }
        else
        {
            return normalAttack.specialDamage + weaponAttack.specialDamage;
        }
    }

    /// <summary>
    /// Runs in two phases: first it turns toward the target until it faces it, then it repeats
    /// strikes timed to the animation. The strikes stop when the target dies, leaves reach or the
    /// facing drifts, each of which hands control to another state.
    /// </summary>
    IEnumerator Attack()
    {
        #region Aim
        float curdot = TargetDot();
        if (curdot < 0)
        {
            curdot = 0.1f;
        }
        float prevTime = Time.time;

        state = NaviState.Battle;

        while (true)
        {

            float delta = Time.time - prevTime;
            prevTime = Time.time;


            Vector3 target_dir = targetCachedTransform.position - cachedTransform.position;
            target_dir.Normalize();

            // Turns at most 100 * delta * TurnSpeed degrees per pass, which is 4 degrees with
            // TurnSpeed 2 and a 0.02 second step; aiming ends once TargetDot exceeds 0.9.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target_dir), 100 * delta * TurnSpeed);

            float fdot = TargetDot();

            yield return new WaitForSeconds(0.02f);

            if (target.state == NaviState.Die)
            {
                ChangeState(NaviState.SearchTarget);
            }

            if (fdot > 0.9f)
            {
                break;
            }
        }
        #endregion

        // Reach combines the target's SqlLength with twice AttackRange and is compared against
        // SqrBodyDistance; area skills search twice this value.
        float AttackRealRange = target.MyAround.SqlLength + AttackRange * 2;
        while (true)
        {

            // Distance is sampled before the swing, so the reach check after the swing uses the
            // position from before the attack.
            float distance = SqrBodyDistance();

            bool isSpecialAttack = false;
            SpecialAttackArg specialSkill = normalAttack;
            //! angerCount is over maxAngerCounter 이면 특수기를 가져온다.
            if (angerCount > maxAngerCounter && (activeAttackList.Count > 0))
            {
                specialSkill = GetRandomSpecialAttack();
                isSpecialAttack = true;
            }

            IsMotionKeep = true;
            {
                AnimationState animstate = CrossPlay(specialSkill.motion.name);
                animstate.speed = normalAttackSpeed;
                // Playback speed rescales all timings: at speed 2, a 1 second clip with hitTime
                // 0.4 gives animLength 0.5 and hitTime 0.2.
                float lengthSlop = 1.0f / normalAttackSpeed;
                float animLength = animstate.length * lengthSlop;
                float hitTime = specialSkill.hitTime * lengthSlop;
                if (isSpecialAttack == true)
                {
                    yield return new WaitForSeconds(hitTime);
                }
                else
                {
                    // Normal attacks release IsMotionKeep halfway to the hit, so an incoming hit
                    // can still play Strucked; special moves hold it until the hit.
                    yield return new WaitForSeconds(hitTime * 0.5f);
                    IsMotionKeep = false;
                    yield return new WaitForSeconds(hitTime * 0.5f);
                }

                // The hit lands only if the unit still faces the target closely at the moment of
                // impact.
                if (TargetDot() > 0.8f)
                {
                    NaviArgument navidata = new NaviArgument(specialSkill, this);
                    // Damage is NormalAttackDamage whether or not a special move is used; the
                    // skill itself is passed to the NaviArgument constructor.
                    navidata[NaviArgument.DataType.Damage] = NormalAttackDamage();
                    if (isSpecialAttack == true)
                    {
                        angerCount = 0;
                        // Landing a special move also ends any special movement mode and sets the
                        // nav speed back from internal_value.
                        if (specialMoveState != null)
                        {
                            navi.speed = specialMoveState.internal_value;
                            IsInvisible = false;
                            specialMoveState = null;
                        }
                    }

                    if (specialSkill.specialAttackKind == SpecialAttack.ForwardStrike
                        || specialSkill.specialAttackKind == SpecialAttack.ForwardStune)
                    {
                        // 1 - TeamNumber selects the opposing team, which assumes team numbers 0
                        // and 1. Forward kinds hit only the enemies in range whose dot is above
                        // 0.7.
                        List<NaviMan> guylist = GuyManager.Instance.FindShortRangeGuy(transform.position, 1 - TeamNumber, AttackRealRange * 2);
                        foreach (NaviMan guyone in guylist)
                        {
                            if (guyone != null)
                            {
                                float dot = TargetDot(guyone.transform);
                                if (dot > 0.7f)
                                {
                                    guyone.ChangeState(NaviState.Strucked, navidata);
                                }
                            }
                        }
                    }
                    else if (specialSkill.specialAttackKind == SpecialAttack.AroundStrike
                        || specialSkill.specialAttackKind == SpecialAttack.AroundStune)
                    {
                        // Around kinds hit every enemy returned in range, whatever the facing.
                        List<NaviMan> guylist = GuyManager.Instance.FindShortRangeGuy(transform.position, 1 - TeamNumber, AttackRealRange * 2);
                        foreach (NaviMan guyone in guylist)
                        {
                            if (guyone != null)
                            {
                                guyone.ChangeState(NaviState.Strucked, navidata);
                            }
                        }
                    }
                    else
                    {
                        target.ChangeState(NaviState.Strucked, navidata);
                    }
                    if (specialSkill.specialAttackKind == SpecialAttack.DownStrike)
                    {
                        angerCount = 0;

                        // After a down strike, the unit waits out the rest of the clip, drops its
                        // target and searches for a new one.
                        yield return new WaitForSeconds(animLength - specialSkill.hitTime * lengthSlop);
                        ClearMyTarget();
                        ChangeState(NaviState.SearchTarget);
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                // Waits out the rest of the clip after the hit point. After a DownStrike this line
                // is not reached, because ChangeState has already ended the routine.
                yield return new WaitForSeconds(animLength - hitTime);
                IsMotionKeep = false;
                IsInvisible = false;
            }

            if (target.state == NaviState.Die)
            {
                ChangeState(NaviState.SearchTarget);
            }

            // When out of reach, the unit idles for AgilityDelay and then walks back to the
            // target.
            if (distance > AttackRealRange)
            {
                CrossPlay(Idle.name);
                yield return new WaitForSeconds(AgilityDelay);
                ChangeState(NaviState.GoToTarget);
                yield return new WaitForSeconds(0.1f);
            }

            // If the facing has drifted, Attack restarts so it can aim again.
            if (TargetDot() < 0.9f)
            {
                ChangeState(NaviState.Battle);
            }
            // Gap between swings, which is 1.1 seconds with AgilityDelay 0.5.
            yield return new WaitForSeconds(0.1f + AgilityDelay * 2);
        }

    }

    /// <summary>
    /// Stands idle and checks for an enemy within SearchRange every 0.4 + AgilityDelay seconds,
    /// which is 0.9 seconds at the default 0.5.
    /// </summary>
    IEnumerator Patrol()
    {
        CrossPlay(Idle.name);
        navi.Stop();
        yield return new WaitForSeconds(0.1f);
        state = NaviState.Patrol;
        while (true)
        {
            yield return new WaitForSeconds(0.2f + AgilityDelay);
            NaviMan findtarget = FindCloseEnemy(SearchRange);
            if (findtarget != null)
            {
                SetTarget(findtarget);
                ChangeState(NaviState.GoToTarget);
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Waits 0.1 + 2 * AgilityDelay seconds, then either approaches a found enemy or returns to
    /// Patrol. Both calls end this routine, so the loop body runs once.
    /// </summary>
    IEnumerator SearchTarget()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f + AgilityDelay * 2);
            NaviMan findtarget = FindCloseEnemy(SearchRange);
            if (findtarget != null)
            {
                SetTarget(findtarget);
                ChangeState(NaviState.GoToTarget);
            }
            else
            {
                ChangeState(NaviState.Patrol);
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Removes the unit from GuyManager so it drops out of its lookups, then waits forever so no
    /// other routine starts until ChangeState is called again.
    /// </summary>
    IEnumerator ToDie()
    {
        state = NaviState.Die;
        CrossPlay(Die.name);
        navi.Stop();
        GuyManager.Instance.RemoveGuys(this);
        while (true)
        {
            yield return new WaitForSeconds(2.0f);
        }
    }

    /// <summary>
    /// Walks to a slot around the target; target_index is this unit's slot in target.MyAround and
    /// is -1 while none is held. Each pass waits for a free slot, claims one, approaches its own
    /// slot or releases it, and switches to Battle once close enough.
    /// </summary>
    IEnumerator CloseToTarget()
    {
        yield return new WaitForSeconds(0.1f);//! 전 루틴에서 일부 코루틴을 해제하기에 약간의 딜레이가 필요함.
        ClearMyTarget();
        navi.Resume();

        //! [접근 애니메이션으로 변환]
        if (specialMoveState != null)
        {
            {
                // A special movement mode replaces walking and takes its nav speed from
                // specialDamage.
                AnimationState animstate = CrossPlay(specialMoveState.motion.name);
                animstate.speed = normalAttackSpeed;
                navi.speed = specialMoveState.specialDamage;
            }
        }
        else
        {
            AnimationState animstate = CrossPlay(Walk.name);
            animstate.speed = normalAttackSpeed;
        }

        // The walk animation is first rechecked after 2 seconds and then every second, and
        // restarted if something stopped it.
        float nextTimeCheck = Time.time + 2.0f;

        while (true)
        {
            if (target == null)
            {
                ChangeState(NaviState.Patrol);
                yield return new WaitForSeconds(0.1f);
            }

            if (Time.time > nextTimeCheck)
            {
                if (specialMoveState != null)
                {
                    if (GetComponent<Animation>().IsPlaying(specialMoveState.motion.name) == false)
                    {
                        CrossPlay(specialMoveState.motion.name);
                    }
                }
                else if (GetComponent<Animation>().IsPlaying(Walk.name) == false)
                {
                    CrossPlay(Walk.name);
                }
                nextTimeCheck = Time.time + 1.0f;
            }

            // With no slot, the unit heads for the target itself and asks for a free slot every
            // 0.5 seconds, switching to Battle if SqrBodyDistance is already below AttackRange.
            if (target_index == -1)
            {
                //인덱스가 없으므로 배정 대기중
                while (target_index == -1)
                {
                    navi.SetDestination(target.transform.position);
                    target_index = target.MyAround.GetEnableIndex(transform.position);
                    yield return new WaitForSeconds(0.5f);
                    if (SqrBodyDistance() < AttackRange)
                    {
                        ChangeState(NaviState.Battle);
                    }
                }
                ClearMyTarget();
            }
            else if (target_index >= target.MyAround.AssignPoint.Count)
            {
                // A slot index beyond the target's slot list is released.
                ClearMyTarget();
            }
            else if (target.MyAround.AssignPoint[target_index] == this)
            {
                // point 포착
                float distance = SqrDistance();

                // The slot is ours: release it if it became unusable, attack once within
                // AttackRange, pick the nearest free slot again when close, or keep walking to it.
                if (target.MyAround.IsEnable(target_index) == false)
                {
                    yield return new WaitForSeconds(AgilityDelay);
                    ClearMyTarget();
                }
                else if (distance < AttackRange)
                {
                    state = NaviState.Battle;
                    navi.Stop();
                    ChangeState(NaviState.Battle);
                    yield return new WaitForSeconds(0.1f);
                }
                else if (SqrBodyDistance() < 10)
                {
                    // Below 6, the nearest free slot is requested again on each pass; if none is
                    // free, the unit gives up and patrols.
                    if (SqrBodyDistance() < 6)
                    {
                        target_index = target.MyAround.GetEnableIndex(transform.position);
                        if (target_index == -1)
                        {
                            navi.Stop();
                            ClearMyTarget();
                            ChangeState(NaviState.Patrol);
                            yield return new WaitForSeconds(0.1f);
                        }
                        else
                        {
                            target_index = target.MyAround.GetEnableIndex(transform.position);
                            navi.SetDestination(target.MyAround.Position(target_index));
                            // Checks for arrival every 0.05 seconds for 0.2 + 2 * AgilityDelay
                            // seconds, which is 1.2 seconds at the default.
                            float nextTime = Time.time + 0.2f + AgilityDelay * 2;
                            while (Time.time < nextTime)
                            {
                                yield return new WaitForSeconds(0.05f);
                                distance = SqrDistance();
                                if (distance < AttackRange)
                                {
                                    state = NaviState.Battle;
                                    navi.Stop();
                                    ChangeState(NaviState.Battle);
                                    yield return new WaitForSeconds(0.1f);
                                }
                            }
                        }
                    }
                    else if (state == NaviState.Battle)
                    {
                        ClearMyTarget();
                    }
                    else
                    {
                        // Between 6 and 10, the unit waits 3 * AgilityDelay plus up to 0.2 random
                        // seconds before repathing, so nearby units repath at staggered times.
                        yield return new WaitForSeconds(AgilityDelay * 3 + Random.Range(0, 0.2f));
                        navi.SetDestination(target.MyAround.Position(target_index));
                    }
                }
                else if (state == NaviState.Battle)
                {
                    ClearMyTarget();
                }
                else
                {
                    yield return new WaitForSeconds(AgilityDelay * 0.5f);
                    navi.SetDestination(target.MyAround.Position(target_index));
                    // Far from the slot, each repath counts toward RefindCount; past that count
                    // the counter resets and the slot is released.
                    if (++TimeCount > RefindCount)
                    {
                        TimeCount = 0;
                        ClearMyTarget();
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                // The slot belongs to another unit, so this one claims the nearest free slot and
                // heads to it. If the result is -1, no slot is free and the next pass waits in the
                // no-slot branch.
                ClearMyTarget();
                state = NaviState.GoToTarget;
                target_index = target.MyAround.GetEnableIndex(transform.position);
                if (target_index != -1)
                {
                    target.MyAround.AssingPlayerPoint(target_index, this);
                    navi.SetDestination(target.MyAround.Position(target_index));
                }
            }

            // A dead target sends the unit looking for another.
            if (target.state == NaviState.Die)
            {
                ChangeState(NaviState.SearchTarget);
            }
            yield return new WaitForSeconds(0.1f);

        }
    }
}
