/*
 * Runs a boss zombie as a chain of coroutines. Start begins Patrol, which waits for a target,
 * walks to a range position, fires timed projectiles, optionally closes in for a melee hit, and
 * then moves to another range spot. Each state coroutine ends with StopAllCoroutines and starts
 * the next one, so one state coroutine drives the boss at a time and State records the current
 * phase. Hits arrive through GetDamage, or through ApplyDamage via SendMessage. GetDamage filters
 * by team and invincibility, scales damage by hit point and Defense, and may interrupt melee, play
 * a struck reaction or start Died. Below half health the boss switches to the faster range
 * variants.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;

[AdvancedInspector]
public class ZombieBelzebub : ZombieBase
{
    [Inspect]
    public AnimationClip Walking;
    [Inspect]
    public AnimationClip Running;
    [Inspect]
    public AnimationClip Die;
    [Inspect]
    public AnimationClip Attack;
    [Inspect]
    public AnimationClip HardAttack;
    [Inspect]
    public AnimationClip Idle;
    [Inspect]
    public AnimationClip Struck;
    [Inspect]
    public AnimationClip AttackRange;
    [Inspect]
    public AnimationClip Casting;

    [Inspect]
    public ZombieType ZombieKind;
    /// <summary>
    /// Scales several things: ApplySpeed and clip playback in PlaySpeed, the duration of the lerped
    /// moves (1/MoveSpeed or 0.6/MoveSpeed seconds), and range attack animation speed
    /// (0.7×MoveSpeed, floored at 0.5).
    /// </summary>
    [Inspect]
    public float MoveSpeed = 1.0f;
    /// <summary>
    /// CreateRangeEffect divides its length argument by this value; for example, a length of 3 with
    /// ProjectileSpeed 1.5 gives the projectile a Length of 2.
    /// </summary>
    [Inspect]
    public float ProjectileSpeed = 1.0f;
    /// <summary>
    /// Pause after an attack before the next state. RangeAttack waits the full value,
    /// RangeAttackSpeed and MeleeAttack wait half, and HardMeleeAttack waits 0.7 of it.
    /// </summary>
    [Inspect]
    public float AttakAfterDelay = 1.0f;
    /// <summary>
    /// Fraction of the hard attack's computed motion length at which damage is sent to the target.
    /// </summary>
    [Inspect]
    public float HardAttackPoint = 0.7f;
    /// <summary>
    /// Used both as the NavMeshAgent angularSpeed and, in RotateToward, as 0.1×TurnSpeed degrees of
    /// turn per call.
    /// </summary>
    [Inspect]
    public float TurnSpeed;
    [Inspect]
    public float StruckedTime;
    /// <summary>
    /// GetDamage clamps this to 0..0.9 before passing it to the damage calculation.
    /// </summary>
    [Inspect]
    public float Defense;
    /// <summary>
    /// Set from the table through the difficulty scaling. MeleeAttack sends it as is and
    /// HardMeleeAttack sends three times it.
    /// </summary>
    [Inspect]
    public int Damage;
    [Inspect]
    public int Level;
    [Inspect]
    public int GiveExp = 10;
    [Inspect]
    public int GiveGold = 50;

    [Inspect]
    public Transform RangePoint;
    [Inspect]
    public GameObject RangeEffect;
    //사용 하지 않음.
    [Inspect]
    public float RangeStartTime;

    [Inspect]
    public Transform BuffPoint;
    [Inspect]
    public float BuffStartTime;

    [Inspect]
    public AudioClip audioSpawn;
    [Inspect]
    public AudioClip audioStruck;
    [Inspect]
    public AudioClip audioDeath;
    [Inspect]
    public AudioClip audioAttack;

    /// <summary>
    /// Indices 0 to 3 gate each projectile in the range attack patterns. Index 3 is read only by
    /// RangeAttackSpeed, which is why Awake pads the list to four entries.
    /// </summary>
    [Inspect]
    public List<bool> RangeAttackFlag = new List<bool> { true, true, true, true };
    //근접 공격 가능 여부
    [Inspect]
    public bool isMeleeAttack = true;
    /// <summary>
    /// When true, reaching melee distance starts HardMeleeAttack instead of MeleeAttack.
    /// </summary>
    [Inspect]
    public bool isHardMeleeAttack = true;

    /// <summary>
    /// GetDamage looks up the entry whose positionHit matches the struck hit point. A hit point
    /// with no entry causes no health loss and no damage popup.
    /// </summary>
    [Inspect]
    public List<eleHitRatio> damageRatio = new List<eleHitRatio>();
    /// <summary>
    /// ApplyTableData replaces this list with the four DiedCreate ids from the table row.
    /// </summary>
    [Inspect]
    public List<int> DiedCreateZombies = new List<int>();

    /// <summary>
    /// Set once in Awake; ElapsedTime measures from it.
    /// </summary>
    float startTime;
    [Inspect]
    public float RangeAttackLength = 24;
    /// <summary>
    /// MoveToMelee compares this against the squared target distance (TargetLength). With 12 scaled
    /// by a table Scale of 1.5, it becomes 36, so the boss stops at about 6 units.
    /// </summary>
    [Inspect]
    public float MeleeAttackLength = 12;
    /// <summary>
    /// Destination for the range moves. It is recomputed only when BossPositions is non-empty,
    /// except at the first move.
    /// </summary>
    [Inspect]
    public Vector3 RangePosition;
    Collider collider;

    /// <summary>
    /// ChangeState maps these values back to a coroutine when the boss resumes after being iced.
    /// </summary>
    public enum eBossState
    {
        Patrol,
        MoveRange,
        MoveMelee,
        RangeAttack,
        MeleeAttack,
        HardMeleeAttack,
        Struck,
        Die,
        In
    } ;
    eBossState State;

    /// <summary>
    /// Filled from Positions in Start. When it is empty, the first move targets the point 70% of
    /// the way to the target, and later moves reuse the last RangePosition.
    /// </summary>
    public List<Transform> BossPositions { get; set; }
    /// <summary>
    /// Remembered so that MoveToRange and MoveToRangeSpeed pick a different position next time
    /// whenever more than one exists.
    /// </summary>
    int lastPositionIndex { get; set; }
    [Inspect]
    public bool isNavigation;

    public float ElapsedTime
    {
        get { return Time.time - startTime; }
    }

    public bool IsIced { get; set; }
    public bool IsCasting { get; set; }
    public bool Invincible { get; set; }
    /// <summary>
    /// GetDamage ignores hits while Time.time is below this value. Awake sets it to the start time,
    /// so no protection window exists at spawn.
    /// </summary>
    public float InvinciblieBuffTime { get; set; }

    /// <summary>
    /// Normalized knockback direction stored on a lethal hit. Died subtracts it from the position
    /// each tick, so the body slides against this vector.
    /// </summary>
    public Vector3 HitDirection { get; set; }

    /// <summary>
    /// Scales the model, melee reach and stats from a table row. MeleeAttackLength is multiplied in
    /// place by Scale×2, so each call compounds on the current value. OriginalHealth is reset to
    /// the difficulty-scaled health and later serves as the heal ceiling in GetHealth.
    /// </summary>
    public override void ApplyTableData(MonsterTable.Monster data)
    {
        transform.localScale = transform.localScale * data.Scale;
        DiedCreateZombies = new List<int> {
            data.DiedCreate1 ,
            data.DiedCreate2 ,
            data.DiedCreate3 ,
            data.DiedCreate4 ,
        };

        MeleeAttackLength *= data.Scale * 2;
        Health = PlayInformation.Instance.GetHealthByStageDiffcult(data.Health);
        OriginalHealth = Health;
        Damage = PlayInformation.Instance.GetDamageByStageDiffcult(data.Damage);
        Level = data.Level;
    }

    /// <summary>
    /// Acts only while the agent is enabled; otherwise isNavigation keeps its previous value and
    /// the agent is left as it is.
    /// </summary>
    public override void NavigationPlay(bool isPlay)
    {
        if (navi.enabled)
        {
            isNavigation = isPlay;
            if (isPlay)
            {
                navi.Resume();
            }
            else
            {
                navi.Stop();
            }
        }
    }
    /// <summary>
    /// Finds a child transform by exact name and marks it as a hit point for this zombie. Tag and
    /// layer are set even when a HitPoint already exists, but the early return prevents adding a
    /// second HitPoint or collider. The hit type picks the collider shape: a sphere for the calves,
    /// and boxes of different size for the spine and head.
    /// </summary>
    void AttachCollider(List<Transform> listTrans, string name, HitPoint.eHitPoint hitType)
    {
        Transform trans = listTrans.Find(data => data.name == name);
        if (trans != null)
        {
            trans.gameObject.tag = "SkinZombie";
            trans.gameObject.layer = LayerMask.NameToLayer("HitPoint");
            if (trans.gameObject.GetComponent<HitPoint>() != null) return;
            HitPoint point = trans.gameObject.AddComponent<HitPoint>();
            point.objectZombie = this;
            point.typeHit = hitType;
            if (hitType == HitPoint.eHitPoint.LowerBody)
            {
                SphereCollider col = trans.gameObject.AddComponent<SphereCollider>();
                col.radius = 0.3f;
            }
            if (hitType == HitPoint.eHitPoint.UpperBody)
            {
                BoxCollider col = trans.gameObject.AddComponent<BoxCollider>();
                col.center = new Vector3(-0.09f, 0.03f, 0);
                col.size = new Vector3(0.63f, 0.41f, 0.43f);
            }
            if (hitType == HitPoint.eHitPoint.Head)
            {
                BoxCollider col = trans.gameObject.AddComponent<BoxCollider>();
                col.center = new Vector3(-0.1f, 0f, 0);
                col.size = new Vector3(0.22f, 0.2f, 0.2f);
            }
        }
    }
    /// <summary>
    /// Can be run from the inspector. It searches inactive children too (the true argument) and
    /// attaches lower, upper and head hit zones to the named bones.
    /// </summary>
    [Inspect]
    void AddDefaultCollider()
    {
        List<Transform> listTrans = new List<Transform>(GetComponentsInChildren<Transform>(true));
        AttachCollider(listTrans, "Bip01 L Calf", HitPoint.eHitPoint.LowerBody);
        AttachCollider(listTrans, "Bip01 R Calf", HitPoint.eHitPoint.LowerBody);
        AttachCollider(listTrans, "Bip01 Spine1", HitPoint.eHitPoint.UpperBody);
        AttachCollider(listTrans, "Bip01 Head", HitPoint.eHitPoint.Head);
    }
    /// <summary>
    /// Registers the clips on the Animation component and sets their wrap modes. Looping clips are
    /// used for idle and locomotion, one-shot clips for attacks, the struck reaction and death.
    /// </summary>
    void Awake()
    {
        animation = GetComponent<Animation>();
        animation.AddClip(Walking, Walking.name);
        animation.AddClip(Running, Running.name);
        animation.AddClip(Attack, Attack.name);
        animation.AddClip(Die, Die.name);
        animation.AddClip(Idle, Idle.name);
        animation.AddClip(Struck, Struck.name);
        animation[Idle.name].wrapMode = WrapMode.Loop;
        animation[Attack.name].wrapMode = WrapMode.Once;
        animation[Struck.name].wrapMode = WrapMode.Once;
        animation[Die.name].wrapMode = WrapMode.Once;
        animation[Walking.name].wrapMode = WrapMode.Loop;
        animation[Running.name].wrapMode = WrapMode.Loop;
        if (AttackRange != null)
        {
            animation[AttackRange.name].wrapMode = WrapMode.Once;
        }
        if (Casting != null)
        {
            animation[Casting.name].wrapMode = WrapMode.Once;
        }

        // The high acceleration lets the agent reach its speed almost at once when a move
        // coroutine starts.
        navi = GetComponent<NavMeshAgent>();
        collider = GetComponent<Collider>();
        OriginalHealth = Health;
        startTime = Time.time;
        InvinciblieBuffTime = startTime;
        navi.acceleration = 300f;

        //생성할때 관리되는 프리팹 sys
        GameObject obj = null;
        obj = new GameObject("BuffSysem");
        obj.transform.parent = transform;
        // Pads RangeAttackFlag with false up to four entries; for example, a list of two gets two
        // false values appended. Longer lists are left untouched.
        for (int i = 0; i < 4 && RangeAttackFlag.Count < 4; i++)
        {
            RangeAttackFlag.Add(false);
        }
    }

    /// <summary>
    /// Plays the spawn sound, takes the patrol positions and starts the state chain with Patrol.
    /// </summary>
    void Start()
    {
        if (audioSpawn != null)
        {
            MonoSingletone<AudioPlayer>.Instance.PlayOneShot(audioSpawn, 1f);
        }
        BossPositions = Positions;
        StartCoroutine(Patrol());
    }
    /// <summary>
    /// Squared distance, so comparisons against it must use squared values. It needs a non-null
    /// Target.
    /// </summary>
    public float TargetLength
    {
        get { return (Target.transform.position - transform.position).sqrMagnitude; }
    }
    /// <summary>
    /// Idles with navigation stopped, waits out IsStartPause, then polls every 0.1 seconds for the
    /// nearest member of team 1 - Team. Once a target is found, it hands over to MoveToRangeStart.
    /// </summary>
    IEnumerator Patrol()
    {
        CrossPlay(Idle.name);
        State = eBossState.Patrol;
        NavigationPlay(false);
        while (IsStartPause)
        {
            yield return new WaitForSeconds(0.1f);
        }
        while (Target == null)
        {
            GameObject data = ZombieSpawnManager.Instance.FindTeamOne(1 - Team, this.transform.position);
            if (data != null)//null이면 팅김.
            {
                Target = data;
            }
            yield return new WaitForSeconds(0.1f);
        }
        // StopAllCoroutines also ends any leftover Strucked or InvincibleDelay coroutine. The
        // StartCoroutine call that follows still runs, so only the new coroutine is left.
        StopAllCoroutines();
        StartCoroutine(MoveToRangeStart(true));
    }

    /// <summary>
    /// ApplySpeed is moveSpeed×MoveSpeed, and the clip's playback speed is set to MoveSpeed. For
    /// example, PlaySpeed(Walking.name, 70f) with MoveSpeed 1.2 gives ApplySpeed 84.
    /// </summary>
    public void PlaySpeed(string name, float moveSpeed, float speed = 1.0f, float fadRatio = 0.2f)
    {
        ApplySpeed = moveSpeed * MoveSpeed;
        var state = CrossPlay(name, fadRatio);
        state.speed = 1.0f * MoveSpeed;
    }
    /// <summary>
    /// First approach, during which the boss ignores damage through Invincible. It arrives when the
    /// squared distance drops to 5 or below (about 2.24 units), idles for one second and then opens
    /// with RangeAttack.
    /// </summary>
    IEnumerator MoveToRangeStart(bool isRun)
    {
        Invincible = true;
        PlaySpeed(Walking.name, 100f);
        if (BossPositions.Count > 0)
        {
            RangePosition = BossPositions[0].position;
        }
        else
        {
            RangePosition = transform.position + (Target.transform.position - transform.position) * 0.7f;
        }
        navi.enabled = true;
        navi.SetDestination(RangePosition);
        navi.angularSpeed = TurnSpeed;
        navi.Resume();
        while ((RangePosition - transform.position).sqrMagnitude > 5)
        {
            RotateToward();
            yield return new WaitForSeconds(0.01f);
        }
        CrossPlay(Idle.name, 0.4f);
        Invincible = false;
        yield return new WaitForSeconds(1.0f);

        StopAllCoroutines();
        StartCoroutine(RangeAttack());
    }
    /// <summary>
    /// Walks by NavMesh to a randomly chosen position that differs from the last one; the re-roll
    /// loop only runs when there are at least two positions. On arrival, HealthRatio below 0.5
    /// selects the faster attack pattern.
    /// </summary>
    IEnumerator MoveToRange(bool isRun)
    {
        State = eBossState.MoveRange;
        PlaySpeed(Walking.name, 70f);
        if (BossPositions.Count > 0)
        {
            int curPositionIndex = Random.Range(0, BossPositions.Count);
            while (curPositionIndex == lastPositionIndex && BossPositions.Count > 1)
            {
                curPositionIndex = Random.Range(0, BossPositions.Count);
            }
            lastPositionIndex = curPositionIndex;
            RangePosition = BossPositions[lastPositionIndex].position;
        }

        navi.enabled = true;
        navi.SetDestination(RangePosition);
        navi.angularSpeed = TurnSpeed;
        navi.Resume();
        while ((RangePosition - transform.position).sqrMagnitude > 5)
        {
            var length = (RangePosition - transform.position).sqrMagnitude;
            RotateToward();
            yield return new WaitForSeconds(0.01f);
        }
        StopAllCoroutines();
        if (HealthRatio < 0.5f)
        {
            StartCoroutine(RangeAttackSpeed());
        }
        else
        {
            StartCoroutine(RangeAttack());
        }
    }

    //내비매쉬가 이상함.
    IEnumerator MoveToRangeNoNavMesh(bool isRun)
    {
        State = eBossState.MoveRange;
        PlaySpeed(Walking.name, 70f);
        if (BossPositions.Count > 0)
        {
            lastPositionIndex = Random.Range(0, BossPositions.Count);
            RangePosition = BossPositions[lastPositionIndex].position;
        }

        NavigationPlay(false);
        float StartTime = Time.time;
        Vector3 currentPosition = transform.position;
        navi.enabled = false;
        while (Time.time - StartTime < 1 / MoveSpeed)
        {
            RotateToward();
            transform.position = Vector3.Lerp(currentPosition, RangePosition, (Time.time - StartTime) / (1 / MoveSpeed));
            yield return new WaitForEndOfFrame();
        }
        navi.enabled = true;

        StopAllCoroutines();
        if (HealthRatio < 0.5f)
        {
            StartCoroutine(RangeAttackSpeed());
        }
        else
        {
            StartCoroutine(RangeAttack());
        }
    }

    /// <summary>
    /// Fast reposition used at low health. It lerps over 0.6/MoveSpeed seconds (0.6 seconds at
    /// MoveSpeed 1) and always picks a position index different from the last when two or more
    /// exist.
    /// </summary>
    IEnumerator MoveToRangeSpeed(bool isRun)
    {
        State = eBossState.MoveRange;
        PlaySpeed(Walking.name, 200f);
        if (BossPositions.Count > 0)
        {
            int indexposition = Random.Range(0, BossPositions.Count);

            while (indexposition == lastPositionIndex && BossPositions.Count > 1)
            {
                indexposition = Random.Range(0, BossPositions.Count);
            }
            lastPositionIndex = indexposition;
            RangePosition = BossPositions[lastPositionIndex].position;
        }

        NavigationPlay(false);
        float StartTime = Time.time;
        Vector3 currentPosition = transform.position;
        navi.enabled = false;

        while (Time.time - StartTime < 0.6f / MoveSpeed)
        {
            RotateToward();
            transform.position = Vector3.Lerp(currentPosition, RangePosition, (Time.time - StartTime) / (0.6f / MoveSpeed));
            yield return new WaitForEndOfFrame();
        }

        navi.enabled = true;
        StopAllCoroutines();
        if (HealthRatio < 0.5f)
        {
            StartCoroutine(RangeAttackSpeed());
        }
        else
        {
            StartCoroutine(RangeAttack());
        }
    }
    /// <summary>
    /// Runs toward the target and re-issues the destination every tick so it follows a moving
    /// player. It stops once TargetLength falls to MeleeAttackLength or below.
    /// </summary>
    IEnumerator MoveToMelee(bool isRun)
    {
        State = eBossState.MoveMelee;
        PlaySpeed(Running.name, 150f, 3.0f);
        navi.enabled = true;
        navi.SetDestination(Target.transform.position);
        navi.angularSpeed = TurnSpeed;
        NavigationPlay(true);
        while (TargetLength > MeleeAttackLength)
        {
            navi.SetDestination(Target.transform.position);
            RotateToward();
            yield return new WaitForSeconds(0.01f);
        }
        StopAllCoroutines();
        if (isHardMeleeAttack)
        {
            StartCoroutine(HardMeleeAttack());
        }
        else
        {
            StartCoroutine(MeleeAttack());
        }
    }
    /// <summary>
    /// Spawns RangeEffect at RangePoint with the prefab's own rotation and hands it the current
    /// Target, the travel length divided by ProjectileSpeed, and Damage. The callers in this class
    /// do not use the returned object.
    /// </summary>
    public GameObject CreateRangeEffect(float length)
    {
        GameObject obj = Instantiate(RangeEffect, RangePoint.position, RangeEffect.transform.rotation) as GameObject;
        TargetProjectile target = obj.GetComponent<TargetProjectile>();
        target.Target = Target;
        target.Length = length / ProjectileSpeed;
        target.Damage = Damage;
        return obj;
    }

    /// <summary>
    /// Turns until RotateToward returns at least 0.95, which is within about 18 degrees of the
    /// target, before attacking.
    /// </summary>
    IEnumerator RangeAttack()
    {
        State = eBossState.RangeAttack;

        NavigationPlay(false);
        while (RotateToward() < 0.95f)
        {
            yield return new WaitForSeconds(0.01f);
        }

        // For example, MoveSpeed 0.5 gives 0.35, which is raised to the 0.5 floor.
        float motionSpeed = 0.7f * MoveSpeed;
        motionSpeed = motionSpeed < 0.5f ? 0.5f : motionSpeed;

        AnimationState attack = CrossPlay(AttackRange.name);
        attack.speed = motionSpeed;
        audioAttack.PlayOneShot();

        // Real-time length of the clip at this speed, minus 0.1 seconds. A 2-second clip at 0.7
        // speed gives about 2.757 seconds.
        float motlength = animation[AttackRange.name].length / motionSpeed - 0.1f;
        // Each pattern's wait fractions add up to 1.0 (0.2+0.2+0.2+0.4 and 0.4+0.3+0.1+0.2), so
        // Idle resumes about when the attack clip ends.
        int rot = Random.Range(0, 2);//0 : max 1
        if (rot < 1)
        {
            //실드 뽑으면서 실드 오브젝트 투척
            yield return new WaitForSeconds(motlength * 0.2f);
            if (RangeAttackFlag[0])
            {
                CreateRangeEffect(3.0f);
            }
            //두번째 마인 딜레이
            yield return new WaitForSeconds(motlength * 0.2f);
            if (RangeAttackFlag[1])
            {
                CreateRangeEffect(2.0f);
            }
            //세번째 마인 딜레이
            yield return new WaitForSeconds(motlength * 0.2f);
            if (RangeAttackFlag[2])
            {
                CreateRangeEffect(3.0f);
            }
            yield return new WaitForSeconds(motlength * 0.4f);
            CrossPlay(Idle.name);

        }
        else
        {
            yield return new WaitForSeconds(motlength * 0.4f);
            if (RangeAttackFlag[0])
            {
                CreateRangeEffect(3.0f);
            }
            yield return new WaitForSeconds(motlength * 0.3f);
            if (RangeAttackFlag[1])
            {
                CreateRangeEffect(3.0f);
            }
            yield return new WaitForSeconds(motlength * 0.1f);
            if (RangeAttackFlag[2])
            {
                CreateRangeEffect(3.0f);
            }
            yield return new WaitForSeconds(motlength * 0.2f);
            CrossPlay(Idle.name);
        }

        //대기 시간
        yield return new WaitForSeconds(AttakAfterDelay);
        // If melee is allowed, the boss closes in. Otherwise it repositions, choosing the fast
        // move when health is below half.
        StopAllCoroutines();
        if (isMeleeAttack)
        {
            StartCoroutine(MoveToMelee(true));
        }
        else
        {
            if (HealthRatio < 0.5f)
            {
                StartCoroutine(MoveToRangeSpeed(true));
            }
            else
            {
                StartCoroutine(MoveToRange(true));
            }
        }

    }

    /// <summary>
    /// Low-health range attack with up to five projectiles. Both branches wait a total of 0.7 of
    /// the motion before the shared final 0.3 wait, so the two patterns end together.
    /// </summary>
    IEnumerator RangeAttackSpeed()
    {
        State = eBossState.RangeAttack;

        NavigationPlay(false);
        while (RotateToward() < 0.95f)
        {
            yield return new WaitForSeconds(0.01f);
        }

        AnimationState attack = CrossPlay(AttackRange.name);
        float motionSpeed = 0.7f * MoveSpeed;
        motionSpeed = motionSpeed < 0.5f ? 0.5f : motionSpeed;
        attack.speed = motionSpeed;
        audioAttack.PlayOneShot();

        float motlength = animation[AttackRange.name].length / motionSpeed - 0.1f;
        int rot = Random.Range(0, 2);//0 : max 1
        if (rot < 1)
        {
            //랜덤 스폰 시간
            yield return new WaitForSeconds(motlength * 0.1f);
            if (RangeAttackFlag[0])
            {
                CreateRangeEffect(1.0f);
            }
            yield return new WaitForSeconds(motlength * 0.2f);
            if (RangeAttackFlag[0])
            {
                CreateRangeEffect(2.0f);
            }
            yield return new WaitForSeconds(motlength * 0.1f);
            if (RangeAttackFlag[1])
            {
                CreateRangeEffect(2.0f);
            }
            yield return new WaitForSeconds(motlength * 0.1f);
            if (RangeAttackFlag[2])
            {
                CreateRangeEffect(2.5f);
            }
            yield return new WaitForSeconds(motlength * 0.2f);
            if (RangeAttackFlag[3])
            {
                CreateRangeEffect(3.0f);
            }
        }
        else
        {
            //랜덤 스폰 시간
            yield return new WaitForSeconds(motlength * 0.15f);
            if (RangeAttackFlag[0])
            {
                CreateRangeEffect(3.0f);
            }
            yield return new WaitForSeconds(motlength * 0.15f);
            if (RangeAttackFlag[1])
            {
                CreateRangeEffect(3.0f);
            }
            yield return new WaitForSeconds(motlength * 0.4f);
            if (RangeAttackFlag[2])
            {
                CreateRangeEffect(2.0f);
            }
        }
        yield return new WaitForSeconds(motlength * 0.3f);
        CrossPlay(Idle.name);

        //대기 시간
        yield return new WaitForSeconds(AttakAfterDelay * 0.5f);
        StopAllCoroutines();
        // At low health with melee allowed, Random.Range(0, 4) < 3 gives a 3 in 4 chance to
        // reposition quickly and a 1 in 4 chance to charge.
        if (isMeleeAttack)
        {
            if (HealthRatio < 0.5f)
            {
                if (Random.Range(0, 4) < 3)
                {
                    StartCoroutine(MoveToRangeSpeed(true));
                }
                else
                {
                    StartCoroutine(MoveToMelee(true));
                }
            }
            else
            {
                StartCoroutine(MoveToMelee(true));
            }
        }
        else
        {
            StartCoroutine(MoveToRangeSpeed(true));
        }
    }

    /// <summary>
    /// Plays HardAttack at half speed after facing the target. Its timing comes from the Attack
    /// clip's length divided by 0.5. For example, a 1.2-second Attack clip gives 2.4 seconds, and
    /// with HardAttackPoint 0.7 the damage is sent at 1.68 seconds.
    /// </summary>
    IEnumerator HardMeleeAttack()
    {
        State = eBossState.HardMeleeAttack;

        NavigationPlay(false);
        while (RotateToward() < 0.95f)
        {
            yield return new WaitForSeconds(0.01f);
        }

        AnimationState attack = CrossPlay(HardAttack.name);
        attack.speed = 0.5f;
        audioAttack.PlayOneShot();

        float motlength = animation[Attack.name].length / 0.5f;
        yield return new WaitForSeconds(motlength * HardAttackPoint);
        // Team -1 passes the team filter in this class's GetDamage regardless of the receiver's
        // team. DontRequireReceiver keeps targets without ApplyDamage from raising an error.
        Target.SendMessage("ApplyDamage", new DamageInfo
        {
            Damage = Damage * 3,
            Team = -1
        }, SendMessageOptions.DontRequireReceiver);
        yield return new WaitForSeconds(motlength * 0.4f);
        CrossPlay(Idle.name, 0.4f);
        //대기 시간
        yield return new WaitForSeconds(AttakAfterDelay * 0.7f);
        StopAllCoroutines();
        StartCoroutine(MoveToRangeNoNavMesh(true));
    }
    /// <summary>
    /// Normal melee hit: damage is sent at 60% of the Attack clip and Idle resumes after the
    /// remaining 40%, then the boss repositions without the NavMesh.
    /// </summary>
    IEnumerator MeleeAttack()
    {
        State = eBossState.MeleeAttack;

        NavigationPlay(false);
        while (RotateToward() < 0.95f)
        {
            yield return new WaitForSeconds(0.01f);
        }

        CrossPlay(Attack.name);
        audioAttack.PlayOneShot();

        float motlength = animation[Attack.name].length;
        yield return new WaitForSeconds(motlength * 0.6f);
        Target.SendMessage("ApplyDamage", new DamageInfo
        {
            Damage = Damage,
            Team = -1
        }, SendMessageOptions.DontRequireReceiver);
        yield return new WaitForSeconds(motlength * 0.4f);
        CrossPlay(Idle.name, 0.4f);
        //대기 시간
        yield return new WaitForSeconds(AttakAfterDelay * 0.5f);
        StopAllCoroutines();
        StartCoroutine(MoveToRangeNoNavMesh(true));
    }
    /// <summary>
    /// Turns the boss in the horizontal plane by at most 0.1×TurnSpeed degrees per call. It returns
    /// the cosine of the remaining angle to the target: 1 when facing it, and 0.95 at about 18
    /// degrees. The callers loop on this return value until it is high enough.
    /// </summary>
    public float RotateToward()
    {
        Vector3 look = Target.transform.position - transform.position;
        look.y = 0f;
        transform.rotation = Quaternion.RotateTowards(transform.rotation,
            Quaternion.LookRotation(look), 0.099999994f * TurnSpeed);
        look.Normalize();
        return Vector3.Dot(transform.forward, look);
    }

    /// <summary>
    /// Clears Invincible 0.1 seconds after a hit taken while casting.
    /// </summary>
    IEnumerator InvincibleDelay()
    {
        yield return new WaitForSeconds(0.1f);
        Invincible = false;
    }

    /// <summary>
    /// Returns to Idle only if Struck is still the current clip, so a clip started during the 0.3
    /// seconds is not overridden.
    /// </summary>
    IEnumerator Strucked()
    {
        CrossPlay(Struck.name, 0.1f);
        yield return new WaitForSeconds(0.3f);
        if (CurrentPlayName == Struck.name)
        {
            CrossPlay(Idle.name);
        }
    }

    /// <summary>
    /// Plays the same reaction as Strucked, then after a further 0.5 seconds breaks off the melee
    /// approach by starting MoveToRange.
    /// </summary>
    IEnumerator CancelStrucked()
    {
        CrossPlay(Struck.name, 0.1f);
        yield return new WaitForSeconds(0.3f);
        if (CurrentPlayName == Struck.name)
        {
            CrossPlay(Idle.name);
        }
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(MoveToRange(true));
    }

    /// <summary>
    /// Nearly freezes every animation state at 0.001 speed and stops navigation for timeIce
    /// seconds. It leaves State unchanged, so ChangeState afterwards resumes from the phase the
    /// boss was in when frozen.
    /// </summary>
    IEnumerator Iced(float timeIce)
    {
        IsIced = true;
        Invincible = false;
        foreach (AnimationState animState in animation)
        {
            animState.speed = 0.001f;
        }
        NavigationPlay(false);

        yield return new WaitForSeconds(timeIce);
        foreach (AnimationState animState in animation)
        {
            animState.speed = 1.0f;
        }
        NavigationPlay(true);
        IsIced = false;
        Invincible = false;
        ChangeState();
    }

    /// <summary>
    /// Starts a dissolve if a Dissolve component exists or a dissolve shader is available. It then
    /// disables the collider and plays the death clip at 0.3 speed. Collider and navigation are
    /// turned off so the boss takes no further hits or movement.
    /// </summary>
    IEnumerator Died(float nuckLength = 0.1f)
    {
        Dissolve kCom = gameObject.GetComponent<Dissolve>();
        if (null == kCom && null != AMoviePlayer.R().DissolveShader)
            kCom = gameObject.AddComponent<Dissolve>();
        if (null != kCom)
            kCom.TriggerDissolve();

        State = eBossState.Die;
        IsDieState = true;
        foreach (AnimationState animState in animation)
        {
            animState.speed = 1.0f;
        }
        if (collider != null)
        {
            collider.enabled = false;
        }
        NavigationPlay(false);
        AnimationState dieMotion = CrossPlay(Die.name, 0.1f);
        dieMotion.speed = 0.3f;
        // Knockback runs for 2 seconds, with the step shrinking by 0.01 per tick down to zero.
        // With nuckLength 0.1, the ten steps add up to 0.55 units.
        float nextTime = Time.time + 2.0f;
        float size = nuckLength;
        while (Time.time < nextTime)
        {
            transform.position -= HitDirection * size;
            yield return new WaitForSeconds(0.01f);
            size -= 0.01f;
            if (size < 0)
                size = 0f;
        }
        if (ZombieSpawnManager.Instance != null)
        {
            ZombieSpawnManager.Instance.Remove(this);
        }

        GameObject kObjPrefab = MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Effect/deadeffect");
        if ((bool)kObjPrefab)
        {
            GameObject kObjEffect = Instantiate(kObjPrefab, transform.position, Quaternion.identity) as GameObject;
        }

        // The object is destroyed here only when no Dissolve component was found or added.
        if (null == kCom)
        {
            yield return new WaitForSeconds(1.0f);
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Restarts behaviour from State. Both range phases reposition through MoveToRangeNoNavMesh,
    /// and every other phase, including Struck and HardMeleeAttack, charges with MoveToMelee.
    /// </summary>
    public void ChangeState()
    {
        StopAllCoroutines();
        if (State == eBossState.Patrol)
        {
            StartCoroutine(Patrol());
        }
        else if (State == eBossState.MoveMelee)
        {
            StartCoroutine(MoveToMelee(true));
        }
        else if (State == eBossState.MoveRange)
        {
            StartCoroutine(MoveToRangeNoNavMesh(true));
        }
        else if (State == eBossState.RangeAttack)
        {
            StartCoroutine(MoveToRangeNoNavMesh(true));
        }
        else if (State == eBossState.MeleeAttack)
        {
            StartCoroutine(MoveToMelee(true));
        }
        else
        {
            StartCoroutine(MoveToMelee(true));
        }
    }

    /// <summary>
    /// Receiver for SendMessage("ApplyDamage"); such hits are treated as upper-body hits.
    /// </summary>
    void ApplyDamage(DamageInfo info)
    {
        GetDamage(HitPoint.eHitPoint.UpperBody, info);
    }
    /// <summary>
    /// If the removed object was the current target, the boss drops it and goes back to Patrol to
    /// find another one, unless it is already dying.
    /// </summary>
    public override void RemoveZombie(GameObject objPlayer)
    {
        if (Target == objPlayer)
        {
            StopAllCoroutines();
            Target = null;
            if (State != eBossState.Die)
            {
                StartCoroutine(Patrol());
            }
        }
    }

    /// <summary>
    /// Kills the boss without the team, invincibility or damage checks. Died uses its default
    /// knockback and whatever HitDirection was last stored.
    /// </summary>
    public override void PerforceDie()
    {
        Health = 0;
        Invincible = false;
        InvinciblieBuffTime = Time.time;
        audioDeath.PlayOneShot();
        StopAllCoroutines();
        StartCoroutine(Died());
    }
    /// <summary>
    /// Ignored once the boss is dying, so a freeze cannot interrupt Died.
    /// </summary>
    public override void IcedState(float timeIce)
    {
        if (State == eBossState.Die)
            return;
        StopAllCoroutines();
        StartCoroutine(Iced(timeIce));
    }

    /// <summary>
    /// Adds damage.Damage to Health, clamps it to 0..OriginalHealth, and shows the amount just
    /// below the agent's height.
    /// </summary>
    public override void GetHealth(HitPoint.eHitPoint hitPoint, DamageInfo damage)
    {
        Health += damage.Damage;
        Health = Mathf.Clamp(Health, 0, OriginalHealth);
        UISingletone<DamageShow>.Instance.PlayOne(damage.Damage,
            transform.position + Vector3.up * (navi.height - 0.3f), hitPoint);
    }

    /// <summary>
    /// Checks run in order: the team filter (accepting damage.Team -1 or this zombie's own Team), a
    /// dead boss, the buff window and Invincible. Any failed check drops the hit entirely.
    /// </summary>
    public override void GetDamage(HitPoint.eHitPoint hitPoint, DamageInfo damage)
    {
        float nuckDist = 0.1f;
        if (damage.Team != -1 && damage.Team != Team)
            return;
        if (State == eBossState.Die)
            return;
        if (Time.time < InvinciblieBuffTime)
        {
            return;
        }
        if (Invincible)
            return;

        eleHitRatio eleRatio = damageRatio.Find(data => data.positionHit == hitPoint);
        if (eleRatio != null)
        {
            PlayInformation.Instance.Shot(hitPoint);

            Defense = Mathf.Clamp(Defense, 0f, 0.9f);
            // The clamped Defense, the hit point's ratio and the incoming damage go to
            // PlayerAbility to get the health loss.
            int calc = PlayerAbility.Instance.GetResultDamage(damage, eleRatio, Defense);

            Health -= calc;
            // On a lethal hit, knockback is 0.1 by default, 0.2 for a shotgun, and is replaced by
            // DistanceNuck when that is positive. State is set to Die here, before the interrupt
            // check below.
            if (Health <= 0)
            {
                if(damage.IsShotgun)
                    nuckDist = 0.2f;
                if (damage.DistanceNuck > 0)
                    nuckDist = damage.DistanceNuck;
                HitDirection = damage.NuckDirection.normalized;
                State = eBossState.Die;
                PlayInformation.Instance.WeaponKill(damage.WeaponType, hitPoint);
            }

            // Barrel, shotgun and RPG hits cancel a melee phase through CancelStrucked. A lethal
            // hit has already set Die, so it skips this.
            if (State == eBossState.MoveMelee || State == eBossState.MeleeAttack || State == eBossState.HardMeleeAttack)
            {
                if (damage.WeaponType == WeaponScript.WeaponType.Barrel ||
                                    damage.WeaponType == WeaponScript.WeaponType.ShotGun ||
                                                        damage.WeaponType == WeaponScript.WeaponType.RPG)
                {
                    StopAllCoroutines();
                    StartCoroutine(CancelStrucked());
                }
            }

            if (State == eBossState.Die)
            {
                audioDeath.PlayOneShot();
            }
            else
            {
                audioStruck.PlayOneShot();
            }
            UISingletone<DamageShow>.Instance.PlayOne(-calc, damage.HitPoint, hitPoint, damage.IsCritical);
            UISingletone<DamageShow>.Instance.PlayHpOne(this);

        }
        // While iced, hits clear Invincible, and only a lethal one starts Died. While casting, a
        // short invincibility follows each hit. Otherwise, a non-lethal hit plays Strucked only
        // when the boss is idling.
        if (IsIced)
        {
            Invincible = false;
            if (State == eBossState.Die)
            {
                StopAllCoroutines();
                StartCoroutine(Died(nuckDist));
            }
        }
        else if (IsCasting)
        {
            if (State == eBossState.Die)
            {
                StopAllCoroutines();
                StartCoroutine(Died(nuckDist));
            }
            StartCoroutine(InvincibleDelay());
        }
        else
        {
            if (State == eBossState.Die)
            {
                StopAllCoroutines();
                StartCoroutine(Died(nuckDist));
            }
            else if (CurrentPlayName == Idle.name)
            {
                StartCoroutine(Strucked());
            }
        }
    }
}
