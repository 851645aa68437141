/*
 * Runs one monster's behaviour as a chain of coroutines. Move chases the Target with the
 * NavMeshAgent, turns to face it and attacks in range. Patrol looks for an opposing-team target,
 * and Strucked and Iced pause the monster and then restart Move. Died grants rewards, spawns
 * follow-up monsters and removes the body. Most transitions call StopAllCoroutines before starting
 * the next coroutine, so usually only one behaviour coroutine is live. AiPatternManager holds
 * skill patterns with a cooldown and a success roll. They are checked at spawn, on every movement
 * tick, after hits and on death. A pattern that fires pre-empts the current coroutine with a cast
 * coroutine, which ends by starting Move or Died.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using LitJson;
using UnityEngine;

/// <summary>
///     몬스터 AI관련 클래스
/// </summary>
[AdvancedInspector]
public class ZombieScript : ZombieBase
{
    /// <summary>
    ///     AI의 상태값
    /// </summary>
    /// <value>The state of the E zombie.</value>
    public enum eZombieState
    {
        /// <summary>
        /// Of these states, the code below reads only Move (which gates entry into the attack loop)
        /// and Die (which makes damage, ice and the time checks return early).
        /// </summary>
        Patrol,
        Move,
        Attack,
        Struck,
        Die,
        In
    }
    /// <summary>
    ///     스킬 관리자
    /// </summary>
    [Serializable]
    [Expandable]
    public class AiPatternManager : object
    {
        /// <summary>
        /// While true, CheckPattern still ages every pattern's timer but lets none fire;
        /// MainPatternExcute sets it back to false.
        /// </summary>
        public bool isLock = false;
        /// <summary>
        /// Order matters: CheckPattern stops scanning at the first pattern that fires, so earlier
        /// entries win when several are ready.
        /// </summary>
        [Inspect] public List<AiPattern> listPatterns = new List<AiPattern>();

        //----------------------------
        // Enum
        //----------------------------
        public enum ActiveCondition
        {
            /// <summary>
            /// Time, OverHp70 and OverHp50 are checked on every movement tick, the UnderHp
            /// conditions after a non-lethal hit, Die after a lethal hit, and Spawn each time Move
            /// starts.
            /// </summary>
            UnderHp30, //    Hp 30% 이하
            UnderHp50, //    Hp 50% 이하
            UnderHp70, //    Hp 70% 이하
            Time, //         시간
            Die, //           사망시
            Spawn, //        생성시
            OverHp50,
            OverHp70,
        }

        /// <summary>
        /// Selects both the effect prefab (GetEffectObject) and the branch of the cast switch; None
        /// marks an empty table slot that ApplyTableData skips.
        /// </summary>
        public enum ActiveType
        {
            None,
            Speed, //        이속 증가
            Damage, //       공격력 증가
            AttackSpeed, //  공격 속도 증가
            Defense, 
            Explosion, //    폭발 후 사망
            RangeAttack, //  타겟 공격
            MotionSpeed, //  모션 속도 증가

            Dull, //         일정시간 정지
            Heal, //         일정 반경 회복
            Invincible, //   무적
            Taunt, //도발
        }

        /// <summary>
        /// Must not be called from inside CheckPattern's loop, because removing from a List while a
        /// foreach walks it throws.
        /// </summary>
        public void Destroy(AiPattern sample)
        {
            listPatterns.Remove(sample);
        }

        /// <summary>
        /// Called from Awake so that each pattern records its configured delay as the reload value
        /// and starts counting from now.
        /// </summary>
        public void Start()
        {
            foreach (var listone in listPatterns)
            {
                listone.initialTime();
            }
        }

        /// <summary>
        /// For each pattern it ages the timer, then calls Update on patterns whose condition equals
        /// the given one. Here isSuccess is the caller's verdict on that condition, for example
        /// CheckCondition for an HP threshold. At most one pattern fires per call.
        /// </summary>
        public void CheckPattern(ActiveCondition condition, bool isSuccess, ZombieScript zombie)
        {
            foreach (var listone in listPatterns)
            {
                // Runs before the lock and condition tests, so every pattern's cooldown keeps
                // running even when it cannot fire.
                listone.TimeSpend();
                if (isLock == false)
                {
                    if (condition == listone.conditionActive)
                    {
                        if (listone.Update(condition, isSuccess, zombie, this))
                        {
                            // The patterns after the one that fired get no TimeSpend on this call,
                            // but their preTime stays older, so their next TimeSpend still counts
                            // the skipped time.
                            break;
                        }
                    }
                }
            }
            // Removal waits until after the loop because the list cannot change while foreach
            // walks it; a pattern with isDestroy set is dropped after its first successful fire.
            listPatterns.RemoveAll((data) =>
            {
                const bool c = true;
                return data.flagDestory == c;
            });
        }

        [Serializable]
        [Expandable]
        public class AiPattern
        {
            /// <summary>
            /// Remaining seconds before the pattern may fire; it counts down in TimeSpend and is
            /// refilled from orgTime after each attempt.
            /// </summary>
            [Inspect] public float    timePreDelay;
            /// <summary>
            /// Compared with a roll of 0 to 99 using &lt;=, so 30 lets the 31 rolls 0..30 pass and
            /// 100 always passes.
            /// </summary>
            [Inspect] public int      probailitySuccess;

            [Inspect] public ActiveCondition conditionActive;
            [Inspect] public ActiveType typeActive;
            [Inspect] public float      valueActive;
            [Inspect("IsRange")] public float      valueRange;
            [Inspect("IsDuration")] public float      valueDuration;
            /// <summary>
            /// When true, a successful fire sets flagDestory, and CheckPattern then removes the
            /// pattern, making it one-shot.
            /// </summary>
            [Inspect] public bool       isDestroy = true;
            public  bool       flagDestory;
            /// <summary>
            /// preTime is the last time TimeSpend ran; orgTime is the reload delay captured by
            /// initialTime.
            /// </summary>
            private float preTime;
            private float orgTime;
            /// <summary>
            /// Set on every Update call; the cast coroutines read its Animation component to get
            /// clip lengths.
            /// </summary>
            public ZombieScript ZombieData { get; private set; }

            /// <summary>
            /// Named by the Inspect attribute on valueRange. These are the types whose code reads
            /// valueRange: the RangeAttack distance check, the Heal radius and the Explosion
            /// radius.
            /// </summary>
            public bool IsRange()
            {
                return typeActive == ActiveType.Explosion
                       || typeActive == ActiveType.RangeAttack
                       || typeActive == ActiveType.Heal;
            }

            /// <summary>
            /// Named by the Inspect attribute on valueDuration. RangeAttack uses it as the
            /// projectile Length and the wait, Invincible as the buff time, and Dull (in the normal
            /// cast) as the idle time.
            /// </summary>
            public bool IsDuration()
            {
                return typeActive == ActiveType.RangeAttack
                       || typeActive == ActiveType.Invincible
                       || typeActive == ActiveType.Dull;
            }

            /// <summary>
            /// Must run before the first TimeSpend. Otherwise preTime is 0, so the first tick
            /// subtracts the whole Time.time since startup, and orgTime is 0, so every reload is
            /// instant.
            /// </summary>
            public void initialTime()
            {
                preTime = Time.time;
                orgTime = timePreDelay;
            }

            /// <summary>
            /// Example: with timePreDelay 2, preTime 10 and Time.time 10.5, timePreDelay becomes
            /// 1.5 and preTime becomes 10.5.
            /// </summary>
            public void TimeSpend()
            {
                timePreDelay -= Time.time - preTime;
                preTime = Time.time;
            }

            /// <summary>
            /// Returns true only when the pattern actually starts its action. That happens when the
            /// cooldown has expired, isSuccess is set, the roll passes and CheckExtraCondition
            /// allows it. The action itself starts synchronously through PlayAiPatternActionApply.
            /// </summary>
            public bool Update(ZombieScript.AiPatternManager.ActiveCondition conditionWant, bool isSuccess, ZombieScript zombie, AiPatternManager manger)
            {
                ZombieData = zombie;

                //----------------------------
                // Time Pattern
                //----------------------------
                if (timePreDelay <= 0.0f)
                {
                    // When the condition is not met the expired timer is left at or below zero, so
                    // the pattern can fire on the first later call where the condition holds.
                    if (isSuccess)
                    {
                        // Random.Range with int arguments excludes the upper bound, so the roll is
                        // 0..99.
                        var randValue = UnityEngine.Random.Range(0, 100);
                        if (randValue <= probailitySuccess)
                        {
                            // Currently this only filters RangeAttack, which needs a Target within
                            // valueRange.
                            if (zombie.CheckExtraCondition(typeActive, valueActive, valueRange))
                            {
                                // This call stops every coroutine on the zombie and starts the
                                // cast coroutine before Update returns.
                                zombie.PlayAiPatternActionApply(this);
                                if (isDestroy) flagDestory = true;

                                // The reload restarts from the moment of firing.
                                timePreDelay = orgTime;
                                preTime = Time.time;
                                return true;
                            }
                        }
                        
                        // A failed roll or a failed extra condition still costs a full reload; for
                        // example, with orgTime 5 the pattern cannot try again for 5 seconds.
                        timePreDelay = orgTime;
                    }
                }

                return false;
            }

            public override string ToString()
            {
                // Produces text such as "Time:Heal" from the condition and type enum names.
                return string.Format("{0}:{1}", conditionActive, typeActive);
            }
        }

    }

    /// <summary>
    ///     만약 이 클래스에 function을 추가 한다면
    ///     꼭, loadPlayer를 참조해서 자신이 파괴되는 안되는 루틴을 정확히 정해준다. 
    /// </summary>

    //-------------------------------------------------
    // Animation
    //-------------------------------------------------
    [Inspect] public AnimationClip Walking;
    [Inspect] public AnimationClip Running;
    [Inspect] public AnimationClip Die;
    [Inspect] public AnimationClip Attack;
    [Inspect] public AnimationClip Idle;
    [Inspect] public AnimationClip Struck;

    [Inspect] public AnimationClip AttackRange;
    [Inspect] public AnimationClip Casting;
    [Inspect] public ZombieType ZombieKind;

    /// <summary>
    /// Set in Awake; ElapsedTime measures from it.
    /// </summary>
    private float startTime;           //  alive time.
    [Inspect] public float Speed;               //  AI의 speed값.
    [Inspect] public float TurnSpeed;           //  AI의 회전 speed값
    [Inspect] public float StruckedTime;        //  맞았을 때, 경직되는 값 

    /// <summary>
    /// GetDamage clamps this to 0..0.9 on every hit and writes the clamped value back, so Defense
    /// buffs beyond 0.9 are lost at the next hit.
    /// </summary>
    [Inspect] public float Defense;             //  받는 데미지 감소값 
    /// <summary>
    /// Sets the walking clip's playback speed in Move and multiplies attack and cast clip lengths
    /// when wait times are worked out.
    /// </summary>
    [Inspect] public float MotionSpeed;         //  이동 할 때, 변경되는 모션 속도 
    /// <summary>
    /// A positive value is an extra idle pause after each attack; a negative value is instead added
    /// to the attack motion wait (motlength minus a negative number).
    /// </summary>
    [Inspect] public float AttakAfterDelay;     //  다음 공격 까지 대기시간 
    /// <summary>
    /// After ApplyTableData this holds a squared distance, because it is compared with
    /// SqrMagnitude; 12 is also the floor, which is about 3.46 units.
    /// </summary>
    [Inspect] public float ValidAttackLength = 12.0f;  //  시야 거리
    [Inspect] public int GiveExp = 10;          //  블럭이 줄 경험치
    [Inspect] public int GiveGold = 50;          //  블럭이 줄 골드
    [Inspect] public int Damage;                //  블럭이 줄 데미지 
    [Inspect] public int Level;                 //  블럭의 레벨값 
    /// <summary>
    /// One entry per hit position; a hit on a position with no entry changes no health, although
    /// GetDamage still runs its state branches.
    /// </summary>
    [Inspect] public List<ZombieBase.eleHitRatio> damageRatio = new List<ZombieBase.eleHitRatio>();

    /// <summary>
    /// Rebuilt from the table in ApplyTableData; ticked and fired from Move, GetDamage and
    /// CheckTimePattern.
    /// </summary>
    [Inspect] public AiPatternManager patterns = new AiPatternManager();
    /// <summary>
    /// RangePoint is where RangeAttack effects spawn; RangeEffect is the prefab GetEffectObject
    /// returns for RangeAttack.
    /// </summary>
    [Inspect] public Transform RangePoint;
    [Inspect] public GameObject RangeEffect;
    /// <summary>
    /// RangeStartTime and BuffStartTime are the waits between starting the cast animation and
    /// spawning the effect, for range and non-range skills respectively.
    /// </summary>
    [Inspect] public float RangeStartTime;
    [Inspect] public Transform BuffPoint;
    [Inspect] public float BuffStartTime;

    /// <summary>
    /// Monster table ids spawned by Died; only ids greater than 0 are created.
    /// </summary>
    [Inspect] public List<int> DiedCreateZombies = new List<int>();

    //--
    // 사운드
    [Inspect] public AudioClip audioSpawn;
    [Inspect] public AudioClip audioStruck;
    [Inspect] public AudioClip audioDeath;
    [Inspect] public AudioClip audioAttack;

    //--
    // SelectParameters
    private GameObject target;              //  공격 대상.
    private Collider   collider;//  충돌처리 
    /// <summary>
    /// Written by the coroutines and GetDamage; see eZombieState for the values the code reads
    /// back.
    /// </summary>
    private eZombieState State;				//  AI State Value

    //-------------------------------------------------
    // Access Function
    //-------------------------------------------------
    public float ElapsedTime
    {
        // Seconds since Awake ran.
        get { return Time.time - startTime; }
    }

    /// <summary>
    /// While set, a non-lethal hit does not stop coroutines, so the freeze runs to the end.
    /// </summary>
    public bool IsIced { get; set; }

    /// <summary>
    /// Set during a normal cast; a non-lethal hit then leaves the cast running instead of starting
    /// Strucked.
    /// </summary>
    public bool IsCasting { get; set; }

    /// <summary>
    /// When true, GetDamage ignores every hit; InvincibleDelay and the cast coroutines clear it.
    /// </summary>
    public bool Invincible { get; set; }

    /// <summary>
    /// An absolute Time.time value before which GetDamage ignores hits; the Invincible skill pushes
    /// it into the future.
    /// </summary>
    public float InvinciblieBuffTime { get; set; }

    /// <summary>
    /// Set from the lethal hit's knock direction, normalised; Died moves the body against it.
    /// </summary>
    public Vector3 HitDirection { get; set; }


    /// <summary>
    /// The buff effect currently parented under BuffPoint; a new buff cast destroys it first, so at
    /// most one stays attached.
    /// </summary>
    private GameObject linkBuffObject;
    /// <summary>
    /// The pattern MainPatternExcute runs; it is set just before each cast starts.
    /// </summary>
    public AiPatternManager.AiPattern ReserveSkill { get; set; }

    public float ApplySpeed
    {
        // Inspector speeds are ten times the agent's speed; for example, Speed 30 gives navi.speed
        // 3.
        set { navi.speed = value * 0.1f; }
    }

    [Inspect] public bool isNavigation = false;
    /// <summary>
    /// Applies one monster table row. It needs Awake to have run first, because it calls
    /// systemBuff.Init on the component Awake creates.
    /// </summary>
    public override void ApplyTableData(MonsterTable.Monster data)
    {
        // Multiplies the current scale, so a second call compounds it; for example, Scale 1.5
        // twice gives 2.25.
        transform.localScale = transform.localScale * data.Scale;
        DiedCreateZombies = new List<int>()
            {
                data.DiedCreate1,
                data.DiedCreate2,
                data.DiedCreate3,
                data.DiedCreate4 
            };
        this.Speed = data.Speed;
        this.StruckedTime = data.StruckedTime;
        // In the endless dungeon, health and damage come from the dungeon instead of the stage
        // difficulty scaling of the table values.
        if (null != AEndlessDungeon.R())
        {
            this.Health = AEndlessDungeon.R().HP();
            this.Damage = AEndlessDungeon.R().Damage();
        }
        else
        {
            this.Health = MonoSingletone<PlayInformation>.Instance.GetHealthByStageDiffcult(data.Health);
            this.Damage = MonoSingletone<PlayInformation>.Instance.GetDamageByStageDiffcult(data.Damage);
        }

        // The 100% reference that CheckCondition divides by and that GetHealth clamps to.
        this.OriginalHealth = Health;

        this.AttakAfterDelay = data.AttackAfterDelay;
        systemBuff.Init(this);
        // Squared to match SqrMagnitude. For example, AttackLength 3 gives 9, which is raised to
        // the floor of 12, while AttackLength 5 gives 25.
        ValidAttackLength = data.AttackLength * data.AttackLength;

        if (ValidAttackLength < 12.0f)
        {
            ValidAttackLength = 12.0f;
        }

        Level = data.Level;
        // Up to three table slots become patterns, and a slot whose type is None adds nothing.
        // These new patterns have not been through initialTime.
        patterns.listPatterns.Clear();
        if (data.AP1_Type != ZombieScript.AiPatternManager.ActiveType.None)
            patterns.listPatterns.Add(new AiPatternManager.AiPattern()
                {
                    timePreDelay = data.AP1_PreDelay,
                    probailitySuccess = data.AP1_Probaility,
                    conditionActive = data.AP1_Condition,
                    typeActive = data.AP1_Type,
                    valueActive = data.AP1_Value,
                    valueRange = data.AP1_Range,
                    valueDuration = data.AP1_Duration,
                    isDestroy = data.AP1_IsDestroy
                });
        if (data.AP2_Type != ZombieScript.AiPatternManager.ActiveType.None)
            patterns.listPatterns.Add(new AiPatternManager.AiPattern()
                {
                    timePreDelay = data.AP2_PreDelay,
                    probailitySuccess = data.AP2_Probaility,
                    conditionActive = data.AP2_Condition,
                    typeActive = data.AP2_Type,
                    valueActive = data.AP2_Value,
                    valueRange = data.AP2_Range,
                    valueDuration = data.AP2_Duration,
                    isDestroy = data.AP2_IsDestroy
                });
        if (data.AP3_Type != AiPatternManager.ActiveType.None)
            patterns.listPatterns.Add(new AiPatternManager.AiPattern()
                {
                    timePreDelay = data.AP3_PreDelay,
                    probailitySuccess = data.AP3_Probaility,
                    conditionActive = data.AP3_Condition,
                    typeActive = data.AP3_Type,
                    valueActive = data.AP3_Value,
                    valueRange = data.AP3_Range,
                    valueDuration = data.AP3_Duration,
                    isDestroy = data.AP3_IsDestroy
                });

        // Only entries for Head, LowerBody and UpperBody take table values; entries for any other
        // position keep their inspector value.
        for (int i = 0; i < this.damageRatio.Count; ++i)
        {
            switch (this.damageRatio[i].positionHit)
            {
                case HitPoint.eHitPoint.Head:
                    this.damageRatio[i].damageRatio = data.Head;
                    break;
                case HitPoint.eHitPoint.LowerBody:
                    this.damageRatio[i].damageRatio = data.Lower;
                    break;
                case HitPoint.eHitPoint.UpperBody:
                    this.damageRatio[i].damageRatio = data.Upper;
                    break;              
            }
        }
    }

    /// <summary>
    /// Does nothing while the agent is disabled, which includes not recording isNavigation.
    /// </summary>
    public override void NavigationPlay(bool isPlay)
    {
        if (navi.enabled)
        {
            isNavigation = isPlay;
            if (isPlay)
            {
                // Acceleration grows with Speed; for example, Speed 30 gives 6 + 21 = 27. Stopping
                // uses 50 so the agent brakes quickly.
                navi.acceleration = 6.0f + Speed * 0.7f;
                navi.Resume();
            }
            else
            {
                navi.acceleration = 50.0f;
                navi.Stop();
            }
        }


    }

    /// <summary>
    /// Looks for a bone by exact name and makes it a hit zone. A missing bone is silently skipped.
    /// </summary>
    void AttachCollider(List<Transform> listTrans, string name, HitPoint.eHitPoint hitType)
    {
        Transform findData = listTrans.Find(data => data.name == name);
        if (findData != null)
        {
            // Tag and layer are set even when the bone already has a HitPoint, so repeated calls
            // keep them consistent.
            findData.gameObject.tag = "SkinZombie";
            findData.gameObject.layer = LayerMask.NameToLayer("HitPoint");

            // An existing HitPoint means the bone has been set up before; returning here keeps a
            // second collider from being added.
            if (findData.gameObject.GetComponent<HitPoint>() != null)
            {
                return;
            }
            HitPoint hp = findData.gameObject.AddComponent<HitPoint>();
            hp.objectZombie = this;
            hp.typeHit = hitType;

            // Calves get a sphere, while the spine and head get boxes whose sizes are fixed in the
            // bone's local space.
            if (hitType == HitPoint.eHitPoint.LowerBody)
            {
                SphereCollider sphere = findData.gameObject.AddComponent<SphereCollider>();
                sphere.radius = 0.3f;
            }

            if (hitType == HitPoint.eHitPoint.UpperBody)
            {
                BoxCollider upper = findData.gameObject.AddComponent<BoxCollider>();
                upper.center = new Vector3(-0.09f, 0.03f, 0.0f);
                upper.size = new Vector3(0.63f, 0.41f, 0.43f);
            }

            if (hitType == HitPoint.eHitPoint.Head)
            {
                BoxCollider head = findData.gameObject.AddComponent<BoxCollider>();
                head.center = new Vector3(-0.1f, 0.0f, 0.0f);
                head.size = new Vector3(0.22f, 0.2f, 0.2f);
            }
        }
    }

    [Inspect]
    void AddDefaultCollider()
    {
        // Passing true includes inactive children, so bones under disabled objects also get
        // colliders.
        var listTrans = new List<Transform>(GetComponentsInChildren<Transform>(true));

        // Both bone naming schemes are tried; only the set present in the rig matches.
        AttachCollider(listTrans, "Bip01 L Calf", HitPoint.eHitPoint.LowerBody);
        AttachCollider(listTrans, "Bip01 R Calf", HitPoint.eHitPoint.LowerBody);
        AttachCollider(listTrans, "Bip01 Spine1", HitPoint.eHitPoint.UpperBody);
        AttachCollider(listTrans, "Bip01 Head", HitPoint.eHitPoint.Head);

        AttachCollider(listTrans, "Bip001 L Calf", HitPoint.eHitPoint.LowerBody);
        AttachCollider(listTrans, "Bip001 R Calf", HitPoint.eHitPoint.LowerBody);
        AttachCollider(listTrans, "Bip001 Spine1", HitPoint.eHitPoint.UpperBody);
        AttachCollider(listTrans, "Bip001 Head", HitPoint.eHitPoint.Head);
    }
    
    /// <summary>
    /// Registers clips, caches components, records the starting health and time, starts the pattern
    /// timers and creates the buff system, all before Start launches Move.
    /// </summary>
    void Awake()
    {
        animation = GetComponent<Animation>();

       
        // These six clips must be assigned, because each name is read without a null check.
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

        // AttackRange and Casting are not added here; only their wrap mode is set, through the
        // Animation indexer. The cast coroutines read Casting.name for every non-range skill.
        if(AttackRange != null)
        animation[AttackRange.name].wrapMode = WrapMode.Once;

        if (Casting != null)
        animation[Casting.name].wrapMode = WrapMode.Once;
        navi = GetComponent<NavMeshAgent>();
        collider = GetComponent<Collider>();


        // Copies the serialized Health; ApplyTableData later replaces both values when a table row
        // is applied.
        OriginalHealth = Health;        //  원래의 피를 카피한다.
        startTime = Time.time;          //  현재 시간을 계산한다.
        // Setting it to now means Time.time < InvinciblieBuffTime is false, so there is no spawn
        // invulnerability.
        InvinciblieBuffTime = startTime;

        // Stamps the pattern timers at spawn time, so Spawn and Time delays count from here.
        patterns.Start();
        //---------------------------
        // BuffSystem Play
        //---------------------------
        var root = new GameObject("BuffSysem");
        root.transform.parent = transform;

        // The buff component lives on its own child object and is initialised against this zombie.
        systemBuff = root.AddComponent<ZombieBuff>();
        systemBuff.Init(this);

    }

    
    /// <summary>
    /// Behaviour begins here with Move; Move itself waits while IsStartPause is set.
    /// </summary>
    void Start()
    {
        if (audioSpawn != null)
        {
            MonoSingletone<AudioPlayer>.Instance.PlayOneShot(audioSpawn, 1.0f);
        }
        StartCoroutine(Move());          //  Move Coroutine을 실행한다.
    }

    /// <summary>
    ///     타겟을 설정 한다.
    /// </summary>
    /// <param name="go">타겟 설정하는 오브젝트</param>
    public void SetTarget(GameObject go)
    {
        target = go;
    }

    /// <summary>
    /// Runs on every movement and attack tick. It feeds the time-based and upper-health conditions
    /// to the patterns and enforces LifeTime.
    /// </summary>
    public void CheckTimePattern()
    {
        if (this.State == ZombieScript.eZombieState.Die)
            return;
        patterns.CheckPattern(AiPatternManager.ActiveCondition.Time, true, this);
        patterns.CheckPattern(AiPatternManager.ActiveCondition.OverHp70, CheckCondition(AiPatternManager.ActiveCondition.OverHp70), this);
        patterns.CheckPattern(AiPatternManager.ActiveCondition.OverHp50, CheckCondition(AiPatternManager.ActiveCondition.OverHp50), this);

        // LifeTime is compared with Time.time, so it is an absolute expiry time, and 0 or less
        // disables it. On expiry the zombie dies and becomes immune to further hits.
        if (LifeTime > 0)
        {
            if (Time.time > LifeTime)
            {
                StopAllCoroutines();
                StartCoroutine(Died(0.1f));
                Invincible = true;
            }
        }
    }

    /// <summary>
    /// The three thresholds are checked from highest to lowest; each call also ages every pattern's
    /// timer.
    /// </summary>
    public void CheckDamagePattern()
    {
        patterns.CheckPattern(AiPatternManager.ActiveCondition.UnderHp70, CheckCondition(AiPatternManager.ActiveCondition.UnderHp70), this);
        patterns.CheckPattern(AiPatternManager.ActiveCondition.UnderHp50, CheckCondition(AiPatternManager.ActiveCondition.UnderHp50), this);
        patterns.CheckPattern(AiPatternManager.ActiveCondition.UnderHp30, CheckCondition(AiPatternManager.ActiveCondition.UnderHp30), this);
    }

    /// <summary>
    /// Returns the squared distance to compare with ValidAttackLength; Target must not be null.
    /// </summary>
    float GetTargetLength()
	{		
		return Vector3.SqrMagnitude(Target.transform.position - transform.position);
	}

    /// <summary>
    /// Main chase-and-attack loop. It idles while paused, then gives Spawn patterns a chance on
    /// every start of Move, so a Spawn pattern that is not one-shot can fire again after each hit,
    /// freeze or cast. After that it chases Target and attacks whenever Target is within range.
    /// </summary>
    IEnumerator Move()
    {
        CrossPlay(Idle.name, 0.2f);
        // Polled every 0.1 s; CreateFromResource clears the flag.
        while (IsStartPause)
        {
            yield return new WaitForSeconds(0.1f);
        }

        //---------------------------
        // Spawn Event Pattern
        //---------------------------
        patterns.CheckPattern(AiPatternManager.ActiveCondition.Spawn, true, this);

        State = eZombieState.Move;          //  State 값 변경.
        // Reads Speed again on every start of Move, which is how Speed buffs from casts take
        // effect.
        ApplySpeed = Speed;
        navi.angularSpeed = TurnSpeed;


        //---------------------------
        // 상위에서 타겟을 권리 하지 않았다면   
        //---------------------------
        if (Target == null)
        {
            // With no Target, Patrol takes over until it finds one and restarts Move.
            StopAllCoroutines();
            StartCoroutine(Patrol());
            // This yield keeps the code below, which dereferences Target, from running in the same
            // step.
            yield return new WaitForSeconds(1.0f);
        }

        animation[Walking.name].wrapMode = WrapMode.Loop;
        animation[Walking.name].speed = MotionSpeed;
        // Speed above 40 uses the run clip; 40 or below uses the walk clip.
        if (Speed > 40.0f)
        {
            animation.CrossFade(Running.name, 0.2f);
        }
        else
        {
            animation.CrossFade(Walking.name, 0.2f);        
        }



        if (navi.enabled)
        {
            navi.Resume();
        }

		// Each tick updates the path, waits, runs the time checks and tests the attack range.
		while(true)                                                     //  무한루프                                                
		{
			
			if(navi.enabled)
			{           
				// The path is set again every tick, so the chase follows a moving target.
				navi.SetDestination(Target.transform.position);             //  navigation System으로 부터 목표 결로 받음.
			}

            navi.acceleration = 6.0f + Speed * 0.7f;
		    // Faster monsters tick at 0.04 s instead of 0.1 s, so they re-path and re-check range
		    // more often.
		    if (Speed < 20.0f)
            {
                yield return new WaitForSeconds(0.1f);                   //  시스템 딜레이.
            }
            else
            {
                yield return new WaitForSeconds(0.04f);
            }
            CheckTimePattern();

			// The State test keeps this from starting again while an attack is running.
			if( GetTargetLength() < ValidAttackLength
               && State == eZombieState.Move)                        //  공격 범위에서
			{                
                // A high acceleration makes the agent brake hard on entering range.
                navi.acceleration = 50.0f;
                while (true)
                {
                    Vector3 vtDirection = Target.transform.position - transform.position;
                    vtDirection.y = 0.0f;

                    // Each step turns at most 0.1 × TurnSpeed degrees; for example, TurnSpeed 100
                    // gives 10° per 0.01 s wait.
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(vtDirection), 0.1f * TurnSpeed);
                    vtDirection.Normalize();
                    float fdot = Vector3.Dot(transform.forward, vtDirection);
                    // A dot above 0.97 means facing within about 14° of the target, flattened to
                    // the ground plane.
                    if (fdot > 0.97f)
                    {
                        break;
                    }
                    CheckTimePattern();
                    yield return new WaitForSeconds(0.01f);
                }

                if (navi.isActiveAndEnabled)
                {
                    navi.Stop();
                }
                // From here until the target leaves range, hits land only through this loop.
                State = eZombieState.Attack;                                //  공격상태로 변경

                // Loops while Target stays within range; a target that moves away ends the attacks
                // and returns to chasing.
                while (GetTargetLength() < ValidAttackLength)               //  공격 거리에서 이탈하는 순간 Loop 종료
                {
                    Vector3 vtDirection = Target.transform.position - transform.position;
                    vtDirection.y = 0.0f;
                    vtDirection.Normalize();
                    float fdot = Vector3.Dot(transform.forward, vtDirection);

                    // Outside about 18° the zombie turns one step before swinging, but it swings
                    // even if it is still not facing the target.
                    if (fdot < 0.95f)
                    {
                        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(vtDirection), 0.1f * TurnSpeed);
                        yield return new WaitForSeconds(0.01f);
                        fdot = Vector3.Dot(transform.forward, vtDirection);
                    }

                    CrossPlay(Attack.name, 0.2f);           //  공격 모션
                    AudioPlayerExtension.PlayOneShot(audioAttack, 1.0f);
                    // Example: a 1.2 s clip at MotionSpeed 1 gives 1.1. With AttakAfterDelay at
                    // -0.3 this becomes 1.4, split into two waits of 0.7 s.
                    float motlength = animation[Attack.name].length * MotionSpeed - 0.1f;
                    if (AttakAfterDelay < 0.0f)
                    {
                        motlength -= AttakAfterDelay;
                    }

                    // The hit lands halfway through the swing, not when it starts.
                    yield return new WaitForSeconds(motlength * 0.5f);              //  공격 거리에서 이들하는 순간 Loop 종료이 발생할 수 있으므로, 체크

                    // Distance is checked again at impact, so a target that stepped out during the
                    // wind-up takes nothing.
                    if (Vector3.SqrMagnitude(Target.transform.position - transform.position) < ValidAttackLength) //  공격했을 때 거리 이내에 있어야 한다.
                    {
                        // Team -1 passes the team filter of GetDamage in this class whatever the
                        // receiver's own Team is.
                        Target.SendMessage("ApplyDamage", new DamageInfo() { Damage = this.Damage, Team = -1 }, SendMessageOptions.DontRequireReceiver);
                    }
                    yield return new WaitForSeconds(motlength * 0.5f); //  나머지 대기
                    CheckTimePattern();
                    CrossPlay(Idle.name, 0.1f);
                    // A positive AttakAfterDelay adds an idle pause before the next swing.
                    if (AttakAfterDelay > 0.0f)
                    {
                        yield return new WaitForSeconds(AttakAfterDelay);
                    }
                }

                // Restores the chase settings that were changed when the zombie entered range.
                if (navi.enabled)
                {
                    navi.Resume();
                }
                navi.acceleration = 6.0f + Speed * 0.7f;
                if (Speed > 40.0f)
                {
                    animation.CrossFade(Running.name, 0.2f);
                }
                else
                {
                    animation.CrossFade(Walking.name, 0.2f);
                }
                State = eZombieState.Move;
			}                                                            
		}

    
    }

    /// <summary>
    ///     ----------------------
    ///     맞는 이펙트를 처리하는 코루틴
    ///     ----------------------
    /// </summary>
    /// <returns>이펙트 종료</returns>
    IEnumerator Strucked()
    {
        // Plays the hit reaction for StruckedTime with the agent stopped, then restarts Move from
        // the start, which includes the Spawn pattern check.
        State = eZombieState.Struck;
        if (navi.isActiveAndEnabled)  // 네비가 활성화 일 때만
        {
            navi.Stop();
        }
        CrossPlay(Struck.name, 0.1f);
        yield return new WaitForSeconds(StruckedTime);
        CrossPlay(Idle.name, 0.2f);
        // Clears anything still running, such as InvincibleDelay, before Move restarts.
        StopAllCoroutines();
        StartCoroutine(Move());
    }

    IEnumerator Iced(float timeIce)
    { 
        // Freezes the zombie for timeIce seconds. IcedState has already stopped the other
        // coroutines, and GetDamage does not interrupt this one unless the hit is lethal.
        IsIced = true;

        Invincible = false;
        foreach (AnimationState animState in animation)
        {
            // Almost zero instead of zero, so every clip holds its pose while still counting as
            // playing.
            animState.speed = 0.001f;
        }

        if (navi.isActiveAndEnabled)
        {
            navi.Stop();
        }

        yield return new WaitForSeconds(timeIce);
        foreach (AnimationState animState in animation)
        {
            // Resets every clip to speed 1; Move then sets the walking clip back to MotionSpeed.
            animState.speed = 1.0f;
        }

        if (navi.enabled)
        {
            navi.Resume();
        }

        IsIced = false;
        Invincible = false;
        // No StopAllCoroutines is needed here, because IcedState cleared them before this started.
        StartCoroutine(Move());
    }

    /// <summary>
    ///     사망 코루틴
    ///     주의: 사망시 해야되는 기능들은 이 부분에
    ///     추가해야 한다.
    /// </summary>
    /// <returns>사망 기능 처리</returns>
    IEnumerator Died(float nuckLength = 0.1f)
    {
        // Handles death: rewards, knockback, death animation, drop item, spawned follow-ups,
        // removal from the spawn manager, then dissolve or sinking. It can be started more than
        // once, for example again after a Die pattern.
        IsDieState = true;
        foreach (AnimationState animState in animation)
        {
            animState.speed = 1.0f;
        }

        if (collider != null)
        {
            collider.enabled = false;            //  몬스터 죽으면 충돌반응 안하도록처리
        }

        // Rewards are granted at most once per zombie, even when Died runs again.
        if (!isDiedRewarded)
        {
            isDiedRewarded = true;
            MonoSingletone<PlayInformation>.Instance.Kill(this);
            MonoSingletone<PlayInformation>.Instance.GetXp(this);
            MonoSingletone<PlayInformation>.Instance.GetGold(this);
        }

        State = eZombieState.Die;          //  State SetUP.

        if (navi.isActiveAndEnabled)
        {
            navi.Stop();
        }

        GetComponent<Animation>().CrossFade(Die.name, 0.1f);

        // Each step moves the body by HitDirection × size, and size shrinks by 0.01 per step. With
        // nuckLength 0.1 the moves are 0.1, 0.09, …, 0.01, which is 0.55 units in total if that
        // many steps fit in the one second.
        var tm = Time.time + 1.0f;
        var size = nuckLength;
        while (tm > Time.time)
        {
            transform.position -= HitDirection * size;
            yield return new WaitForSeconds(0.01f);

            size -= 0.01f;
            if (size < 0.0f)
            {
                size = 0.0f;
            }
        }

        // Places one item from the UI's drop pool just above the body, if one is available.
        var finditem = MonoSingletone<FpsUiProcess>.Instance.GetDropItemOne();
        if (finditem != null)
        {
            finditem.transform.position = this.transform.position + Vector3.up * 0.1f;
        }
        // Each positive id spawns a monster at this transform that inherits the Target and is put
        // on Team 1.
        foreach (var listone in DiedCreateZombies)
        {
            if (0 < listone)
            {
                var createZombie = MonoSingletone<ZombieSpawnManager>.Instance.UtilZombie.Create(listone, this.transform, null, MonoSingletone<ZombieSpawnManager>.Instance.RootPosition);
                createZombie.Target = this.Target;
                createZombie.Team = 1;
                MonoSingletone<ZombieSpawnManager>.Instance.Add(createZombie);
            }
        }

        // Removes this zombie from the spawn manager's list before its object goes away.
        if (MonoSingletone<ZombieSpawnManager>.Instance != null)
        {
            MonoSingletone<ZombieSpawnManager>.Instance.Remove(this);
        }

        var objEffect = MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Effect/deadeffect");
        if (objEffect)
        {
            GameObject deadeffect = Instantiate(objEffect, this.transform.position, Quaternion.identity) as GameObject;
        }

        // A Dissolve component is added only when the shader exists. When there is none, the body
        // sinks instead and this coroutine destroys the object itself.
        var dissolveCom = base.gameObject.GetComponent<Dissolve>();
        if (null == dissolveCom && null != AMoviePlayer.R().DissolveShader)
        {
            dissolveCom = base.gameObject.AddComponent<Dissolve>();
        }

        if (null != dissolveCom)
        {
            dissolveCom.TriggerDissolve();
        }
        else
        {
            var agent = gameObject.GetComponent<NavMeshAgent>();
            if (null != agent)
                agent.enabled = false;

            // Sinks 0.005 per step for 3 s. Steps are at least a frame apart, so at 60 frames per
            // second that is about 180 steps, or roughly 0.9 units.
            tm = Time.time + 3.0f;
            var dirDown = new Vector3(0.0f, -0.005f, 0.0f);
            while (tm > Time.time)
            {
                transform.position += dirDown;
                yield return new WaitForSeconds(1f / 100.0f);
            }
            yield return new WaitForSeconds(1f);
            // Destroy takes effect at the end of the frame, so the kill count below still runs.
            Destroy(gameObject);
        }

        // In the endless dungeon, each Died run that reaches this point adds one to the kill
        // counter and its label.
        if (AEndlessDungeon.R() != null)
        {
            AEndlessDungeon.R().m_iMonsterKill++;
            AEndlessDungeon.R().m_labelMonsterKill.text = AEndlessDungeon.R().m_iMonsterKill.ToString();
        }
    }

    /// <summary>
    ///     주변을 Patrol하는 코루틴 (몬스터가 플레이어 주변 반경에 있지 않을때)
    /// </summary>
    /// <returns>다른 목표물을 찾았을 때(몬스터 발견시) IEnumerator를 빠져나오게 된다.</returns>
    IEnumerator Patrol()
    {
        // Idles with the agent stopped for 2 s, then searches once a second for an opposing-team
        // target until it finds one.
        CrossPlay(Idle.name, 0.2f);
        NavigationPlay(false);
        yield return new WaitForSeconds(2.0f);          //  몇 초간 잠시 쉬는 애니메이션

        while (true)
        {
            // 1 - Team maps team 0 to 1 and team 1 to 0.
            var findData = MonoSingletone<ZombieSpawnManager>.Instance.FindTeamOne(1 - Team, transform.position);
            if (findData != null)
            {
                Target = findData;
                NavigationPlay(true);
                // Restarting Move also stops this loop.
                StopAllCoroutines();
                StartCoroutine(Move());
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    ///     Projectile 형태로 몬스터에게 data를 전송했을 때 처리
    /// </summary>
    /// <param name="info"> void ApplyDamage(DamageInfo info) </param>
    void ApplyDamage(DamageInfo info)
    {
        // Damage that arrives by message has no hit position, so it is scored as an upper-body
        // hit.
        GetDamage(HitPoint.eHitPoint.UpperBody, info);
    }

    public override void SlowEffect(float ratio, float time)
    {
        systemBuff.SpeedBuff(ratio, time);
    }

    /// <summary>
    /// When the current target is removed, the zombie goes back to patrolling unless it is already
    /// dying.
    /// </summary>
    public override void RemoveZombie(GameObject objPlayer)
    {
        if (Target == objPlayer)
        {
            if (IsDieState)
            {
                return;
            }

            Target = null;
            StopAllCoroutines();
            StartCoroutine(Patrol());
        }
    }

    /// <summary>
    ///     죽여라.
    /// </summary>
    public override void PerforceDie()
    {
        // Skips every GetDamage check and goes straight to Died. The knockback uses whatever
        // HitDirection was last set.
        Health = 0;
        Invincible = false;
        InvinciblieBuffTime = Time.time;
        State = eZombieState.Die;
        AudioPlayerExtension.PlayOneShot(audioDeath, 1.0f);

        StopAllCoroutines();
        StartCoroutine(Died(0.1f));
    }

    /// <summary>
    ///     얼어라
    /// </summary>
    public override void IcedState(float timeIce)
    {
        // A dead zombie cannot be frozen, which keeps Died from being stopped.
        if (State == eZombieState.Die)
        {
            return;
        }

        StopAllCoroutines();
        StartCoroutine(Iced(timeIce));
    }

    /// <summary>
    ///     회복 처리
    /// </summary>
    /// <param name="hitPoint">표시할 적중 부위</param>
    /// <param name="damage">회복량 정보</param>
    public override void GetHealth(HitPoint.eHitPoint hitPoint, DamageInfo damage)
    {
        // Heals without going below 0 or above OriginalHealth, then shows the amount above the
        // agent's head.
        Health += damage.Damage;
        Health = Mathf.Clamp(Health, 0, OriginalHealth);

        //  데미지 표시를 담당
        UISingletone<DamageShow>.Instance.
            PlayOne(damage.Damage, transform.position + Vector3.up * (navi.height - 0.3f), hitPoint, false);
    }

    /// <summary>
    ///     데미지 처리
    ///     주의: 죽는 코루틴 호출시 적중한 속성의 값 및 패턴 의 모든 것을 초기화 해 주어야 한다.
    /// </summary>
    /// <param name="hitPoint">적중 부위</param>
    /// <param name="damage">데미지 정보</param>
    public override void GetDamage(HitPoint.eHitPoint hitPoint, DamageInfo damage)
    {
        // Applies a hit through filters, per-position damage, death or hit reaction, and pattern
        // checks. The default death knockback is 0.1.
        var deathNuck = 0.1f;
        // Accepts only hits marked Team -1 or carrying this zombie's own Team value.
        if (damage.Team != -1
            && damage.Team != this.Team)
        {
            return;
        }

        if (State == eZombieState.Die)
        {
            return;
        }

        // Ignores hits until the Invincible skill's time runs out.
        if (Time.time < InvinciblieBuffTime )
        {
            return;
        }

        if (Invincible)
        {
            return;
        }

        // A hit on a position with no damageRatio entry skips damage, sounds and display, but the
        // branches below still run.
        var amp = damageRatio.Find(data => data.positionHit == hitPoint);
        if (amp != null)
        {
            MonoSingletone<PlayInformation>.Instance.Shot(hitPoint);
            UISingletone<MapMenu>.Instance.RefreshHeadShot(MonoSingletone<PlayInformation>.Instance.StageRecord.headshot);
            // Example: Defense 1.2 is stored as 0.9 before the damage formula uses it.
            Defense = Mathf.Clamp(Defense, 0.0f, 0.9f);
            var finalDamage = MonoSingletone<PlayerAbility>.Instance.GetResultDamage(damage, amp, Defense);
            Health -= finalDamage;
            if (Health <= 0)
            {
                // A shotgun kill knocks the body 0.2; a positive DistanceNuck from the hit
                // overrides either value.
                if (damage.IsShotgun)
                {
                    deathNuck = 0.2f;
                }
                if (damage.DistanceNuck > 0.0f)
                {
                    deathNuck = damage.DistanceNuck;
                }
                HitDirection = damage.NuckDirection.normalized;
                // Setting Die here, before any coroutine changes, is what the branches below and
                // the running cast test for.
                State = eZombieState.Die;
                MonoSingletone<PlayInformation>.Instance.WeaponKill(damage.WeaponType, hitPoint);
            }

            if(State== eZombieState.Die)
            {
                AudioPlayerExtension.PlayOneShot(audioDeath, 1.0f);
            }
            else
            {
                AudioPlayerExtension.PlayOneShot(audioStruck, 1.0f);
            }
            // The amount is shown as negative to mark it as damage.
            UISingletone<DamageShow>.Instance.PlayOne(-finalDamage, damage.HitPoint, hitPoint, damage.IsCritical);
            UISingletone<DamageShow>.Instance.PlayHpOne(this);

            // Slow and obstruct effects from the hit last 2 s each.
            if (damage.Slow > 0.0f)
            {
                systemBuff.SpeedBuff(damage.Slow, 2.0f);
            }

            if (damage.Obstruct > 0.0f)
            {
                systemBuff.StruckedTimeBuff(damage.Obstruct, 2.0f);
            }
        }


        // While frozen, only a lethal hit interrupts anything; a non-lethal hit leaves Iced
        // running.
        if (IsIced)
        {
            Invincible = false;     //  아이스 상태의 상태 
            if (State == eZombieState.Die)
            {
                StopAllCoroutines();                                                //  모든 애니메이션 및 AI의 기능 을 종료
                StartCoroutine(Died(deathNuck));
                // Died runs synchronously up to its first yield, so the rewards are already
                // granted before any Die pattern fires. If one fires, it stops Died and its own
                // cast ends in Died again.
                patterns.CheckPattern(AiPatternManager.ActiveCondition.Die, true, this);
            }
        }
        else if(IsCasting)
        {
            // During a cast a non-lethal hit leaves the cast running. If the hit is lethal, the
            // cast is stopped and Died starts here.
            if (State == eZombieState.Die)
            {
                StopAllCoroutines();                                                //  모든 애니메이션 및 AI의 기능 을 종료
                StartCoroutine(Died(deathNuck));
                patterns.CheckPattern(AiPatternManager.ActiveCondition.Die, true, this);
            }
            // Clears Invincible after 0.1 s, since the cast coroutine sets it at its start.
            StartCoroutine(InvincibleDelay());
        }
        else    //  일반적인 상태의 몬스터 상태 
        {
            // In the normal state every hit stops the current behaviour, including an attack in
            // progress.
            StopAllCoroutines();
            if (State == eZombieState.Die)
            {
                StartCoroutine(Died(deathNuck));
                patterns.CheckPattern(AiPatternManager.ActiveCondition.Die, true, this);
            }
            else
            {
                // Strucked and InvincibleDelay start before the damage patterns are checked. If an
                // UnderHp pattern fires, its cast stops both of them at once.
                StartCoroutine(InvincibleDelay());                                 //  죽지 않았으니, 회복을한다.
                StartCoroutine(Strucked());                                         //  적중 리액션 애니메이션 부착
                CheckDamagePattern();
            }
        }


    }

    /// <summary>
    /// Clears Invincible after 0.1 s unless StopAllCoroutines ends it first.
    /// </summary>
    IEnumerator InvincibleDelay()
    {
        yield return new WaitForSeconds(0.1f);
        Invincible = false;
    }

    /// <summary>
    ///     좀비의 스킬을 예약하고 실행한다.
    /// </summary>
    /// <param name="pattern">실행할 스킬 패턴</param>
    public void PlayAiPatternActionApply(AiPatternManager.AiPattern pattern)
    {
        // The pattern is stored first because MainPatternExcute reads it.
        ReserveSkill = pattern;  // 예약 작업 Excute 

        //---------------------------
        // Excute
        //---------------------------
        MainPatternExcute();
    }

    void MainPatternExcute()
    {
        // Stops whatever the zombie was doing, including the coroutine that triggered the pattern.
        StopAllCoroutines();                                            //  현 상태의 몬스터 기능 중지. 
        if (navi.isActiveAndEnabled)  // 네비가 활성화 일 때만
        {
            navi.Stop();
        }
        patterns.isLock = false;
        //---------------------------
        // Die Projectile  이라면
        //---------------------------
        if (ReserveSkill.conditionActive == AiPatternManager.ActiveCondition.Die)
        {
            // Patterns fired by a Die condition use the death variant, which ends in Died instead
            // of Move.
            StartCoroutine(AiDiePatternActionApply(ReserveSkill));
        }
        else
        {
            StartCoroutine(AiPatternActionApply(ReserveSkill));
        }
    }

    /// <summary>
    /// Dull, Heal, MotionSpeed, Taunt and None have no effect prefab and return null, so those
    /// casts spawn nothing.
    /// </summary>
    public GameObject GetEffectObject(AiPatternManager.ActiveType activeType)
    {
        switch (activeType)
        {
            case AiPatternManager.ActiveType.RangeAttack:
                return RangeEffect;
            case AiPatternManager.ActiveType.Speed:
                return MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Effect/mbuff00");
            case AiPatternManager.ActiveType.Damage:
                return MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Effect/mbuff01");
            case AiPatternManager.ActiveType.AttackSpeed:
                return MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Effect/mbuff02");
            case AiPatternManager.ActiveType.Defense:
                return MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Effect/mbuff03");
            case AiPatternManager.ActiveType.Invincible:
                return MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Effect/mbuff04");
            case AiPatternManager.ActiveType.Explosion:
                return MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Effect/explosion");
        }

        return null;
    }

    public IEnumerator AiPatternActionApply(AiPatternManager.AiPattern excutePattern)
    {
        // Runs one skill. The zombie is invincible while it winds up, faces the target for a
        // ranged skill and plays the cast clip, then spawns the effect after the start delay.
        // After that it applies the type's action and returns to Move, or to Died if a hit killed
        // it meanwhile.
        Invincible = true;
        IsCasting = true;
        // Dull plays no cast clip; it only idles.
        bool isPlayMotion = excutePattern.typeActive != AiPatternManager.ActiveType.Dull;

        //---------------------------
        // Set Animation Name
        //---------------------------
        string attackName = excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.RangeAttack? AttackRange.name: Casting.name;
        // RangeAttack uses AttackRange and RangeStartTime; every other type uses Casting and
        // BuffStartTime.
        float waitDelay = excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.RangeAttack ? RangeStartTime : BuffStartTime;
        // Ranged effects spawn at RangePoint, Explosion at the zombie itself, and every other type
        // at BuffPoint.
        Transform effectPosition = excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.RangeAttack
                                       ? RangePoint
                                       : excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.Explosion
                                             ? transform
                                             : BuffPoint;
        
        var objEffect = GetEffectObject(excutePattern.typeActive);
        // The cast clip length scaled by MotionSpeed, minus 0.1 s; RangeAttack uses it to time the
        // return to idle.
        float motlength = excutePattern.ZombieData.animation[attackName].length * MotionSpeed - 0.1f;
        // World objects stay where they spawn, while the others become the attached buff effect.
        var IsWorldObject = excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.RangeAttack ||
                            excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.Explosion;

        //--
        // if Range skill, rotate to player
        // 원거리 스킬시 플레이어 방향으로 회전
        if (excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.RangeAttack)
        {
            // Turns until within about 18° of the target; this stalls if Target is null.
            Vector3 vtDirection = Target.transform.position - transform.position;
            vtDirection.Normalize();
            while (Vector3.Dot(transform.forward, vtDirection) < 0.95f)
            {
                vtDirection = Target.transform.position - transform.position;
                vtDirection.y = 0.0f;
                vtDirection.Normalize();
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(vtDirection), 0.1f * TurnSpeed);
                yield return new WaitForSeconds(0.01f);
            }
        }
        if (isPlayMotion)
        {
            AudioPlayerExtension.PlayOneShot(audioAttack, 1.0f);
            CrossPlay(attackName, 0.2f);
        }
        // Dull and RangeAttack can be hit as soon as the wind-up starts; the other types stay
        // invincible until the delay ends.
        if (excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.Dull
            || excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.RangeAttack)
        {
            Invincible = false;
        }
        // The effect spawns only after this delay, so a hit that kills the zombie now stops the
        // cast before anything spawns.
        yield return new WaitForSeconds(waitDelay);

        Invincible = false;
        //---------------------------
        // Create EffectObject
        //---------------------------
        GameObject createdObject = null;
        if (objEffect != null)
        {
            // The new object keeps the prefab's own rotation.
            createdObject = Instantiate(objEffect, effectPosition.position, objEffect.transform.rotation) as GameObject ;

            //--
            // Object in the World Create
            // 3D World Position
            if (IsWorldObject)
            {
                // Position is set again explicitly; world objects are not parented, so they do not
                // follow the zombie.
                createdObject.transform.position = effectPosition.position;
            }
            else   //  Buff Create
            {
                // A new buff replaces the previous attached effect.
                if (linkBuffObject != null)  //  버프 이펙트가 생성되어 있다면 
                {
                    Destroy(linkBuffObject.gameObject);
                }

                //--
                // effectPosition 에 묶인 상태
                createdObject.transform.parent = effectPosition;
                createdObject.transform.localPosition = Vector3.zero;

                linkBuffObject = createdObject;
            }
        }

        // Marks the types that use the after-attack pause below, namely Dull and RangeAttack.
        bool isCharging = false;
        //--
        // Skill Function Excute
        switch (excutePattern.typeActive)
        {
                //--
                // Buff : Attack Speed
                // 공격 속도 증가
            case AiPatternManager.ActiveType.AttackSpeed:
                // Adds to the attack pause that Move reads: a negative value shortens a positive
                // pause, and a negative total lengthens the swing wait instead.
                AttakAfterDelay += excutePattern.valueActive;
                break;


                //--
                // Damage
                // 공격력 증가
            case AiPatternManager.ActiveType.Damage:
                // The cast truncates, so a value of 2.7 adds 2.
                Damage += (int)excutePattern.valueActive;
                break;

                //--
                // Defense
                // 방어력 증가
            case AiPatternManager.ActiveType.Defense:
                // GetDamage clamps Defense to 0.9 at the next hit, so buffs beyond that are lost.
                Defense += excutePattern.valueActive;
                break;
                //--
                // Buff : Speed
                // 이동속도 증가 
            case AiPatternManager.ActiveType.Speed:
                // Move applies the new Speed to the agent when it restarts at the end of this
                // cast.
                Speed += excutePattern.valueActive;
                break;

                //--
                // Motion Speed Up
                // 모션 속도 증가
            case AiPatternManager.ActiveType.MotionSpeed:
                MotionSpeed += excutePattern.valueActive;
                break;

            case AiPatternManager.ActiveType.Taunt:
                // Every opposing-team unit within valueActive of the zombie is made to target it.
                var findData = MonoSingletone<ZombieSpawnManager>.Instance.FindTeam(1-Team, transform.position, excutePattern.valueActive);
                if(findData!=null)
                {
                    foreach (var listone in findData)
                    {
                        listone.Target = gameObject.transform.gameObject;
                      
                    }
                }
                break;

                //--
                // 일정 시간 무적
            case AiPatternManager.ActiveType.Invincible:
                // GetDamage ignores hits until then, and the buff effect is destroyed at the same
                // moment.
                InvinciblieBuffTime = Time.time + excutePattern.valueDuration;
                if (createdObject != null)
                {
                    Destroy(createdObject.gameObject, excutePattern.valueDuration);
                }
                break;

                //--
                // Buff : Dull for Time;
                // 일정 시간 멈추기
            case AiPatternManager.ActiveType.Dull:
                // The zombie idles for valueDuration, and IsCasting is cleared before the
                // after-attack pause.
                yield return new WaitForSeconds(0.01f);
                CrossPlay(Idle.name, 0.3f);
                yield return new WaitForSeconds(excutePattern.valueDuration);
                IsCasting = false;
                isCharging = true;
                break;

                //--
                // Attack in Range 
                // 원거리 공격 
            case AiPatternManager.ActiveType.RangeAttack:
                // The projectile takes the current Target, valueDuration as its Length and the
                // integer part of valueActive as its damage.
                if (createdObject != null)
                {
                    var projectile = createdObject.GetComponent<TargetProjectile>();
                    projectile.Target = Target;
                    projectile.Length = excutePattern.valueDuration;
                    projectile.Damage = (int)excutePattern.valueActive;
                }

                //--
                // effect Finish Time for delay 
                // 이펙트 종료 시간만큼 딜레이 
                float residentTime = motlength - waitDelay;
                // Example: a 2.0 s clip at MotionSpeed 1 gives a motlength of 1.9. With
                // RangeStartTime 0.6 the clip has 1.3 s left. With valueDuration 3 the idle wait
                // is a further 1.7 s, so valueDuration has passed since the effect spawned.
                yield return new WaitForSeconds(residentTime);
                CrossPlay(Idle.name, 0.2f);
                yield return new WaitForSeconds(excutePattern.valueDuration - residentTime);

                //--
                // Because Replace of the Animation, Clear Wait Delay Value
                // 애니메이션의 교체로, 기대기간 변수 Clear
                // 
                waitDelay = 0.0f;
                isCharging = true;
                break;

                //--
                // 주변의 적을 회복시킴
            case AiPatternManager.ActiveType.Heal:
                // Heals every zombie the spawn manager returns within valueRange. The amount is
                // the integer part of valueActive, and each zombie's GetHealth caps it at that
                // zombie's OriginalHealth.
                var lists = MonoSingletone<ZombieSpawnManager>.Instance.GetZombiles(transform.position, excutePattern.valueRange);
                foreach (var listone in lists)
                {
                    listone.GetHealth(
                        HitPoint.eHitPoint.UpperBody,
                        new DamageInfo() {Damage = (int)excutePattern.valueActive, IsShotgun = true, HitPoint = listone.transform.position}
                        );
                }
                break;

                //--
                //  Explosion Skill. After Skill, Death
                //  폭발 스킬. 폭발 스킬 사용후 자신이 사망하도록한다.
            case AiPatternManager.ActiveType.Explosion:
                // The explosion's damage and radius come from the pattern, and its kills are
                // credited as a barrel weapon.
                if (createdObject != null)
                {
                    var explosion = createdObject.GetComponent<ExplosionAround>();
                    explosion.exploDamage = (int)excutePattern.valueActive;
                    explosion.exploRadius = excutePattern.valueRange;
                    explosion.WeaponType = WeaponScript.WeaponType.Barrel;
                }
                waitDelay = 0.0f;
                break;
        }

        // A positive AttakAfterDelay adds a final idle pause after Dull and RangeAttack.
        if (isCharging && AttakAfterDelay > 0.0f)
        {
            CrossPlay(Idle.name, 0.1f);
            yield return new WaitForSeconds(AttakAfterDelay);
        }

        Invincible = false;
        IsCasting = false;
        // Stops anything else still running, such as a pending InvincibleDelay, before choosing
        // what comes next.
        StopAllCoroutines();
        // A lethal hit during the cast set State to Die without stopping this coroutine, so death
        // is handled here.
        if (State == eZombieState.Die)
        {
            StartCoroutine(Died(0.1f));
        }
        else
        {
            StartCoroutine(Move());
        }
    }

    public IEnumerator AiDiePatternActionApply(AiPatternManager.AiPattern excutePattern)
    {
        // The death variant of the cast. It is always followed by Died, plays the cast clip even
        // for Dull, and for RangeAttack, Heal and Explosion uses Damage instead of valueActive in
        // the endless dungeon. The next statement adds the current time plus 2 to
        // InvinciblieBuffTime; for example, 10 at time 50 becomes 62.
        Invincible = true;
        IsCasting = true;

        //---------------------------
        // Set Animation Name
        //---------------------------
        string attackName = excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.RangeAttack ? AttackRange.name : Casting.name;
        float waitDelay = excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.RangeAttack ? RangeStartTime : BuffStartTime;
        Transform effectPosition = excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.RangeAttack
            ? RangePoint
            : excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.Explosion
                ? transform
                : BuffPoint;

        var objEffect = GetEffectObject(excutePattern.typeActive);
        float motlength = excutePattern.ZombieData.animation[attackName].length * MotionSpeed - 0.1f;
        var IsWorldObject = excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.RangeAttack ||
                            excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.Explosion;

        //--
        // invinciblie while the skill activity
        // 스킬 활성화되는 도중 무적상태
        InvinciblieBuffTime += Time.time + 2.0f;
        if (AttakAfterDelay < 0.0f)
        {
            motlength -= AttakAfterDelay;
        }

        //--
        // if Range skill, rotate to player
        // 원거리 스킬시 플레이어 방향으로 회전
        if (excutePattern.typeActive == ZombieScript.AiPatternManager.ActiveType.RangeAttack)
        {
            Vector3 vtDirection = Target.transform.position - transform.position;
            vtDirection.Normalize();
            while (Vector3.Dot(transform.forward, vtDirection) < 0.95f)
            {
                vtDirection = Target.transform.position - transform.position;
                vtDirection.y = 0.0f;
                vtDirection.Normalize();
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(vtDirection), 0.1f * TurnSpeed);
                yield return new WaitForSeconds(0.01f);
            }
        }
        // Unlike the normal cast, the clip is played for every type, including Dull.
        CrossPlay(attackName, 0.2f);
        yield return new WaitForSeconds(waitDelay);
        //---------------------------
        // Create EffectObject
        //---------------------------
        GameObject createdObject = null;
        if (objEffect != null)
        {
            if (IsWorldObject)
            {
                // World effects here ignore the prefab's own rotation.
                createdObject = Instantiate(objEffect, effectPosition.position, Quaternion.identity) as GameObject;
            }
            else   //  Buff Create
            {
                if (linkBuffObject != null)  //  버프 이펙트가 생성되어 있다면 
                {
                    Destroy(linkBuffObject.gameObject);
                }

                // Instantiated at the prefab's own position, then moved under BuffPoint at zero
                // offset.
                createdObject = Instantiate<GameObject>(objEffect);
                createdObject.transform.parent = effectPosition;
                createdObject.transform.localPosition = Vector3.zero;

                linkBuffObject = createdObject;
            }
        }

        switch (excutePattern.typeActive)
        {
            //--
            // Buff : Attack Speed
            // 공격 속도 증가
            case AiPatternManager.ActiveType.AttackSpeed:
                AttakAfterDelay += excutePattern.valueActive;
                break;


            //--
            // Damage
            // 공격력 증가
            case AiPatternManager.ActiveType.Damage:
                Damage += (int)excutePattern.valueActive;
                break;

            //--
            // Defense
            // 방어력 증가
            case AiPatternManager.ActiveType.Defense:
                Defense += excutePattern.valueActive;
                break;
            //--
            // Buff : Speed
            // 이동속도 증가 
            case AiPatternManager.ActiveType.Speed:
                Speed += excutePattern.valueActive;
                break;

            //--
            // Motion Speed Up
            // 모션 속도 증가
            case AiPatternManager.ActiveType.MotionSpeed:
                MotionSpeed += excutePattern.valueActive;
                break;

            //--
            // Buff : Dull for Time;
            // 일정 시간 멈추기
            case AiPatternManager.ActiveType.Dull:
                // Waits the start delay a second time, then idles for valueActive seconds rather
                // than valueDuration.
                yield return new WaitForSeconds(waitDelay);
                CrossPlay(Idle.name, 0.2f);
                yield return new WaitForSeconds(excutePattern.valueActive);
                break;

            //--
            // Attack in Range 
            // 원거리 공격 
            case AiPatternManager.ActiveType.RangeAttack:
                //--
                // Target Direction Rotation 
                Vector3 vtDirection2 = Target.transform.position - transform.position;
                vtDirection2.Normalize();
                // Turns to face the target again before the projectile is configured, because the
                // target may have moved during the delay.
                while (Vector3.Dot(transform.forward, vtDirection2) < 0.95f)
                {
                    vtDirection2 = Target.transform.position - transform.position;
                    vtDirection2.y = 0.0f;
                    vtDirection2.Normalize();
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(vtDirection2), 0.1f * TurnSpeed);
                    yield return new WaitForSeconds(0.01f);
                }

                if (createdObject != null)
                {
                    // In the endless dungeon the projectile carries the zombie's Damage; elsewhere
                    // it carries valueActive.
                    float fValue = (null != AEndlessDungeon.R()) ? Damage : excutePattern.valueActive ;

                    var projectile = createdObject.GetComponent<TargetProjectile>();
                    projectile.Target = Target;
                    projectile.Length = excutePattern.valueDuration;
                    projectile.Damage = (int)fValue;
                }

                yield return new WaitForSeconds(excutePattern.valueDuration);

                //--
                // Because Replace of the Animation, Clear Wait Delay Value
                // 애니메이션의 교체로, 기대기간 변수 Clear
                // 
                waitDelay = 0.0f;
                break;

            //--
            // 주변의 적을 회복시킴
            case AiPatternManager.ActiveType.Heal:
                // Same source choice as for damage: the zombie's Damage in the endless dungeon,
                // otherwise valueActive.
                float finalHealValue = (null != AEndlessDungeon.R()) ? Damage : excutePattern.valueActive;
                var lists = MonoSingletone<ZombieSpawnManager>.Instance.GetZombiles(transform.position, excutePattern.valueRange);
                foreach (var listone in lists)
                {
                    listone.GetHealth(
                        HitPoint.eHitPoint.UpperBody,
                        new DamageInfo() { Damage = (int)finalHealValue, IsShotgun = true, HitPoint = listone.transform.position }
                        );
                }
                break;

            //--
            //  Explosion Skill. After Skill, Death
            //  폭발 스킬. 폭발 스킬 사용후 자신이 사망하도록한다.
            case AiPatternManager.ActiveType.Explosion:
                if (createdObject != null)
                {
                    float fValue = (null != AEndlessDungeon.R()) ? Damage : excutePattern.valueActive;
                    var explosion = createdObject.GetComponent<ExplosionAround>();
                    explosion.exploDamage = (int)fValue;
                    explosion.exploRadius = excutePattern.valueRange;
                    explosion.WeaponType = WeaponScript.WeaponType.Barrel;
                }
                waitDelay = 0.0f;
                break;
        }

        // Types that did not zero waitDelay wait BuffStartTime once more before dying.
        yield return new WaitForSeconds(waitDelay);
        StartCoroutine(Died(0.1f));
    }
    /// <summary>
    ///     조건체크함
    /// </summary>
    /// <param name="type"> Condition Value</param>
    /// <returns>두 변의 체력비를 계산후 조건을 맞추면 True 못 맟추면 false</returns>
    public bool CheckCondition(AiPatternManager.ActiveCondition type)
    {
        // Example: Health 35 of 100 gives 0.35, so UnderHp70 and UnderHp50 are true while
        // UnderHp30, OverHp50 and OverHp70 are false.
        float hpper = (float)this.Health / (float)this.OriginalHealth;
        switch (type)
        {
            case ZombieScript.AiPatternManager.ActiveCondition.UnderHp30:
                // The comparisons are strict, so exactly 50% matches neither UnderHp50 nor
                // OverHp50. A zombie at 0 health matches no HP condition.
                return (hpper < 0.3f) && (this.Health > 0.0f);
            case ZombieScript.AiPatternManager.ActiveCondition.UnderHp50:
                return (hpper < 0.5f) && (this.Health > 0.0f);
            case ZombieScript.AiPatternManager.ActiveCondition.UnderHp70:
                return (hpper < 0.7f) && (this.Health > 0.0f);
            case ZombieScript.AiPatternManager.ActiveCondition.OverHp50:
                return (hpper > 0.5f) && (this.Health > 0.0f);
            case ZombieScript.AiPatternManager.ActiveCondition.OverHp70:
                return (hpper > 0.7f) && (this.Health > 0.0f);
            // Time, Die and Spawn always count as met here.
            default:
                return true;
        }
    }

    public bool CheckExtraCondition(ZombieScript.AiPatternManager.ActiveType typeActive, float value, float range)
    { 
        // RangeAttack needs a Target whose straight-line distance, not squared, is under range;
        // every other type passes.
        if (typeActive == AiPatternManager.ActiveType.RangeAttack)
        {
            if (Target != null)
            {
                if ((transform.position - Target.transform.position).magnitude < range)
                     return true;
            }
            return false;
        }

        return true;
    }


    public void LoadPlayer()
    {

    }

    /// <summary>
    ///     Resource Create
    /// </summary>
    /// <param name="resname">리소스 경로</param>
    /// <param name="Team">팀</param>
    /// <param name="position">위치</param>
    /// <returns>생성된 좀비</returns>
    public static ZombieBase CreateFromResource(string resname, int Team, Vector3 position)
    {
        // Loads the prefab from the PlayerAbility cache under Monsters/Prefabs/ and returns null
        // when no such prefab exists.
        var loadobj = MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Monsters/Prefabs/" + resname);
        if (loadobj == null )
        {
            return null;
        }
        // Instantiating an active prefab runs Awake straight away, so the agent is cached before
        // NavigationPlay is called below.
        GameObject go = Instantiate(loadobj, position, loadobj.transform.rotation) as GameObject;
        var zombie = go.GetComponent<ZombieBase>();
        if (zombie != null)
        {
            // Clears the pause so Move starts chasing at once, and stops the agent until Move
            // resumes it.
            zombie.IsStartPause = false;
            zombie.NavigationPlay(false);
        }
        return zombie;
    }


    /// <summary>
    /// Created as a child object in Awake; ApplyTableData, SlowEffect and GetDamage all depend on
    /// it existing.
    /// </summary>
    private ZombieBuff systemBuff;
    /// <summary>
    /// Makes Died grant kill, experience and gold only on its first run.
    /// </summary>
    private bool isDiedRewarded;
}
