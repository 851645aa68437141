/*
 * Drives a spell-casting enemy through a loop of coroutines: Start runs Patrol until an opposing
 * target is found, MoveToRangeStart walks to a first spot, and then RangeAttack and MoveToRange
 * alternate for as long as the enemy lives. Each step ends by calling StopAllCoroutines and
 * starting the next, so the State field records which phase is running. GetDamage, IcedState,
 * PerforceDie and RemoveZombie break into that loop from outside. They read State to decide
 * whether to interrupt a cast, start Died, freeze, or return to Patrol. Skills are chosen at
 * random from the inspector list and either heal allies, summon units or fire a projectile at
 * Target.
 */
using UnityEngine;
using System.Collections;
using AdvancedInspector;
using System.Collections.Generic;

[AdvancedInspector]
public class ZombieBelzebubCaster : ZombieBase 
{
    /// <summary>
    /// One castable skill. kind selects the branch in GetSkillTargets and Skill, damage is the
    /// amount handed to AddHealth, and speed is passed as the third argument to FindTeamHp. For
    /// Summon, lists holds the ids to spawn; each index also reads summonPositions, so it may not
    /// hold more than the 11 entries defined there.
    /// </summary>
    [System.Serializable]
    [Expandable]
    public class SkillData {
        [Inspect] public CastAttackKind kind;
        [Inspect] public int damage;   
        [Inspect] public int speed;
        [Inspect] public List<int> lists;  
        [Inspect] public GameObject SkillObject; 
    }

    /// <summary>
    /// HealOne, HealRange and Summon have their own branches; every other kind returns no targets
    /// and falls to the default branch of Skill, which fires a projectile at Target.
    /// </summary>
    public enum CastAttackKind {
        HealOne,        
        HealRange,
        Shield,
        
        DebuffA,
        DebuffB,
        DebuffC,
                
        Summon,    
    }
    
    /// <summary>
    /// Spawn offsets for summoned units, indexed in step with SkillData.lists and measured from the
    /// caster: z along transform.forward, right along transform.right, left against it. For
    /// example, entry 1 lands 1.5 ahead and 1.5 to the left.
    /// </summary>
    private List<SummonPosition> summonPositions = new List<SummonPosition>{
        new SummonPosition(){z = 2f},
        new SummonPosition(){z = 1.5f, left = 1.5f},
        new SummonPosition(){z = 1.5f, right = 1.5f},
        new SummonPosition(){z = 0.5f},
        new SummonPosition(){z = 0.5f, left = 2.5f},
        new SummonPosition(){z = 0.5f, right = 2.5f},
        new SummonPosition(){z = 3f},
        new SummonPosition(){z = 3f, left = 2.5f},
        new SummonPosition(){z = 3f, right = 2.5f},
        new SummonPosition(){z = 3f, left = 4},
        new SummonPosition(){z = 3f, right = 4},
    };

    public class SummonPosition {
        public float z;
        public float left;
        public float right;
    }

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
    public AnimationClip Casting;
    [Inspect]
	public ZombieBase.ZombieType ZombieKind;
    [Inspect]
    public float MoveSpeed = 1;
    [Inspect]
    public float ProjectileSpeed = 1;
    [Inspect]
    public float AttakAfterDelay = 1;
    [Inspect]
    public float HardAttackPoint = 0.7f;
    [Inspect]
    public float TurnSpeed;
    [Inspect]
    public float StruckedTime;
    [Inspect]
    public float Defense;
    [Inspect]
    public int Damage;
    [Inspect]
    public int Level;    
    [Inspect]
    public int GiveExp = 10;
    [Inspect]
    public int GiveGold = 50;
    float startTime;

    [Inspect]
    public Transform RangePoint;
    [Inspect]
    public GameObject RangeEffect;    
    [Inspect]
    public float RangeSpeed = 1f;
        
    [Inspect]
    public Transform BuffPoint;
    [Inspect]
    public float BuffStartTime;
    
    [Inspect]
    public float RangeAttackLength = 24f;
    [Inspect]
    public float MeleeAttackLength = 12f;
    [Inspect]
    public Vector3 RangePosition;
        
    [Inspect]
    public AudioClip audioSpawn;
    [Inspect]
    public AudioClip audioStruck;
    [Inspect]
    public AudioClip audioDeath;
    [Inspect]
    public AudioClip audioAttack;   
        
    [Inspect]
    public List<SkillData> Skills = new List<SkillData>();
    [Inspect]
    public List<ZombieBase.eleHitRatio> damageRatio = new List<ZombieBase.eleHitRatio>();

    [Inspect]
    public List<int> DiedCreateZombies = new List<int>();

    /// <summary>
    /// Cached in Awake and disabled when Died starts.
    /// </summary>
    private Collider collider;
    /// <summary>
    /// Current phase. ChangeState resumes from it, and GetDamage only interrupts while it is Cast.
    /// </summary>
    private eBossState State;
    /// <summary>
    /// Seconds since Awake stored startTime.
    /// </summary>
    public float ElapsedTime
    {
        get { return Time.time - startTime; }
    }

    public bool IsIced { get; set; }
    public bool IsCasting { get; set; }
    public bool Invincible { get; set; }

    /// <summary>
    /// GetDamage ignores every hit while Time.time is below this. Awake and PerforceDie set it to
    /// the current time, which opens no window.
    /// </summary>
    public float InvinciblieBuffTime { get; set; }
	/// <summary>
	/// Set from the knock direction of a lethal hit; Died slides the body against it.
	/// </summary>
	public Vector3 HitDirection { get; set; }

    /// <summary>
    /// Index of the last spot chosen in MoveToRange. It starts at 0, so when there are two or more
    /// spots the first pick is never index 0.
    /// </summary>
    private int lastPositionIndex { get; set; }

    /// <summary>
    /// Applies a table row: scales the model, records the ids to spawn on death, and derives health
    /// and damage through the stage-difficulty helpers.
    /// </summary>
    public override void ApplyTableData(MonsterTable.Monster data) {
        transform.localScale = transform.localScale * data.Scale;
        
        DiedCreateZombies = new List<int> {
            data.DiedCreate1,
            data.DiedCreate2,
            data.DiedCreate3,
            data.DiedCreate4,
        };
        
        // Multiplies the current value, so a second call compounds it. With Scale 1.5 the default
        // 12 becomes 12 × 3 = 36.
        MeleeAttackLength *= data.Scale * 2f;
        Health = MonoSingletone<PlayInformation>.Instance.GetHealthByStageDiffcult(data.Health);
        // Sets the cap that GetHealth clamps healing to.
        OriginalHealth = Health;
        Damage = MonoSingletone<PlayInformation>.Instance.GetDamageByStageDiffcult(data.Damage);

        Level = data.Level;
    }
	
	
    /// <summary>
    /// Registers the motion clips, sets up the agent, and stamps startTime.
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

        // Looping states repeat; ClampForever holds the last frame of one-shot motions, so Attack,
        // Struck and Die stay on their final pose until another CrossPlay.
        animation[Idle.name].wrapMode = WrapMode.Loop;
		animation[Attack.name].wrapMode = WrapMode.ClampForever ;
		animation[Struck.name].wrapMode = WrapMode.ClampForever;
		animation[Die.name].wrapMode = WrapMode.ClampForever;
		animation[Walking.name].wrapMode = WrapMode.Loop;
        animation[Running.name].wrapMode = WrapMode.Loop;        
		
		// Casting is optional here. RangeAttack still plays it unconditionally.
		if (null != Casting) {
			animation[Casting.name].wrapMode = WrapMode.ClampForever;
		}
		
        navi = GetComponent<NavMeshAgent>();
        collider = GetComponent<Collider>();
        OriginalHealth = Health;

        startTime = Time.time;
        InvinciblieBuffTime = startTime;
        navi.acceleration = 300;
        // Creates an empty child named BuffSysem under this transform.
        GameObject gobjBuff = new GameObject("BuffSysem");
        gobjBuff.transform.parent = transform;
    }

    /// <summary>
    /// Does nothing while the agent is disabled, so isNavigation only changes when the agent really
    /// resumes or stops.
    /// </summary>
    public override void NavigationPlay(bool isPlay)
    {
		if (navi.enabled) {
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
    /// Finds the first bone whose name matches exactly, tags it and moves it to the HitPoint layer.
    /// If no HitPoint is on it yet, adds one linked to this enemy plus a collider shaped for the
    /// hit type. A bone that already has a HitPoint only gets the tag and layer again, so repeat
    /// calls add no duplicate components.
    /// </summary>
    void AttachCollider(List<Transform> listTrans, string name, HitPoint.eHitPoint hitType)
    {
        Transform findObject = listTrans.Find(
        delegate(Transform data)
        {
            return data.name == name;
        }
        );
        if (findObject != null)
        {
            findObject.gameObject.tag = "SkinZombie";
            findObject.gameObject.layer = LayerMask.NameToLayer("HitPoint");
            if (findObject.gameObject.GetComponent<HitPoint>() != null) return;
            HitPoint hitObj = findObject.gameObject.AddComponent<HitPoint>();
            hitObj.objectZombie = this;
            hitObj.typeHit = hitType;
            if (hitType == HitPoint.eHitPoint.LowerBody)
            {
                SphereCollider sphereCollider = findObject.gameObject.AddComponent<SphereCollider>();
                sphereCollider.radius = 0.3f;
            }
            if (hitType == HitPoint.eHitPoint.UpperBody)
            {
                BoxCollider bodyCollider = findObject.gameObject.AddComponent<BoxCollider>();
                bodyCollider.center = new Vector3(-0.09f, +0.03f, +0.00f);
                bodyCollider.size = new Vector3(0.63f, 0.41f, 0.43f);
            }
            if (hitType == HitPoint.eHitPoint.Head)
            {
                BoxCollider headCollider = findObject.gameObject.AddComponent<BoxCollider>();
                headCollider.center = new Vector3(-0.1f, +0.00f, +0.00f);                
                headCollider.size = new Vector3(0.22f, 0.2f, 0.2f);
            }
        }
    }

    [Inspect]
    void AddDefaultCollider()
    {
        // The true argument includes inactive children in the bone search.
        var trans = new List<Transform>(GetComponentsInChildren<Transform>(true));
        AttachCollider(trans, "Bip01 L Calf", HitPoint.eHitPoint.LowerBody);
        AttachCollider(trans, "Bip01 R Calf", HitPoint.eHitPoint.LowerBody);
        AttachCollider(trans, "Bip01 Spine1", HitPoint.eHitPoint.UpperBody);
        AttachCollider(trans, "Bip01 Head", HitPoint.eHitPoint.Head);
    }
	
	/// <summary>
	/// Plays the spawn sound, copies the inherited Positions into BossPositions for the movement
	/// coroutines, and starts the behavior loop.
	/// </summary>
	void Start ()
	{
        if (audioSpawn != null)
        {
            MonoSingletone<AudioPlayer>.Instance.PlayOneShot(audioSpawn);
        }
        BossPositions = Positions;
        StartCoroutine(Patrol());
	}

    [Inspect]
	public bool isNavigation = false;
    public List<Transform> BossPositions { get; set; }

    /// <summary>
    /// Squared distance to Target, or 0 without one; that 0 is the same value as standing on the
    /// target.
    /// </summary>
    public float TargetLength {
        get {
            if(null == Target) {
               return 0;
            }
            return Vector3.SqrMagnitude(Target.transform.position - transform.position);
        }
    }

    /// <summary>
    /// Idles with the agent stopped, then waits while IsStartPause holds. It then polls every 0.1 s
    /// for the nearest unit of the other team (1 - Team turns 0 into 1 and 1 into 0).
    /// </summary>
    IEnumerator Patrol()
    {
		CrossPlay(Idle.name, 0.2f);
        State = eBossState.Patrol;
        NavigationPlay(false);

        while (IsStartPause)
        {
            yield return new WaitForSeconds(0.1f);
        }

        while (Target == null)
        {
            GameObject findData = MonoSingletone<ZombieSpawnManager>.Instance.FindTeamOne(1 - Team, transform.position);
            if (findData != null) {
                Target = findData;
            }

            yield return new WaitForSeconds(0.1f);
        }

        // The new coroutine is started after the stop, so it survives it; this one ends here
        // anyway.
        StopAllCoroutines();
        StartCoroutine(MoveToRangeStart(true));
    }

    /// <summary>
    /// ApplySpeed becomes moveSpeed × MoveSpeed and the clip plays at MoveSpeed. For example, 100
    /// with MoveSpeed 1.2 gives ApplySpeed 120 and a 1.2× clip.
    /// </summary>
    public void PlaySpeed(string name, float moveSpeed, float speed = 1.0f, float fadRatio = 0.2f) {
        ApplySpeed = moveSpeed * MoveSpeed;
        var attack = CrossPlay(name, fadRatio);
        attack.speed = 1f * MoveSpeed;       
    }

    /// <summary>
    /// Opening approach, during which hits are ignored through Invincible. The goal is the first
    /// boss spot, or 70% of the way to Target when there are no spots. Without a Target the loop
    /// simply stops.
    /// </summary>
    IEnumerator MoveToRangeStart(bool isRun)
    {
        Invincible = true;
        PlaySpeed(Walking.name, 100f);
        
        if(BossPositions.Count > 0) {
            RangePosition = BossPositions[0].position;
        } else if(null != Target) {
            RangePosition = transform.position + (Target.transform.position - transform.position) * 0.7f;
        }

        if (null != Target)
        {
            if (navi.enabled)
            {
                navi.SetDestination(RangePosition);
                navi.angularSpeed = TurnSpeed;                                
                navi.Resume();
            }            


            // Squared distance, so arrival means within √5 ≈ 2.24 units.
            while (Vector3.SqrMagnitude(RangePosition - transform.position) > 5f)
            {
                RotateToward();                
                yield return new WaitForSeconds(0.01f);
            }

            CrossPlay(Idle.name, 0.4f);            
            Invincible = false;
            yield return new WaitForSeconds(1);
            StopAllCoroutines();
            StartCoroutine(RangeAttack());
        }
        else
        {
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// Picks a random boss spot other than the last one (the reroll only runs with two or more
    /// spots), walks there, then casts again. With no spots it casts again in place.
    /// </summary>
    IEnumerator MoveToRange(bool isRun)
    {
        State = eBossState.MoveRange;
        PlaySpeed(Walking.name, 70f);
        if (BossPositions.Count > 0) {
            int curPositionIndex = UnityEngine.Random.Range(0, BossPositions.Count);
            while (BossPositions.Count > 1 && curPositionIndex == lastPositionIndex) {
                curPositionIndex = UnityEngine.Random.Range(0, BossPositions.Count);
            }
            lastPositionIndex = curPositionIndex;

            RangePosition = BossPositions[lastPositionIndex].position;
            navi.enabled = true;
            navi.SetDestination(RangePosition);
            navi.angularSpeed = TurnSpeed;
            navi.Resume();

            // Squared threshold 4, i.e. within 2 units of the spot.
            while (Vector3.SqrMagnitude(RangePosition - transform.position) > 4f)
            {
                float length = Vector3.SqrMagnitude(RangePosition - transform.position);
                RotateToward(RangePosition);
                yield return new WaitForSeconds(0.01f);
            }
			
            StopAllCoroutines();
            StartCoroutine(RangeAttack());
        }
        else
        {
            StopAllCoroutines();    
            StartCoroutine(RangeAttack());
        }
    }    

    /// <summary>
    /// Spawns the RangeEffect projectile at RangePoint aimed at Target. Its Length is length /
    /// ProjectileSpeed, e.g. RangeSpeed 1 with ProjectileSpeed 2 gives 0.5.
    /// </summary>
    public GameObject CreateRangeEffect(float length) {
        GameObject effectObject = Instantiate(RangeEffect, RangePoint.position, RangeEffect.transform.rotation) as GameObject;
        TargetProjectile target = effectObject.GetComponent<TargetProjectile>();
        target.Target = Target;

        target.Length = length / ProjectileSpeed;
        target.Damage = Damage;
        return effectObject;
    }
    /// <summary>
    /// One-shot visual at the target's position, destroyed after 1 second.
    /// </summary>
    public void CreateEffect(Transform target, GameObject effectObject) {        
        GameObject effect = Instantiate(effectObject, target.position, Quaternion.identity) as GameObject;
        Destroy(effect, 1);
    }

    /// <summary>
    /// One full cast: pick a skill, turn until facing within acos(0.98) ≈ 11.5°, play Casting for
    /// 70% of its length, then Attack. The skill fires halfway through Attack; 40% later Idle
    /// plays, and after AttakAfterDelay the caster relocates. With a 2 s Attack clip the skill
    /// fires 1 s in.
    /// </summary>
    IEnumerator RangeAttack()
    {
        State = eBossState.Cast;
        NavigationPlay(false);

        // Needs at least one entry in Skills, or the index below is out of range.
        var randomValue = UnityEngine.Random.Range(0, Skills.Count);
        SkillData skillOne = Skills[randomValue];        

        List<ZombieBase> listTargets = GetSkillTargets(skillOne);
        // With no targets, or when the caster is its own first target, it faces Target; otherwise
        // it faces the first target.
        if (listTargets == null || listTargets.Count == 0)
        {
            while (RotateToward() < 0.98f)
            {
                yield return new WaitForSeconds(0.02f);
            }
        }
        else if (listTargets[0] == this)
        {
            while(RotateToward() < 0.98f) {
                yield return new WaitForSeconds(0.02f);
            }
        }
        else {
            while (RotateToward(listTargets[0].transform.position) < 0.98f)
            {
                yield return new WaitForSeconds(0.02f);
            }
        }

        AudioPlayerExtension.PlayOneShot(audioAttack);

        // State stays Cast through the turn and this wind-up, which is the window where GetDamage
        // can cancel the cast.
        AnimationState attack = CrossPlay(Casting.name, 0.2f);
        attack.speed = 1f;
		float motlength = animation[Casting.name].length;
        yield return new WaitForSeconds(motlength * 0.7f);
        State = eBossState.RangeAttack;
        attack = CrossPlay(Attack.name, 0.3f);
        motlength = animation[Attack.name].length;
        yield return new WaitForSeconds(motlength * 0.5f);
        Skill(skillOne, listTargets);
        yield return new WaitForSeconds(motlength * 0.4f);
        attack = CrossPlay(Idle.name, 0.2f);
        yield return new WaitForSeconds(AttakAfterDelay);

        StopAllCoroutines();
        StartCoroutine(MoveToRange(true));
    }

    /// <summary>
    /// HealOne returns at most one ally chosen at random from the FindTeamHp results; HealRange
    /// returns all of them; every other kind returns null.
    /// </summary>
    public List<ZombieBase> GetSkillTargets(SkillData skillOne) {
        switch(skillOne.kind) {
            case CastAttackKind.HealOne:
                List<ZombieBase> fullHps = MonoSingletone<ZombieSpawnManager>.Instance.FindTeamHp(Team, transform.position, skillOne.speed, 0.7f);
                List<ZombieBase> oneFullHps = new List<ZombieBase>();
                if (fullHps.Count > 0) {
                    oneFullHps.Add(fullHps[UnityEngine.Random.Range(0, fullHps.Count)]);
                }
                return oneFullHps;
            case CastAttackKind.HealRange:
                List<ZombieBase> objHps = MonoSingletone<ZombieSpawnManager>.Instance.FindTeamHp(Team, transform.position, skillOne.speed, 0.7f);
				return objHps;
            case CastAttackKind.Summon:
                return null;
        }
        return null;
    }

    /// <summary>
    /// Carries out the skill on targets gathered before the wind-up, so both heal branches first
    /// pass them through AdjustList.
    /// </summary>
    public void Skill(SkillData skillOne, List<ZombieBase> list) {
        switch (skillOne.kind)
        {
            case CastAttackKind.HealOne: 
                list = MonoSingletone<ZombieSpawnManager>.Instance.AdjustList(list);
                if(list != null && list.Count > 0) {
                    ZombieBase target = list[0];
                    target.AddHealth(skillOne.damage);
                    if (skillOne.SkillObject != null)
                    {
                        CreateEffect(target.transform, skillOne.SkillObject);
                    }
                }
                else {                    
                    // With no ally to heal, the cast becomes a projectile at Target.
                    CreateRangeEffect(RangeSpeed);
                }
                break;
            case CastAttackKind.HealRange:
                list = MonoSingletone<ZombieSpawnManager>.Instance.AdjustList(list);
                // Only a null list falls back to the projectile; an empty non-null list heals no
                // one and fires nothing.
                if (list != null)
                {
                    foreach (ZombieBase target in list)
                    {
                        target.AddHealth(skillOne.damage);
                        if (skillOne.SkillObject != null)
                        {
                            CreateEffect(target.transform, skillOne.SkillObject);
                        }
                    }
                }
                else
                {                    
                    CreateRangeEffect(RangeSpeed);
                }
                break;
            case CastAttackKind.Summon:
                for (var ii = 0; ii < skillOne.lists.Count; ii++ )
                {
                    // Spawns each listed id at the caster, shifts it by the matching
                    // summonPositions entry, puts it on team 1 with the caster's Target, and
                    // registers it with the spawn manager.
                    ZombieBase zobase = SpawnUtiliy.Create(skillOne.lists[ii], transform, MonoSingletone<PlayerDamageSingle>.Instance.transform, MonoSingletone<ZombieSpawnManager>.Instance.RootPosition);
                    zobase.transform.position += transform.forward * summonPositions[ii].z + transform.right * summonPositions[ii].right + transform.right * -summonPositions[ii].left;
                    zobase.Team = 1;
                    zobase.Target = Target;
                    MonoSingletone<ZombieSpawnManager>.Instance.Add(zobase);                    

                    if (skillOne.SkillObject != null) {
                        CreateEffect(zobase.transform, skillOne.SkillObject);
                    }   
                }
                break;
            default:
                CreateRangeEffect(RangeSpeed);
                break;
        }
    }

    /// <summary>
    /// Create is inherited from BaseZombieGenerate; this instance exists to call it.
    /// </summary>
    ForSpawn SpawnUtiliy = new ForSpawn();


    /// <summary>
    /// Concrete subclass whose overrides do no generation work, so it can be instantiated just to
    /// reach the base class's creation helper.
    /// </summary>
    public class ForSpawn : BaseZombieGenerate
    {
        public override IEnumerator GenerateObject(ZombieSpawnManager manager)
        {
            yield return new WaitForSeconds(.5f);
        }
        public override void CheckRemoveObject(Transform objTarget)
        {
        }
        public override void Preparing()
        {
        }
    }

    /// <summary>
    /// Turns toward Target on the horizontal plane by at most about 0.1 × TurnSpeed degrees per
    /// call (TurnSpeed 50 gives 5°). Returns the dot of forward with the flat direction: 1 when
    /// facing it, 0 when side-on. Without a Target it returns 0 and does not turn.
    /// </summary>
    public float RotateToward()
    {
        if (null == Target)
        {
            return 0.0f;
        }
        Vector3 dir = Target.transform.position - transform.position;
        dir.y = 0;
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), 0.099999994f * TurnSpeed);
        dir.Normalize();
        return Vector3.Dot(transform.forward, dir);
    }
    /// <summary>
    /// Same turn step toward a fixed world point instead of Target.
    /// </summary>
    public float RotateToward(Vector3 target)
    {
        Vector3 dir = target - transform.position;
        dir.y = 0;
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), 0.099999994f * TurnSpeed);
        dir.Normalize();
        return Vector3.Dot(transform.forward, dir);
    }

    /// <summary>
    /// Clears Invincible after 0.1 s; GetDamage starts this from its IsCasting branch.
    /// </summary>
    IEnumerator InvincibleDelay() {
        yield return new WaitForSeconds(0.1f);
        Invincible = false;
    }

    /// <summary>
    /// Flinch. Idle is restored only if Struck is still the playing clip, so a motion started in
    /// the meantime is not overridden.
    /// </summary>
    IEnumerator Strucked()
    {
        CrossPlay(Struck.name, 0.1f);
        yield return new WaitForSeconds(0.3f);
        if (CurrentPlayName == Struck.name)
        {
            CrossPlay(Idle.name, 0.2f);
        }
    }

    /// <summary>
    /// Abandons an interrupted cast: flinches, waits 0.8 s in total, then relocates through
    /// MoveToRange instead of resuming the cast.
    /// </summary>
    IEnumerator CancelStrucked()
    {
        State = eBossState.Struck;
        CrossPlay(Struck.name, 0.1f);
        yield return new WaitForSeconds(0.3f);
        if (CurrentPlayName == Struck.name)
        {
            CrossPlay(Idle.name, 0.2f);
        }

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(MoveToRange(true));
    }

    /// <summary>
    /// Freezes for timeIce seconds by slowing every clip to almost zero and stopping the agent. It
    /// then restores speed 1 and lets ChangeState restart behavior from the saved State.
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
            animState.speed = 1f;
        }
        NavigationPlay(true);
        IsIced = false;
        Invincible = false;
        ChangeState();
    }

    /// <summary>
    /// Death sequence. It dissolves if a Dissolve component exists or can be added, plays Die at
    /// 0.3×, and slides the body against HitDirection for 2 s. It then leaves the spawn manager and
    /// spawns the death effect.
    /// </summary>
    IEnumerator Died(float nuckLength = 0.1f)
    {
        Dissolve kCom = gameObject.GetComponent<Dissolve>();
        if(null == kCom && null != AMoviePlayer.R().DissolveShader) {
            kCom = gameObject.AddComponent<Dissolve>();
        }
        if(null != kCom) {
            kCom.TriggerDissolve();
        }
        
		State = eBossState.Die;
        IsDieState = true;
        foreach (AnimationState animState in animation)
        {
            animState.speed = 1f;
        }
        if (collider != null)
            collider.enabled = false;
        NavigationPlay(false);
		AnimationState dieMotion = CrossPlay(Die.name, 0.1f);
		dieMotion.speed = 0.3f;
        // The slide step shrinks by 0.01 per tick and stops at 0: from 0.1 it moves 0.1, 0.09, …
        // and rests after about ten ticks for the rest of the 2 s.
        float nextTime = Time.time + 2;
        float size = nuckLength;
        while (Time.time < nextTime)
        {
            transform.position -= HitDirection * size;
            yield return new WaitForSeconds(0.01f);
            size -= 0.01f;
            if (size < 0)
            {
                size = 0;
            }
        }        
        if (MonoSingletone<ZombieSpawnManager>.Instance != null)
            MonoSingletone<ZombieSpawnManager>.Instance.Remove(this);
        GameObject kObjPrefab = MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Effect/deadeffect");
        if (kObjPrefab)
        {
            GameObject kObjEffect = (GameObject)Instantiate(kObjPrefab, transform.position, Quaternion.identity);
        }

        // Only destroyed here when there is no Dissolve.
        if(null == kCom) {
            yield return new WaitForSeconds(1.0f);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Only Patrol, MoveRange, Cast, RangeAttack, Struck and Die are assigned in this class.
    /// </summary>
    public enum eBossState
    {
        Patrol,
        MoveRange,
        MoveMelee,
		Cast,
        RangeAttack,
        MeleeAttack,
        HardMeleeAttack,
        Struck,
        Die,
        In,
    }

    /// <summary>
    /// Restarts the loop after a freeze: Patrol goes back to Patrol, and every other state, Cast
    /// and Struck included, goes to MoveToRange.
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
            StartCoroutine(MoveToRange(true));
        }
        else if (State == eBossState.MoveRange)
        {
            StartCoroutine(MoveToRange(true));
        }
        else if (State == eBossState.RangeAttack)
        {
            StartCoroutine(MoveToRange(true));
        }
        else if (State == eBossState.MeleeAttack)
        {
            StartCoroutine(MoveToRange(true));
        }
        else
        {
            StartCoroutine(MoveToRange(true));
        }
    }

    /// <summary>
    /// Treats any hit delivered this way as an upper-body hit.
    /// </summary>
    void ApplyDamage(DamageInfo info)
    {
        GetDamage(HitPoint.eHitPoint.UpperBody, info);
    }

    /// <summary>
    /// Only reacts when the removed object is the current Target; it then drops it and patrols for
    /// a new one.
    /// </summary>
    public override void RemoveZombie(GameObject objPlayer)
    {
        if (Target == objPlayer)
        {
            StopAllCoroutines();
            Target = null;
            StartCoroutine(Patrol());
        }
    }

    /// <summary>
    /// Kills without going through GetDamage's filters: health to 0, invincibility cleared, death
    /// sound, then Died with its default knock.
    /// </summary>
    public override void PerforceDie()
    {
        Health = 0;
        Invincible = false;
        InvinciblieBuffTime = Time.time;
        AudioPlayerExtension.PlayOneShot(audioDeath);
        StopAllCoroutines();
        StartCoroutine(Died());
    }

    /// <summary>
    /// Ignored once dying, so a freeze cannot restart behavior on a corpse.
    /// </summary>
    public override void IcedState(float timeIce)
    {
        if (State == eBossState.Die) {
            return;
        }
        StopAllCoroutines();
        StartCoroutine(Iced(timeIce));
    }

    /// <summary>
    /// Heals by damage.Damage, clamped to 0..OriginalHealth, and shows the number above the agent.
    /// For example, 80 of 100 healed by 50 ends at 100.
    /// </summary>
    public override void GetHealth(HitPoint.eHitPoint hitPoint, DamageInfo damage) {
        Health += damage.Damage;
        Health = Mathf.Clamp(Health, 0, OriginalHealth);

        UISingletone<DamageShow>.Instance.PlayOne(damage.Damage, transform.position + Vector3.up * (navi.height - 0.3f), hitPoint, false);
    }

    /// <summary>
    /// Filters the hit, applies damage scaled by the per-hit-point ratio and Defense, then chooses
    /// a reaction. The reactions are death, a cancelled cast, or a flinch when idle.
    /// </summary>
    public override void GetDamage(HitPoint.eHitPoint hitPoint, DamageInfo damage)
    {
        float deadDelay = 0.1f;
        // A hit is accepted only when its Team is -1 or equals this enemy's own Team.
        if(damage.Team != -1 && damage.Team != Team) {
            return;
        }
        if (State == eBossState.Die)
        {
            return;
        }
        if (Time.time < InvinciblieBuffTime)
        {
            return;
        }
        if(Invincible) {
            return;
        }

        // Hit points without a ratio entry deal no damage, but still reach the reaction checks
        // below.
        ZombieBase.eleHitRatio findRatio = damageRatio.Find(delegate(ZombieBase.eleHitRatio data){
            return data.positionHit == hitPoint;
        });
        if(findRatio != null) {
            MonoSingletone<PlayInformation>.Instance.Shot(hitPoint);

            // Defense is written back clamped to 0..0.9 before use.
            Defense = Mathf.Clamp(Defense, 0f, 0.9f);
            int resultDamage = MonoSingletone<PlayerAbility>.Instance.GetResultDamage(damage, findRatio, Defense);
            Health -= resultDamage;            

            // Lethal hit: the knock delay is 0.1 by default, 0.2 for shotguns, and any positive
            // DistanceNuck replaces both. State becomes Die here, so the cast-interrupt checks
            // below are skipped on a kill.
            if (Health <= 0)
            {
                if (damage.IsShotgun)
                {
                    deadDelay = 0.2f;
                }                
                if (damage.DistanceNuck > 0)
                {
                    deadDelay = damage.DistanceNuck;
                }
                HitDirection = damage.NuckDirection.normalized;
                State = eBossState.Die;
                MonoSingletone<PlayInformation>.Instance.WeaponKill(damage.WeaponType, hitPoint);
            }

            // During Cast, a Barrel, ShotGun or RPG hit, or any head hit, cancels the cast. If
            // both apply the second restart replaces the first, leaving one CancelStrucked
            // running.
            if (State == eBossState.Cast)
            {
                if (damage.WeaponType == WeaponScript.WeaponType.Barrel || damage.WeaponType == WeaponScript.WeaponType.ShotGun || damage.WeaponType == WeaponScript.WeaponType.RPG )
                {
                    StopAllCoroutines();
                    StartCoroutine(CancelStrucked());
                }
            } 
            if(State == eBossState.Cast && findRatio.positionHit == HitPoint.eHitPoint.Head) {
                StopAllCoroutines();
                StartCoroutine(CancelStrucked());
            }

            if (State == eBossState.Die) {
                AudioPlayerExtension.PlayOneShot(audioDeath);
            } else {
                AudioPlayerExtension.PlayOneShot(audioStruck);
            }

            UISingletone<DamageShow>.Instance.PlayOne(-resultDamage, damage.HitPoint, hitPoint, damage.IsCritical);
            UISingletone<DamageShow>.Instance.PlayHpOne(this);
        }        

        // Reactions are checked in order: frozen, casting, dead, then idle.
        if (IsIced)
        {
            Invincible = false;
            if (State == eBossState.Die) {
                StopAllCoroutines();
                StartCoroutine(Died(deadDelay));
            }
        }
        else if (IsCasting) {
            if (State == eBossState.Die) {
                StopAllCoroutines();
                StartCoroutine(Died(deadDelay));
            }
            // Starts even when Died was just started, since nothing stops coroutines after it.
            StartCoroutine(InvincibleDelay());
        }
        else if (State == eBossState.Die)
        {
            StopAllCoroutines();
            StartCoroutine(Died(deadDelay));
        }
        else if (CurrentPlayName == Idle.name)
        {
            StartCoroutine(Strucked());
        }
    }
}
