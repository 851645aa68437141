/*
 * Runs a boss monster as a chain of coroutines, each ending with StopAllCoroutines and starting
 * the next, so one behaviour runs at a time. After spawn it waits for a target, walks invincibly
 * to a second position, then alternates moving to a ranged spot and attacking with projectiles or
 * spawned children; under 30% health while moving it switches to walking to a melee spot and a
 * repeating chase-and-strike loop. State records the stage so ChangeState can resume after
 * freezing. GetDamage filters hits by team, death and invincibility, subtracts scaled damage and,
 * on lethal damage, starts Died, which deregisters the boss and kills its children or all
 * monsters.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;

[AdvancedInspector(true)]
public class ZombieAracrotos : ZombieBase 
{
	/// <summary>
	/// Stage of the coroutine chain; each stage coroutine sets it on entry, and ChangeState maps
	/// the value back to a coroutine to restart after freezing.
	/// </summary>
	public enum eBossState
	{
		Patrol,

		MoveRange,
		MoveMelee,
		RangeAttack,
		MeleeAttack,
		Struck,
		Die,
		In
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
	public AnimationClip Attack2;
	[Inspect]
	public AnimationClip Idle;
	[Inspect]
	public AnimationClip Struck;
	[Inspect]
	public AnimationClip AttackRange;
	[Inspect]
	public AnimationClip Casting;
	[Inspect]
	public ZombieBase.ZombieType ZombieKind;
	[Inspect]
	public float Speed;
	[Inspect]
	public float TurnSpeed;
	[Inspect]
	public float StruckedTime;
	[Inspect]
	public float Defense;
	[Inspect]
	public float MotionSpeed;
	[Inspect]
	public float AttakAfterDelay;
	[Inspect]
	public int Damage;
	[Inspect]
	public int Level;
	[Inspect]
	public int GiveExp = 10;
	[Inspect]
	public int GiveGold = 50;
	/// <summary>
	/// Per-hit-point multipliers looked up in GetDamage; a hit on a point with no entry takes no
	/// health and shows no damage number.
	/// </summary>
	[Inspect]
	public List<eleHitRatio> damageRatio = new List<eleHitRatio>();
	[Inspect]
	public float RangeAttackLength = 24.0f;
	/// <summary>
	/// Rescaled in ApplyTableData by twice the table scale, e.g. 12 with scale 1.5 becomes 36; each
	/// further call multiplies again.
	/// </summary>
	[Inspect]
	public float MeleeAttackLength = 12.0f;
	[Inspect]
	public Transform RangePoint;
	[Inspect]
	public GameObject RangeEffect;
	[Inspect]
	public GameObject RangeEffect2;
	[Inspect]
	public GameObject RangeEffect3;

	/// <summary>
	/// Prefab cloned by CreateBaby at RangePoint; it must carry a ZombieAracrotosBaby component.
	/// </summary>
	[Inspect]
	public ZombieAracrotosBaby babyObject;
	[Inspect]
	public float RangeStartTime;

	[Inspect]
	public Transform BuffPoint;
	[Inspect]
	public float BuffStartTime;

    //-----------------------------------------------------
    [AdvancedInspector.InspectAttribute()]
    public AudioClip audioSpawn;
    [AdvancedInspector.InspectAttribute()]
    public AudioClip audioStruck;
    [AdvancedInspector.InspectAttribute()]
    public AudioClip audioDeath;
    [AdvancedInspector.InspectAttribute()]
    public AudioClip audioAttack;
    //-----------------------------------------------------

    public float ElapsedTime { get { return Time.time - startTime; } }
	public bool IsIced { get; set; }
	public bool IsCasting { get; set; }
	/// <summary>
	/// Set during the entry walk in MoveToRangeStart; while true GetDamage ignores every hit.
	/// </summary>
	public bool Invincible { get; set; }
	float startTime = 0.0f;
	public Vector3 HitDirection { get; set; }

	[Inspect]
	public List<int> DiedCreateZombies = new List<int>();
    /// <summary>
    /// Filled by GetPositions from BossPositions by DummyPosition tag; GetPositions appends, so a
    /// second call would add duplicates.
    /// </summary>
    public List<Transform> BossMeleePositions = new List<Transform>();
    public List<Transform> BossRangePositions = new List<Transform>();

    [AdvancedInspector.InspectAttribute()]
    public Vector3 RangePosition;

	Collider collider;

	eBossState State = eBossState.Patrol;

    [AdvancedInspector.InspectAttribute()]
    public bool isNavigation = false;
    /// <summary>
    /// Back only pushes the boss while this is false; MeleeAttack resets it at the end of each
    /// swing.
    /// </summary>
    public bool isBackState = false;

    /// <summary>
    /// Copied from Positions in Start; index 0 is the spawn spot and index 1 the entry destination,
    /// so at least two entries are needed.
    /// </summary>
    public List<Transform> BossPositions { get; set; } // 패트롤 하고

    /// <summary>
    /// Last chosen spot index, shared by the ranged, melee and all-position lists, so the no-repeat
    /// check compares indices that may come from different lists.
    /// </summary>
    int lastPositionIndex { get; set; }	// 공격 하는곳

    /// <summary>
    /// Children spawned by CreateBaby, tracked only in the endless dungeon so Died can kill just
    /// these.
    /// </summary>
    List<ZombieBase> m_kListSpawnChilds = new List<ZombieBase>();
    void KillSpawnChilds()
    {
        // List.Remove drops only the first null entry; the loop below skips any others.
        m_kListSpawnChilds.Remove(null);
        foreach (var kChild in m_kListSpawnChilds)
        {
            if (null == kChild)
                continue;
            kChild.PerforceDie();
        }
    }

    /// <summary>
    /// Scales the model, sets the four death-spawn ids and rescales melee reach, then takes health
    /// and damage through PlayInformation's difficulty adjustment; OriginalHealth is captured
    /// afterwards so it matches the adjusted health and later caps healing in GetHealth.
    /// </summary>
    public override void ApplyTableData( MonsterTable.Monster data ) 
    {
        float scale = data.Scale;

        transform.localScale = transform.localScale * scale;

        DiedCreateZombies = new List<int>(new int[] { data.DiedCreate1, data.DiedCreate2, data.DiedCreate3, data.DiedCreate4 });
        MeleeAttackLength *= scale * 2.0f;

        Speed = data.Speed;

        Health = MonoSingletone<PlayInformation>.Instance.GetHealthByStageDiffcult(data.Health); // 데이터 테이블. 몬스터 채력을 구한다.
        OriginalHealth = Health;
        Damage = MonoSingletone<PlayInformation>.Instance.GetDamageByStageDiffcult(data.Damage);

        Level = data.Level;
    } //ApplyTableData()

    /// <summary>
    /// Has no effect while the agent is disabled, so isNavigation keeps its previous value then.
    /// </summary>
    public override void NavigationPlay(bool isPlay)
    {
        if ( navi.enabled )
        {
            isNavigation = isPlay;

            if (isPlay)
                navi.Resume();

            else
            {
                navi.Stop();
            }
        }
    }

    /// <summary>
    /// Finds a child by exact name, tags it and moves it to the HitPoint layer, then adds a
    /// HitPoint pointing back at this boss with a collider sized for the body part. An existing
    /// HitPoint ends the call after tagging, so repeated calls never stack colliders.
    /// </summary>
    void AttachCollider(List<Transform> listTrans, string name, HitPoint.eHitPoint hitType)
    {
        Transform findObject = listTrans.Find((data) => { return data.name == name; } );
        if ( findObject != null )
        {
            findObject.gameObject.tag = "SkinZombie";
            findObject.gameObject.layer = LayerMask.NameToLayer("HitPoint");
            if( findObject.gameObject.GetComponent<HitPoint>() != null )
                return;

            var script = findObject.gameObject.AddComponent<HitPoint>();
            script.objectZombie = this;
            script.typeHit = hitType;

            // Calves get a 0.3 radius sphere, the spine a box offset slightly backward, the head a
            // small box; sizes are in the bone's local space.
            if ( hitType == HitPoint.eHitPoint.LowerBody )
            {
                var objCollider = findObject.gameObject.AddComponent<SphereCollider>();
                objCollider.radius = 0.3f;
            }
                
            if ( hitType == HitPoint.eHitPoint.UpperBody )
            {
                var colider = findObject.gameObject.AddComponent<BoxCollider>();
                colider.center = new Vector3(-0.09f, 0.03f, 0.0f);
                colider.size = new Vector3(0.63f, 0.41f, 0.43f);
            }
                
            if ( hitType == HitPoint.eHitPoint.Head )
            {
                var objCollider = findObject.gameObject.AddComponent<BoxCollider>();
                objCollider.center = new Vector3(-0.1f, 0.0f, 0.0f);
                objCollider.size = new Vector3(0.22f, 0.2f, 0.2f);
            }
        }
    }

    [Inspect]
	void AddDefaultCollider()
	{
		// The true argument includes inactive children so bones are found even on a disabled
		// model.
		List<Transform> list = new List<Transform>(GetComponentsInChildren<Transform>(true));
		AttachCollider(list, "Bip01 L Calf", HitPoint.eHitPoint.LowerBody);
		AttachCollider(list, "Bip01 R Calf", HitPoint.eHitPoint.LowerBody);
		AttachCollider(list, "Bip01 Spine1", HitPoint.eHitPoint.UpperBody);
		AttachCollider(list, "Bip01 Head", HitPoint.eHitPoint.Head);
	}

	void Awake()
	{
		// Registers the listed clips under their own names; Attack2, AttackRange and Casting are
		// not added here, so later lookups by their names rely on the Animation component already
		// holding them.
		animation = GetComponent<Animation>();
		animation.AddClip(Walking, Walking.name);
		animation.AddClip(Running, Running.name);
		animation.AddClip(Attack, Attack.name);
		animation.AddClip(Die, Die.name);
		animation.AddClip(Idle, Idle.name);
		animation.AddClip(Struck, Struck.name);

		animation[Idle.name].wrapMode = WrapMode.Loop;
		// ClampForever holds the last frame of attack, hit and death clips until another CrossPlay
		// replaces them, while movement and idle clips loop.
		animation[Attack.name].wrapMode = WrapMode.ClampForever;
		animation[Struck.name].wrapMode = WrapMode.ClampForever;
		animation[Die.name].wrapMode = WrapMode.ClampForever;
		animation[Walking.name].wrapMode = WrapMode.Loop;
		animation[Running.name].wrapMode = WrapMode.Loop;

		
		if ( AttackRange != null )
			animation[AttackRange.name].wrapMode = WrapMode.ClampForever;
		if ( Casting != null )
			animation[Casting.name].wrapMode = WrapMode.ClampForever;

		navi = GetComponent<NavMeshAgent>();
		collider = GetComponent<Collider>();
		OriginalHealth = Health;
		startTime = Time.time;
		// Starting the buff window at spawn time means no spawn grace period: GetDamage only
		// rejects hits while Time.time is below this value.
		InvinciblieBuffTime = startTime;
		navi.acceleration = 300.0f;

		// An empty child object is created under the boss.
		GameObject groupBuffRange = new GameObject("BuffSysem");
		groupBuffRange.transform.parent = transform;
	}

	void Start () 
	{
        if (audioSpawn != null)
            MonoSingletone<AudioPlayer>.Instance.PlayOneShot(audioSpawn,1.0f); // 보스 몬스터 출현시 소리.

        // The agent is disabled so the entry movement in MoveToRangeStart moves the transform
        // directly.
        navi.enabled = false;

        BossPositions = Positions; // 변수 하나에 이동할 정보를 대입한다.
        GetPositions();

        // Starting with true snaps the boss to BossPositions[0] before the entry walk.
        StartCoroutine(Patrol(true));
	} // Start();

    float m_fInvinciblieBuffTime = 0.0f;
    public float InvinciblieBuffTime
    {
        get { return m_fInvinciblieBuffTime; }
        set { m_fInvinciblieBuffTime = value; }
    }

    /// <summary>
    /// Every BossPositions entry needs a DummyPosition component; entries with other tags go into
    /// neither list.
    /// </summary>
    public void GetPositions() //지역별로 이동할 위치를 나눈다.
    {
        foreach( Transform var in BossPositions )
        {
            DummyPosition dummy = var.gameObject.GetComponent<DummyPosition>();
            if( dummy.Tag == DummyPosition.DmyTag.BossMelee ) //보스 근접
                BossMeleePositions.Add(var);

            if( dummy.Tag == DummyPosition.DmyTag.BossRange ) //보스 원거리
                BossRangePositions.Add(var);
        }
    } //GetPositions()

    /// <summary>
    /// Squared distance to Target, e.g. 3 units away gives 9, so compare it with squared
    /// thresholds; needs Target set.
    /// </summary>
    public float TargetLength 
    {
        get
        {
            return Vector3.SqrMagnitude( Target.transform.position - transform.position );
        }
    }

    /// <summary>
    /// Stands idle with navigation paused, optionally snaps to the spawn spot, waits in 0.1 s polls
    /// while IsStartPause is set, then polls for an opposing-team target (Team 0 searches team 1
    /// and the reverse). Once found it always restarts the invincible entry walk, including after a
    /// lost target.
    /// </summary>
    IEnumerator Patrol( bool bStartPatrol ) //순찰
    {
        CrossPlay( Idle.name, 0.2f);

        State = eBossState.Patrol;
        NavigationPlay(false);
        

        if( bStartPatrol == true ) // 시작 위치로.
            transform.position = BossPositions[0].position;

        while( IsStartPause == true ) // 게임 종료시 모든 코루틴이랑 뭐랑 다 도지
            yield return new WaitForSeconds(0.1f);

        while (Target == null)
        {
            var find = MonoSingletone<ZombieSpawnManager>.Instance.FindTeamOne(1 - Team, transform.position); // 자신의 위치 필요.
            if ( find != null)
                Target = find;

            yield return new WaitForSeconds(0.1f);
        }

        
        // StopAllCoroutines ends this coroutine too, but the rest of this step still runs, so the
        // next stage starts.
        StopAllCoroutines();
        StartCoroutine(MoveToRangeStart(true));
    }//Patrol

    /// <summary>
    /// ApplySpeed takes moveSpeed, the clip crossfades over fadRatio seconds and its playback rate
    /// is set to 1.
    /// </summary>
    public void PlaySpeed(string name, float moveSpeed, float speed = 1.0f, float fadRatio = 0.2f)
    {
        ApplySpeed = moveSpeed;
        AnimationState state = CrossPlay(name, fadRatio);
        state.speed = 1.0f;
    } //PlaySpeed()

    /// <summary>
    /// Entry walk to BossPositions[1] while invincible. Because the agent is disabled just before,
    /// the isActiveAndEnabled block is skipped and movement is manual at 2.5 units per second.
    /// After arriving the boss stays invincible for 2 s, then waits 1 s more before the ranged
    /// loop.
    /// </summary>
    IEnumerator MoveToRangeStart(bool isRun) // 2. -> 처음 시작위치.
    {
        Invincible = true;
        navi.enabled = false;
        PlaySpeed( Walking.name, 30.0f, 1.0f, 0.2f);

        RangePosition = BossPositions[1].position;
        if (navi.isActiveAndEnabled)
        {
            navi.SetDestination(RangePosition);
            navi.angularSpeed = TurnSpeed;
            navi.Resume();
        }

        // Timing starts from the spawn time, so the first step can cover a long delay; the cap
        // below limits it, e.g. a first step 3 s after spawn gives 7.5, clamped to 5 units.
        float currentTime = startTime;
        Vector3 direction = ( RangePosition - transform.position ).normalized;

        // Arrival when within the square root of 5, about 2.24 units, of the destination.
        while( Vector3.SqrMagnitude(RangePosition - transform.position) > 5 )
        {
            direction = ( RangePosition - transform.position ).normalized;
            float delta = Time.time - currentTime;
            currentTime = Time.time;

            float fMove = 2.5f * delta;
            if (fMove >= 5.0f)
                fMove = 5.0f;

            transform.position += direction * fMove; // 시작 지점으로 이동 거리
            
            RotateToward();
            yield return new WaitForSeconds(0.01f);
        }

        yield return new WaitForSeconds(2.0f);
        Invincible = false;

        yield return new WaitForSeconds(1.0f);
        StopAllCoroutines();
        StartCoroutine(MoveToRange(false));
    }

    /// <summary>
    /// Picks a ranged spot differing from the last index whenever there is more than one, then
    /// walks straight toward it at a speed that rises as health falls.
    /// </summary>
    IEnumerator MoveToRange(bool isRun) // 3.
    {
        State = eBossState.MoveRange;
        if( isRun == true)
            PlaySpeed(Running.name, ApplySpeed = 70.0f, 1.0f, 0.2f);
        else
            PlaySpeed(Walking.name, ApplySpeed = 30.0f, 1.0f, 0.2f);
        

        if (BossRangePositions.Count > 0) // 랜덤으로 원거리 공격 위치 선정.
        {
            int currentIndex = lastPositionIndex;

            // With one spot the index is always 0; with more it rerolls until it differs from
            // lastPositionIndex.
            if (BossRangePositions.Count > 1)
                while( currentIndex == lastPositionIndex )
                    currentIndex = UnityEngine.Random.Range(0, BossRangePositions.Count);
            else
                currentIndex = 0;

            lastPositionIndex = currentIndex;
            RangePosition = BossRangePositions[lastPositionIndex].position;
        } // if

        if (navi.isActiveAndEnabled)
        {
            navi.SetDestination(RangePosition);
            navi.angularSpeed = TurnSpeed;
            navi.Resume();
        }

        float startTime = Time.time;
        float currentTime = startTime;
        // Direction is computed once, so the boss moves in a straight line from where it started.
        Vector3 direction = ( RangePosition - transform.position ).normalized;

        // E.g. HealthRatio 1 gives 5 units per second, 0.5 gives 8.5 and 0.3 gives 9.9.
        float deltaMove = 5.0f + (1.0f - HealthRatio) * 7.0f; // 이동 속도

        while( Vector3.SqrMagnitude(RangePosition - transform.position) > 5.0f )
        {
            float delta = Time.time - currentTime;
            currentTime = Time.time;
            
            transform.position += direction * deltaMove * delta; // 원거리 공격 위치로 이동.

            // The only place the ranged loop switches to melee; it is checked per movement step,
            // not during attacks.
            if (HealthRatio < 0.3f) // 체력이 0.3하고 근접으로 다가간다.
            {
                // This coroutine finishes the current step (rotation) and then stops at its next
                // yield, leaving MoveToMelee running.
                StopAllCoroutines();
                StartCoroutine(MoveToMelee(false)); // 몸이 붉어진다.
            }

            RotateToward();
            yield return new WaitForSeconds(0.01f);
        }

        StopAllCoroutines();
        StartCoroutine(RangeAttack()); // RangeAttack() -> 5.
    } //MoveToRange() // 2016.06.24 보스몹이 이동을 한다.

    /// <summary>
    /// Resumes the ranged loop after freezing: picks any BossPositions entry, possibly the same one
    /// again, glides there in 1 s, then picks the fast attack below half health and the normal one
    /// otherwise.
    /// </summary>
    IEnumerator MoveToRangeNoNavMesh(bool isRun) // 3. 보스몹 3단계 이동.
    {
        State = eBossState.MoveRange;
        if (isRun == true)
            PlaySpeed(Running.name, ApplySpeed = 70.0f, 1.0f, 0.2f);
        else
            PlaySpeed(Walking.name, ApplySpeed = 30.0f, 1.0f, 0.2f);
        

        if (BossPositions.Count > 0) // 위치 변경
        {
            lastPositionIndex = UnityEngine.Random.Range(0, BossPositions.Count);

            RangePosition = BossPositions[lastPositionIndex].position;
        } // if

        if (navi.enabled)
            navi.Stop(); // 보스가 어떤 이유에서인지 수직 방향으로 서서히 가라 앉는다.

        float StartTime = Time.time;
        Vector3 currentPosition = transform.position;

        // The agent is off while the transform is written directly and back on after the glide, so
        // it does not fight the interpolation.
        navi.enabled = false;
        // Lerp progress is elapsed seconds over 1, e.g. 0.25 s in the boss is a quarter of the
        // way.
        while ( (Time.time - StartTime) < 1.0f ) // 반죽 이동
        {
            RotateToward();
            transform.position = Vector3.Lerp(currentPosition, RangePosition,
                                                (Time.time - StartTime) / 1.0f);
            yield return new WaitForEndOfFrame();
        }
        navi.enabled = true;

        StopAllCoroutines();

        if( HealthRatio < 0.5f )
            StartCoroutine( RangeAttackSpeed() );
        else 
            StartCoroutine(RangeAttack()); // RangeAttack() -> 5.
    } //MoveToRangeNoNavMesh() // 3. 보스몹 3단계 이동.

    /// <summary>
    /// Fast variant chained from RangeAttackSpeed: runs at ApplySpeed 200, avoids repeating the
    /// last index when more than one spot exists, and glides in 0.5 s; while health stays below
    /// half it alternates with RangeAttackSpeed and never passes MoveToRange's 30% check.
    /// </summary>
    IEnumerator MoveToRangeSpeed(bool isRun) // 3. 보스몹 3단계 이동.
    {
        State = eBossState.MoveRange; // 보스가 이동한다.
        if (isRun == true)
            PlaySpeed(Running.name, ApplySpeed = 200.0f, 3.0f, 0.2f);
        else
            PlaySpeed(Walking.name, ApplySpeed = 30.0f, 1.0f, 0.2f);
        

        if (BossPositions.Count > 0) // 보스몹 위치 설정.
        {
            int indexposition = UnityEngine.Random.Range(0, BossPositions.Count);
            while (indexposition == lastPositionIndex && BossPositions.Count > 1)
                indexposition = UnityEngine.Random.Range(0, BossPositions.Count);

            lastPositionIndex = indexposition;
            RangePosition = BossPositions[lastPositionIndex].position;
        } // if

        if (navi.enabled)
            navi.Stop(); // 보스가 어떤 이유에서인지 수직 방향으로 서서히 가라 앉는다.

        float StartTime = Time.time;
        Vector3 currentPosition = transform.position;

        navi.enabled = false;
        while ( (Time.time - StartTime) < 0.5f ) // 위치값이랑 dmy 위치값이 틀립.
        {
            RotateToward();
            transform.position = Vector3.Lerp(currentPosition, RangePosition,
                                                (Time.time - StartTime) / 0.5f);
            yield return new WaitForEndOfFrame();
        }
        navi.enabled = true;

        StopAllCoroutines();

        if( HealthRatio < 0.5f )
            StartCoroutine( RangeAttackSpeed() );
        else 
            StartCoroutine(RangeAttack()); // RangeAttack() -> 5.
    } //MoveToRangeSpeed() // 3. 보스몹 3단계 이동.

    /// <summary>
    /// Entering melee: Defense becomes 0.5 (GetDamage clamps it to 0..0.9), the Attack clip plays
    /// for 1 s as a wind-up, then the boss walks at 4 units per second toward a melee spot,
    /// re-aiming each step, and stops within about 1.73 units. With no melee spots it heads for the
    /// previous RangePosition.
    /// </summary>
    IEnumerator MoveToMelee(bool isRun)  // 2. 근거리 공격 몸이 붉어진다.
    {
        State = eBossState.MoveMelee;
        Defense = 0.5f; //방어력 50%
        PlaySpeed(Attack.name, ApplySpeed = 30.0f, 0.5f, 0.2f); // 붉어진다.
        yield return new WaitForSeconds(1.0f);

        PlaySpeed(Walking.name, ApplySpeed = 30.0f, 2.0f, 0.2f);
        

        if (BossMeleePositions.Count > 0) // 근거리 Position : 근접 Position
        {
            int currentIndex = lastPositionIndex;
            if (BossMeleePositions.Count > 1)
                while (currentIndex == lastPositionIndex)
                    currentIndex = UnityEngine.Random.Range(0, BossMeleePositions.Count);
            else
                currentIndex = 0;

            lastPositionIndex = currentIndex;

            RangePosition = BossMeleePositions[lastPositionIndex].position;
        } // if

        float startTime = Time.time;
        float currentTime = startTime;

        while( Vector3.SqrMagnitude( RangePosition - transform.position ) > 3 )
        {
            Vector3 direction = ( RangePosition - transform.position ).normalized;
            float delta = Time.time - currentTime;
            currentTime = Time.time;

            transform.position += direction * 4.0f * delta; // 근접 이동, 위치 이동.
            RotateToward();
            yield return new WaitForSeconds(0.01f);
        }

        // The agent is switched on here so MeleeAttack can chase the target by pathfinding.
        navi.enabled = true;

        yield return new WaitForSeconds(0.6f);
        StopAllCoroutines();
        StartCoroutine(MeleeAttack());
    } //MoveToMelee(bool isRun)  // 근거리 공격 몸이 붉어진다.

    /// <summary>
    /// Clones the projectile at RangePoint and hands it Target, a Length value and full Damage; the
    /// prefab must carry TargetProjectile.
    /// </summary>
    public GameObject CreateRangeEffect(float length) // 투사체
    {        
        var effect = Instantiate( RangeEffect, RangePoint.position, RangeEffect.transform.rotation ) as GameObject;
        TargetProjectile script = effect.GetComponent<TargetProjectile>();
        script.Target = Target;
        script.Length = length;
        script.Damage = Damage;

        return effect;
    }

    /// <summary>
    /// Same as CreateRangeEffect but at half damage, e.g. Damage 40 gives 20.
    /// </summary>
    public GameObject CreateRangeEffect2(float length)
    {        
        var effect = Instantiate( RangeEffect2, RangePoint.position, RangeEffect.transform.rotation ) as GameObject;
        TargetProjectile script = effect.GetComponent<TargetProjectile>();
        script.Target = Target;
        script.Length = length;
        script.Damage = Damage * 0.5f;

        return effect;
    }

    /// <summary>
    /// Spawns a team 1 child at RangePoint, registers it with the spawn manager and parents it
    /// under the manager's root; it gets the boss's target and route and half damage by integer
    /// division, e.g. 15 gives 7.
    /// </summary>
    public GameObject CreateBaby() // 어린이 몹을 생성한다.
    {
        var effect = Instantiate( babyObject.gameObject, RangePoint.position, babyObject.transform.rotation ) as GameObject;
        ZombieAracrotosBaby script = effect.GetComponent<ZombieAracrotosBaby>();
        script.Team = 1;
        MonoSingletone<ZombieSpawnManager>.Instance.Add(script); // list 담는다. 어린이 몹을 몬스터 리스트에 담는다.

        // Tracked only in the endless dungeon, where Died kills these children instead of every
        // monster.
        if (null != AEndlessDungeon.R())
            m_kListSpawnChilds.Add(script);

        script.transform.parent = MonoSingletone<ZombieSpawnManager>.Instance.RootPosition;
        script.Target = Target;
        script.Damage = Damage / 2;
        script.transform.rotation = transform.rotation;
        script.Positions = Positions;
        
        return effect;
    }

    /// <summary>
    /// Turns until facing within about 18 degrees (dot 0.95), plays AttackRange at 0.7 speed and
    /// times events as fractions of motlength, e.g. a 2 s clip gives 2.4 s. With fewer than 5
    /// monsters and health under 0.7, the independent rolls give a child 1/2, two half-damage shots
    /// 1/4 and four shots 1/4 of the time. It then returns to MoveToRange.
    /// </summary>
    IEnumerator RangeAttack() // 5.
    {
        State = eBossState.RangeAttack;
        while (RotateToward() < 0.95f)
            yield return new WaitForSeconds(0.01f);

        AnimationState attack = CrossPlay(AttackRange.name, 0.2f);
        attack.speed = 0.7f;
        audioAttack.PlayOneShot(1.0f); //입구의 공격

        float motlength = animation[AttackRange.name].length * 1.3f - 0.2f;


        if ( UnityEngine.Random.Range(0, 4) < 2 && MonoSingletone<ZombieSpawnManager>.Instance.ZombieCount < 5) // 부하 생성 : 현재 몬스터 숫자
        {
            yield return new WaitForSeconds(motlength * 0.6f);
            CreateBaby();
            yield return new WaitForSeconds(motlength * 0.4f);
            CrossPlay(Walking.name, 0.3f);

            yield return new WaitForSeconds(2.0f);
        }
        else if( UnityEngine.Random.Range(0, 4) < 2 && HealthRatio < 0.7f ) // 대쉬 이펙트 생성
        {
            yield return new WaitForSeconds(motlength * 0.5f);
            CreateRangeEffect2(3);
            yield return new WaitForSeconds(motlength * 0.3f);
            CreateRangeEffect2(3);
            yield return new WaitForSeconds(motlength * 0.2f);
            CrossPlay(Walking.name, 0.3f);
        }
        else
        {
            yield return new WaitForSeconds(motlength * 0.5f);

            CreateRangeEffect(2);
            yield return new WaitForSeconds(motlength * 0.1f);
            CreateRangeEffect(2);
            yield return new WaitForSeconds(motlength * 0.1f);
            CreateRangeEffect(2);
            yield return new WaitForSeconds(motlength * 0.1f);
            CreateRangeEffect(2);
            yield return new WaitForSeconds(motlength * 0.3f);
            CrossPlay(Walking.name, 0.3f);
        }
        yield return new WaitForSeconds(1.0f);
        StopAllCoroutines();
        StartCoroutine(MoveToRange(false));
    } //RangeAttack()

    /// <summary>
    /// Fast ranged attack used below half health: stops the agent, faces the target, then with
    /// equal odds fires five shots with Length rising from 1 to 3 or three shots of 3, 3 and 2, and
    /// goes on to MoveToRangeSpeed.
    /// </summary>
    IEnumerator RangeAttackSpeed() // 5.
    {
        State = eBossState.RangeAttack;
        if (navi.enabled)
            navi.Stop();

        while (RotateToward() < 0.95f)
            yield return new WaitForSeconds(0.01f);

        AnimationState attack = CrossPlay(AttackRange.name, 0.2f);
        attack.speed = 0.7f;
        audioAttack.PlayOneShot(1.0f); //입구의 공격

        float motlength = animation[AttackRange.name].length * 1.3f - 0.1f;

        if( UnityEngine.Random.Range(0, 2) < 1)
        {
            yield return new WaitForSeconds(motlength * 0.1f);
            CreateRangeEffect(1);
            yield return new WaitForSeconds(motlength * 0.2f);
            CreateRangeEffect(2);
            yield return new WaitForSeconds(motlength * 0.1f);
            CreateRangeEffect(2);
            yield return new WaitForSeconds(motlength * 0.1f);
            CreateRangeEffect(2.5f);
            yield return new WaitForSeconds(motlength * 0.2f);
            CreateRangeEffect(3);
        }
        else
        {
            yield return new WaitForSeconds(motlength * 0.15f);
            CreateRangeEffect(3);
            yield return new WaitForSeconds(motlength * 0.15f);
            CreateRangeEffect(3);
            yield return new WaitForSeconds(motlength * 0.4f);
            CreateRangeEffect(2);
        }
        yield return new WaitForSeconds(motlength * 0.3f);
        CrossPlay(Idle.name, 0.2f);
        yield return new WaitForSeconds(0.4f);
        StopAllCoroutines();
        StartCoroutine(MoveToRangeSpeed(true));
    } //RangeAttack()

    /// <summary>
    /// Melee loop: enables the agent and waits until it is active, re-targets the player every 0.01
    /// s until within about 4.47 units (squared 20), stops and faces them. One time in three
    /// Attack2 lands two hits at 40% and 80% of the clip, otherwise Attack lands one at 60%; each
    /// deals twice Damage, e.g. 30 becomes 60. The coroutine then restarts itself.
    /// </summary>
    IEnumerator MeleeAttack() // 6. 근거리 공격
    {
        State = eBossState.MeleeAttack;
        Defense = 0.5f;

        navi.enabled = true;
        navi.Resume();
        while (navi.isActiveAndEnabled == false)
            yield return new WaitForSeconds(0.1f);
        
        navi.SetDestination(Target.transform.position); // 근거리 공격 대상 지점.

        PlaySpeed(Walking.name, ApplySpeed = 90.0f, 3.0f, 0.2f);
        
        while ( Vector3.SqrMagnitude(Target.transform.position - transform.position) > 20.0f )
        {
            navi.SetDestination(Target.transform.position);
            RotateToward();
            yield return new WaitForSeconds(0.01f);
        }

        if( navi.enabled )
            navi.Stop(); // 보스가 어떤 이유에서인지 수직 방향으로 서서히 가라 앉는다.

        while (RotateToward() < 0.95f)
            yield return new WaitForSeconds(0.01f);

        float motlength = 0;
        if (UnityEngine.Random.Range(0, 3) < 1)
        {
            CrossPlay(Attack2.name, 0.2f);

            audioAttack.PlayOneShot(1.0f); //입구의 공격
            motlength = animation[Attack2.name].length;

            yield return new WaitForSeconds(motlength * 0.4f);
            // Team -1 is the value GetDamage accepts from any team; receivers without ApplyDamage
            // are ignored.
            Target.SendMessage("ApplyDamage", new DamageInfo { Damage = Damage * 2, Team = -1 }, SendMessageOptions.DontRequireReceiver);
            yield return new WaitForSeconds(motlength * 0.4f);
            Target.SendMessage("ApplyDamage", new DamageInfo { Damage = Damage * 2, Team = -1 }, SendMessageOptions.DontRequireReceiver);
            yield return new WaitForSeconds(motlength * 0.2f);
        }
        else
        {
            CrossPlay(Attack.name, 0.2f);

            audioAttack.PlayOneShot(1.0f); //입구의 공격
            motlength = animation[Attack.name].length;

            yield return new WaitForSeconds(motlength * 0.6f);
            Target.SendMessage("ApplyDamage", new DamageInfo { Damage = Damage * 2, Team = -1 }, SendMessageOptions.DontRequireReceiver);
            yield return new WaitForSeconds(motlength * 0.4f);
        }
        CrossPlay(Idle.name, 0.4f);
        yield return new WaitForSeconds(0.6f);
        StopAllCoroutines();
        isBackState = false;
        StartCoroutine(MeleeAttack());
    }

    /// <summary>
    /// Turns at most 0.1 * TurnSpeed degrees per call around the vertical axis, e.g. TurnSpeed 120
    /// gives 12 degrees, and returns the cosine between the facing and the flat direction to
    /// Target, 1 when facing it.
    /// </summary>
    public float RotateToward() // 대상 각도.
    {
        Vector3 direction = Target.transform.position - transform.position;
        direction.y = 0;
        
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 0.1f * TurnSpeed);

        direction.Normalize();
        return Vector3.Dot( transform.forward, direction );
    }

    IEnumerator InvincibleDelay()
    {
        yield return new WaitForSeconds(0.1f);
        Invincible = false;
    }
    
    /// <summary>
    /// Returns to Idle after 0.3 s only if Struck is still the playing clip, so a newer animation
    /// is not cut off.
    /// </summary>
    IEnumerator Strucked() // 3.
    {        
        CrossPlay(Struck.name, 0.1f);
        yield return new WaitForSeconds(0.3f);

        if (CurrentPlayName == Struck.name)
            CrossPlay(Idle.name, 0.2f);
    }

    /// <summary>
    /// Pushes the boss away from Target for 1 s with a step shrinking by 0.01 per wait, e.g. 0.1
    /// moves 0.1 + 0.09 + ... + 0.01 = 0.55 units, then zero steps until the second ends.
    /// </summary>
    IEnumerator Back(float backLength = 0.1f) // 피격 당했을 때 뒤로 약간 빠진다.
    {
        if( isBackState == false )
        {
            HitDirection = (Target.transform.position - transform.position).normalized;
            float nextTime = Time.time + 1.0f;
            float size = backLength;
            while (Time.time < nextTime)
            {
                transform.position -= HitDirection * size;
                yield return new WaitForSeconds(0.01f);
                size -= 0.01f;
                if (size < 0.0f)
                    size = 0.0f;
            }
        }
    }

    /// <summary>
    /// Near-stops every animation and pauses the agent for timeIce seconds, then restores them and
    /// calls ChangeState, which restarts movement for the saved State since IcedState already
    /// stopped the stage coroutine.
    /// </summary>
    IEnumerator Iced(float timeIce) // 4. 보스몹 냉동.
    {
        IsIced = true;
        Invincible = false;

        foreach (AnimationState animState in animation)
            animState.speed = 0.001f;
        if (navi.enabled)
            navi.Stop(); // 보스가 어떤 이유에서인지 수직 방향으로 서서히 가라 앉는다.

        yield return new WaitForSeconds(timeIce);

        foreach (AnimationState animState in animation)
            animState.speed = 1.0f;
        if (navi.enabled)
            navi.Resume();

        IsIced = false;
        Invincible = false;
        ChangeState();
    }

    /// <summary>
    /// Starts a dissolve when a Dissolve component exists or can be added, disables the collider
    /// and plays the death clip while sliding back along HitDirection with the same shrinking step
    /// as Back. It then deregisters from the spawn manager, kills tracked children in the endless
    /// dungeon or every monster otherwise, and spawns a death effect; without Dissolve it destroys
    /// the object 1 s later.
    /// </summary>
    IEnumerator Died(float nuckLength = 0.1f) // 7. 보스몹 사망.
    {
        Dissolve kCom = gameObject.GetComponent<Dissolve>();
        if( null == kCom && null != AMoviePlayer.R().DissolveShader )
            kCom = gameObject.AddComponent<Dissolve>();
        if( null != kCom )
            kCom.TriggerDissolve();
            
        State = eBossState.Die;
        IsDieState = true; //보스몹 사망시 bool 값 true, UI 연출용.

        foreach (AnimationState animState in animation)
            animState.speed = 1.0f;
        if( collider != null )
            collider.enabled = false;

        if (navi.enabled)
            navi.Stop(); // 보스가 어떤 이유에서인지 수직 방향으로 서서히 가라 앉는다.

        CrossPlay(Die.name, 0.1f);

        float nextTime = Time.time + 1.0f;
        float size = nuckLength;
        while (Time.time < nextTime)
        {
            transform.position -= HitDirection * size;
            yield return new WaitForSeconds(0.01f);
            size -= 0.01f;
            if (size < 0.0f)
                size = 0.0f;
        } //while()

        if (MonoSingletone<ZombieSpawnManager>.Instance != null) // 리스트 제거, 남아 있으면 걸린다.
            MonoSingletone<ZombieSpawnManager>.Instance.Remove(this);

        if (null != AEndlessDungeon.R())
        {
            KillSpawnChilds();
        }
        else
        {
            MonoSingletone<ZombieSpawnManager>.Instance.AllKill(); // 보스몹 사망시 나머지 몬스터 모두 사망
        }


        GameObject kObjPrefab = MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Effect/deadeffect");

        if (kObjPrefab)
        {
            GameObject kObjEffect = Instantiate(kObjPrefab, transform.position, Quaternion.identity) as GameObject;
        }

        if (null == kCom)
        {
            yield return new WaitForSeconds(1.0f);
            Destroy(gameObject);
        }
    } //Died() //보스몹 사망시

    /// <summary>
    /// MoveMelee and MeleeAttack resume with MoveToMelee, MoveRange and RangeAttack with
    /// MoveToRangeNoNavMesh, Patrol with Patrol(false), and every other state falls to MoveToMelee.
    /// </summary>
    public void ChangeState() // 재설정, 3단계 변경시 실행.
    {
        StopAllCoroutines();
        if (State == eBossState.Patrol)
            StartCoroutine(Patrol(false));
        else if (State == eBossState.MoveMelee)
            StartCoroutine(MoveToMelee(true));
        else if (State == eBossState.MoveRange)
            StartCoroutine(MoveToRangeNoNavMesh(true));
        else if( State == eBossState.RangeAttack )
            StartCoroutine(MoveToRangeNoNavMesh(true));
        else if (State == eBossState.MeleeAttack)
            StartCoroutine(MoveToMelee(true));

        else
            StartCoroutine(MoveToMelee(true));
    }

    /// <summary>
    /// Message receiver; every such hit counts as UpperBody, so it only hurts when damageRatio has
    /// an UpperBody entry.
    /// </summary>
    void ApplyDamage(DamageInfo info)
    {
        GetDamage(HitPoint.eHitPoint.UpperBody, info);
    }

    #region PUBLIC_METHODS
    /// <summary>
    /// When the removed player was the target, the boss returns to Patrol(false), which finds a new
    /// target and restarts the invincible entry walk.
    /// </summary>
    public override void RemoveZombie( GameObject objPlayer ) // 몬스터를 제거한다. 리스트.
    {
        if ( IsDieState == true )
            return;

        if ( Target == objPlayer )
        {
            StopAllCoroutines();
            Target = null;
            StartCoroutine( Patrol(false) );
        }
    }

    /// <summary>
    /// Clears invincibility and the buff window and starts Died with 0.1 knockback along the
    /// current HitDirection; Died itself sets State to Die.
    /// </summary>
    public override void PerforceDie()
    {
        Health = 0;
        Invincible = false;
        InvinciblieBuffTime = Time.time;
        audioDeath.PlayOneShot(1.0f);
        StopAllCoroutines();
        StartCoroutine(Died(0.1f));
    }

    public override void IcedState(float timeIce)
    {
        if (State == eBossState.Die)
            return;

        StopAllCoroutines();
        StartCoroutine(Iced(timeIce));
    }

    /// <summary>
    /// Heals and clamps health to 0..OriginalHealth, showing the number just below the agent's top.
    /// </summary>
    public override void GetHealth( HitPoint.eHitPoint hitPoint, DamageInfo damage ) // 몹 체력 회복
    {
        Health += damage.Damage;
        Health = Mathf.Clamp(Health, 0, OriginalHealth);

        UISingletone<DamageShow>.Instance.PlayOne(damage.Damage, transform.position + Vector3.up * (navi.height - 0.3f), hitPoint, false);
    }

    /// <summary>
    /// Rejects hits in order: a Team other than -1 or this boss's Team, a dead boss, an active buff
    /// window, then Invincible. An accepted hit on a listed point subtracts damage from
    /// PlayerAbility scaled by the ratio and Defense.
    /// </summary>
    public override void GetDamage(HitPoint.eHitPoint hitPoint, DamageInfo damage) // 몬스터 피격시 처리
    {       
        float fKnucklebackDist = 0.1f, fStruckedDist = 0.1f;

        if (damage.Team != -1 && damage.Team != Team)
            return;

        if (State == eBossState.Die)
            return;

        if (Time.time < InvinciblieBuffTime)
            return;

        if (Invincible == true)
            return;

        var ratio = damageRatio.Find((data) => { return data.positionHit == hitPoint; } );

        if (ratio != null)
        {
            MonoSingletone<PlayInformation>.Instance.Shot(hitPoint);

            Defense = Mathf.Clamp(Defense, 0.0f, 0.9f);

            var result = MonoSingletone<PlayerAbility>.Instance.GetResultDamage( damage, ratio, Defense );

            Health -= result;
            // Lethal hits set knockback to 0.2 for shotguns, overridden by any positive
            // DistanceNuck, and mark State Die so the branches below start Died.
            if (Health <= 0)
            {                
                if(damage.IsShotgun)
                {
                    fKnucklebackDist = 0.2f;
                }
                
                if (damage.DistanceNuck > 0)
                    fKnucklebackDist = damage.DistanceNuck;

                HitDirection = damage.NuckDirection.normalized;
                State = eBossState.Die;

                MonoSingletone<PlayInformation>.Instance.WeaponKill(damage.WeaponType, hitPoint);
            }

            if (State == eBossState.Die)
                audioDeath.PlayOneShot(1.0f);
            else
                audioStruck.PlayOneShot(1.0f);

            UISingletone<DamageShow>.Instance.PlayOne(-result, damage.HitPoint, hitPoint, damage.IsCritical);
            UISingletone<DamageShow>.Instance.PlayHpOne(this); // 몹 체력 표시
        }
        
        // Every branch starts Died on death; only a surviving hit that is neither iced nor casting
        // can knock the boss back during MeleeAttack or play Struck while Idle is playing.
        if (IsIced == true)
        {
            Invincible = false;
            if (State == eBossState.Die)
            {
                StopAllCoroutines();
                StartCoroutine(Died(fKnucklebackDist));
            }
        }
        else if (IsCasting == true)
        {
            if (State == eBossState.Die)
            {
                StopAllCoroutines();
                StartCoroutine(Died(fKnucklebackDist));
            }
            // While casting, invincibility is cleared 0.1 s after each hit.
            StartCoroutine(InvincibleDelay());
        }
        else
        {
            if (State == eBossState.Die)
            {
                StopAllCoroutines();
                StartCoroutine(Died(fKnucklebackDist));
            }
            else
            {
                if( State == eBossState.MeleeAttack )
                    StartCoroutine(Back(fStruckedDist));

                if( CurrentPlayName == Idle.name )
                    StartCoroutine(Strucked());
            }
        }
    }
    #endregion
}
