/*
 * Base component for monster-like units: it holds shared state (target, team, health, navigation
 * agent, animation) and virtual hooks for damage, healing, slowing, freezing, table setup,
 * navigation toggling and removal, all empty here for subclasses to override. The concrete helpers
 * clamp and display health changes, play or restart animations, and cache child colliders while
 * alive. The animation and navi properties must be assigned before AddHealth, CrossPlay,
 * NaviHeight or ApplySpeed are used.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;
using static MonsterTable;

[AdvancedInspector]
public class ZombieBase : MonoBehaviour
{
    [System.Serializable]
    [Expandable]
    public class eleHitRatio
    {
        [Inspect]
        public HitPoint.eHitPoint positionHit;
        [Inspect]
        public float damageRatio;

        public override string ToString()
        {
            return string.Format("{0} X{1}", positionHit, damageRatio);
        }
    }

    public enum ZombieType
    {
        None,
        Zombie,
        Imp,
        Defiler,
        Savage,
        Toad,
        Toad_bomb,
        Fury,
        Oni,
        Minion,
        Canagor,
        Belzebub,
        Aracrotos,
        Aracrotos_baby,
        Eaat,
        Sydonai,
    }

    public GameObject Target;
    public ZombieBase TargetBase;
    public List<Transform> Positions {
        get; set;
    }

    public float lifeTime;
    public bool IsStartPause {
        get; set;
    }

    public bool IsDieState {
        get; set;
    }

    public int Team { get; set; }

    public Animation animation {
        get; set;
    }

    public NavMeshAgent navi {
        get; set;
    }
    public NavMeshAgent NaviInfo { get { return navi; } }
    public bool IsMove { get { return navi != null; } }
    public AnimationCurve CurveControl { get; set; }

    public HpProcess LinkHpProcess
    {
        get;
        set;
    }

    /// <summary>
    /// The setter stores an absolute expiry time, so setting 5 when Time.time is 10 stores 15, and
    /// the getter returns that 15 rather than the time remaining.
    /// </summary>
    public float LifeTime { get { return lifeTime; } set { lifeTime = Time.time + value; } }

    [Inspect]
    public int Health;
    public int OriginalHealth {
        get; protected set;
    }

    public string CurrentPlayName
    {
        get; private set;
    }

    Collider[] m_kColliders;

    /// <summary>
    /// Agent height scaled by the vertical scale, for example height 2 at scale 1.5 gives 3.
    /// </summary>
    public float NaviHeight { get { return navi.height * transform.localScale.y; } }

    /// <summary>
    /// The value is scaled down tenfold, so 35 gives an agent speed of 3.5.
    /// </summary>
    public float ApplySpeed { set { navi.speed = value * 0.1f; } }

    public float HealthRatio {
        // Float casts keep the fraction, so 50 of 200 gives 0.25 instead of integer 0.
        get { return (float)Health / (float)OriginalHealth; }
    }

    public float Radius {
        get;
        protected set;
    }

    public virtual bool VIsEnemy()
    {
        return true;
    }

    public virtual void PerforceDie()
    {

    }

    public virtual void GetDamage(HitPoint.eHitPoint hitPoint, DamageInfo damage)
    {

    }

    //얼어버리는정도
    public virtual void IcedState(float timeIce)
    {

    }


    public virtual void GetHealth(HitPoint.eHitPoint hitPoint, DamageInfo damage)
    {

    }

    public void AddHealth(int value)
    {
        this.Health += value;
        // Healing past the maximum is capped at OriginalHealth, and a negative value cannot take
        // Health below 0.
        Health = Mathf.Clamp(Health, 0, OriginalHealth);

        // The popup shows the negated amount, placed 0.3 below the unscaled agent height above the
        // unit.
        UISingletone<DamageShow>.Instance.PlayOne(-value, transform.position + Vector3.up * (navi.height - 0.3f), HitPoint.eHitPoint.UpperBody, false);
        UISingletone<DamageShow>.Instance.PlayHpOne(this);

    }

    public virtual void RemoveZombie(GameObject objPlayer)
    {

    }
    /// <summary>
    /// 좀비 정보 셋팅
    /// </summary>
    public virtual void ApplyTableData(MonsterTable.Monster data)
    {

    }

    /// <summary>
    /// 스크립트의 실제 네비메쉬에이전트 사용여부
    /// </summary>
    public virtual void NavigationPlay(bool isPlay)
    {

    }

    public virtual void SlowEffect(float ratio, float time)
    {
    }

    /// <summary>
    /// play cross animation 
    /// 동일한 모션의 경우 동일한 모션 1번 더 계속 실행함. queue형식으로
    /// </summary>
    public AnimationState CrossPlay(string strAnim, float crossfadetime = 0.1f)
    {
        // A missing clip returns null and leaves CurrentPlayName unchanged.
        if (animation[strAnim] == null)
        {
            return null;
        }

        CurrentPlayName = strAnim;

        // When the same clip is already playing, a queued copy is started immediately and faded
        // in, so repeated calls restart the motion; the copy's state is returned.
        if (animation.IsPlaying(strAnim))
        {
            return animation.CrossFadeQueued(strAnim, crossfadetime, QueueMode.PlayNow);
        }
        else
        {
            animation.CrossFade(strAnim, crossfadetime);
            return animation[strAnim];
        }
    }

    public Collider[] GetAllColliders()
    {
        // Dead units report null rather than an empty array.
        if (Health <= 0)
        {
            return null;
        }

        // Child colliders are gathered once and cached, so colliders added later are not included.
        if (m_kColliders == null)
        {
            m_kColliders = GetComponentsInChildren<Collider>();
        }
        return m_kColliders;
    }
}
