/*
 * Drives a boss zombie as a chain of coroutines. Each step sets State, plays a clip, steers the
 * NavMeshAgent to a tagged point, waits, then calls StopAllCoroutines and starts the next step.
 * The usual loop is Patrol, then MoveToRange, then either RangeAttack or MoveToMelee; both come
 * back through MoveToCenter or MoveToBack, with spawn-heavy phases once HealthRatio drops. Awake
 * must register clips and cache the agent before Start splits BossPositions into melee, range,
 * spawn and projectile lists that every later step indexes. GetDamage, IcedState, RemoveZombie and
 * PerforceDie break into this chain from outside, and ChangeState resumes it from the saved State.
 */
using System;
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using AdvancedInspector;

[AdvancedInspector]
public class ZombieEaat : ZombieBase 
{
	[Inspect]
	public AnimationClip Walking;			// Walking(10)

	[Inspect]
	public AnimationClip Running;			// Running(11)

	[Inspect]
	public AnimationClip Die;				// Die(12)

	[Inspect]
	public AnimationClip Attack;			// Attack(13)

	[Inspect]
	public AnimationClip Attack2;

	[Inspect]
	public AnimationClip Idle;				// Idle(9)

	[Inspect]
	public AnimationClip Struck;			// struck(20)

	[Inspect]
	public AnimationClip AttackRange;			// 원거리 공격

	[Inspect]
	public AnimationClip Casting;

	[Inspect]
	public ZombieType ZombieKind;

	[Inspect]
	public int GiveExp = 10;
	
	[Inspect]
	public int GiveGold = 50;

	[Inspect]
	public float Speed;						// 이동 속도.

	[Inspect]
	public float TurnSpeed;					// 회전 속도

	[Inspect]
	public float StruckedTime;				// Struck 후 대기 시간

	/// <summary>
	/// GetDamage looks up the entry whose positionHit matches the struck part; a part with no entry
	/// takes no health loss, though the hit's other reactions still run.
	/// </summary>
	[Inspect]
	public List<eleHitRatio> damageRatio = new List<eleHitRatio>();

	/// <summary>
	/// Passed to GetResultDamage, but clamped to 0..0.9 first. The 0.99 set at the end of
	/// RangeAttackSpawn therefore acts as 0.9.
	/// </summary>
	float Defense;

	[Inspect]
	public float MotionSpeed;				// 모션 속도

	[Inspect]
	public float AttakAfterDelay;			// 공격 후 이동 시간

	[Inspect]
	public int Damage;						// 공격

	[Inspect]
	public int Level;						// Zombie Level

	[Inspect]
	public List<int> DiedCreateZombies = new List<int>();

	float startTime;
	/// <summary>
	/// Seconds since Awake stored startTime.
	/// </summary>
	public float ElapsedTime { get { return Time.time - startTime; } }
	public bool IsIced { get; set; }
	public bool IsCasting { get; set; }
	public bool Invincible { get; set; }
	[Inspect]
	public float RangeAttackLength = 24f;
	[Inspect]
	public float MeleeAttackLength = 12f;

	[Inspect]
	public Transform RangePoint;

	[Inspect]
	public GameObject RangeEffect;

	[Inspect]
	public GameObject RangeEffect2;
	
	[Inspect]
	public GameObject RangeEffect3;

	[Inspect]
	public float RangeStartTime;

	[Inspect]
	public Transform BuffPoint;
	
	[Inspect]
	public float BuffStartTime;

	[Inspect]
	public ZombieBabySpawn babySpawn;
	
	/// <summary>
	/// GetDamage ignores every hit while Time.time is before this value. Awake sets it to the start
	/// time, so hits count at once.
	/// </summary>
	public float InvinciblieBuffTime { get; set; }

	public Vector3 HitDirection { get; set; }

	/// <summary>
	/// These five lists are appended to by GetPositions from the tagged entries of BossPositions.
	/// </summary>
	public List<Transform> BossMeleePositions = new List<Transform>();
	public List<Transform> BossRangePositions = new List<Transform>();
	public List<Transform> BossSpawnPositions = new List<Transform>();
	public List<Transform> BossPositions { get; set; }
	public List<SpawnTargetProjectile> BarrelSpawnPositions = new List<SpawnTargetProjectile>();
	public List<SpawnTargetProjectile> MissileSpawnPositions = new List<SpawnTargetProjectile>();

	/// <summary>
	/// Index into BossRangePositions of the last range point chosen. MoveToRange avoids repeating
	/// it and MoveToBack returns to it; it starts at 0.
	/// </summary>
	private int lastPositionIndex { get; set; }

	/// <summary>
	/// State is read by ChangeState to pick the coroutine to resume, and by GetDamage to pick the
	/// reaction to a hit.
	/// </summary>
	public enum eBossState
	{
		Patrol = 0,
		MoveRange,
		MoveMelee,
		RangeAttack,
		MeleeAttack,
		Struck,
		Die,
		In,
	}

	[Inspect]
	public float radius;

	[Inspect]
	public bool isNavigation = false;
	public bool isBackState = false;


	[Inspect]
	public AudioClip audioSpawn;
	[Inspect]
	public AudioClip audioStruck;
	[Inspect]
	public AudioClip audioDeath;
	[Inspect]
	public AudioClip audioAttack;

	[Inspect]
	public Vector3 RangePosition;

	eBossState State;				// Zombie

	Collider collider;

	/// <summary>
	/// Scales the model and the melee reach together. For example, Scale 1.5 turns
	/// MeleeAttackLength 12 into 12 * 1.5 * 2 = 36. Health and Damage go through the stage
	/// difficulty, and OriginalHealth becomes the cap that GetHealth clamps to.
	/// </summary>
	public override void ApplyTableData(MonsterTable.Monster data)
	{
		transform.localScale *= data.Scale;
		DiedCreateZombies = new List<int> (){ data.DiedCreate1,data.DiedCreate2,data.DiedCreate3,data.DiedCreate4 };

		MeleeAttackLength *= data.Scale * 2;

		Speed = data.Speed;
		Health = MonoSingletone<PlayInformation>.Instance.GetHealthByStageDiffcult(data.Health);
		OriginalHealth = Health;
		Damage = MonoSingletone<PlayInformation>.Instance.GetDamageByStageDiffcult(data.Damage);
		
		Level = data.Level;
	}


	/// <summary>
	/// With the agent disabled nothing changes, not even isNavigation.
	/// </summary>
	public override void NavigationPlay(bool isPlay)
	{
		if (navi.enabled) {
		isNavigation = isPlay;
		
		if(isPlay)
		{
			navi.Resume();
		}else{
			navi.Stop();
		}
	}
	}
	/// <summary>
	/// Uses the first transform whose name matches exactly. Tag and layer are set even when a
	/// HitPoint already exists, but the early return stops colliders from stacking on repeated
	/// calls.
	/// </summary>
	void AttachCollider(List<Transform> listTrans, string name, HitPoint.eHitPoint hitType)
	{
		var hitData = listTrans.Find(data => (data.name) == name);	
		if (hitData != null)
		{
			hitData.gameObject.tag = "SkinZombie";
			hitData.gameObject.layer = LayerMask.NameToLayer("HitPoint");
			if (hitData.gameObject.GetComponent<HitPoint>()!=null){
				return;
			}
			
			var hitPart = hitData.gameObject.AddComponent<HitPoint>();
			hitPart.objectZombie = this;
			hitPart.typeHit = hitType;
			
			
			if (hitType == HitPoint.eHitPoint.LowerBody)
			{
				var cs_col = hitData.gameObject.AddComponent<SphereCollider>();
				cs_col.radius = 0.3f;
			}
			
			if (hitType == HitPoint.eHitPoint.UpperBody)
			{
				var bx_col = hitData.gameObject.AddComponent<BoxCollider>();
				bx_col.center = new Vector3(-0.09f, 0.03f, 0);
				bx_col.size = new Vector3(0.63f, 0.41f, 0.43f);
			}
			
			if (hitType == HitPoint.eHitPoint.Head){
					var hit_col = hitData.gameObject.AddComponent<BoxCollider>();
					hit_col.center = new Vector3(-0.1f, 0f, 0);
					hit_col.size = new Vector3(0.22f, 0.2f, 0.2f);
			}
		}
	}

	/// <summary>
	/// Collects children including inactive ones, so bones under disabled objects also get hit
	/// colliders.
	/// </summary>
	[Inspect]
	void AddDefaultCollider()
	{
		var List = new List<Transform>(GetComponentsInChildren<Transform>(true));
		
		AttachCollider(List, "Bip01 L Calf", HitPoint.eHitPoint.LowerBody);
		AttachCollider(List, "Bip01 R Calf", HitPoint.eHitPoint.LowerBody);
		AttachCollider(List, "Bip01 Spine1", HitPoint.eHitPoint.UpperBody);
		AttachCollider(List, "Bip01 Head", HitPoint.eHitPoint.Head);
	}

	/// <summary>
	/// Walking, Running, Attack, Die, Idle and Struck must be assigned, or the AddClip calls fail.
	/// AttackRange and Casting get a wrap mode only when set.
	/// </summary>
	void Awake()
	{
		animation = gameObject.GetComponent<Animation>();
		animation.AddClip(Walking, Walking.name);
		animation.AddClip(Running, Running.name);
		animation.AddClip(Attack, Attack.name);
		animation.AddClip(Die, Die.name);
		animation.AddClip(Idle, Idle.name);
		animation.AddClip(Struck, Struck.name);
		
		animation[Idle.name].wrapMode = WrapMode.Loop;
		animation[Attack.name].wrapMode = WrapMode.ClampForever;
		animation[Struck.name].wrapMode = WrapMode.ClampForever;
		animation[Die.name].wrapMode = WrapMode.ClampForever;
		animation[Walking.name].wrapMode = WrapMode.Loop;
		animation[Running.name].wrapMode = WrapMode.Loop;

		if (AttackRange != null)
			animation[AttackRange.name].wrapMode = WrapMode.ClampForever;

		if(Casting != null)
			animation[Casting.name].wrapMode = WrapMode.ClampForever;
		
		navi = gameObject.GetComponent<NavMeshAgent>();
		collider = gameObject.GetComponent<Collider>();
		OriginalHealth = Health;
		startTime = Time.time;
		InvinciblieBuffTime = startTime;

		// A very high acceleration lets the agent reach its set speed almost at once when a step
		// changes destination.
		navi.acceleration = 300f;
	
		var BuffSystem = new GameObject("BuffSysem");
		BuffSystem.transform.parent = transform;
	}
	
	/// <summary>
	/// GetPositions must run before Patrol, which reads BossPositions[0]. Barrel spawners start
	/// enabled and missile spawners stay off until RangeAttackSpawn.
	/// </summary>
	void Start()
	{
		if (audioSpawn != null)
		{
			MonoSingletone<AudioPlayer>.Instance.PlayOneShot(audioSpawn, 1);
		}

		Defense = 0.1f;
		Radius = radius;
		BossPositions = Positions;
		GetPositions();

		MissileProjectileEnable(false);
		BarrelProjectileEnable(true);

		StartCoroutine(Patrol());
	}

	/// <summary>
	/// Also copies the current Damage into each spawner on every call, so a later change to Damage
	/// reaches them the next time this runs.
	/// </summary>
	public void MissileProjectileEnable(bool bis)
	{
		foreach (var item in MissileSpawnPositions)
		{
			item.Damage = Damage;
			item.IsEnable = bis;
		}
	}

	public void BarrelProjectileEnable(bool bis)
	{
		foreach (var item in BarrelSpawnPositions)
		{
			item.IsEnable = bis;
		}
	}

	/// <summary>
	/// Every entry must carry a DummyPosition. Items go in their original order, and a second call
	/// appends duplicates.
	/// </summary>
	public void GetPositions()
	{
		foreach (var item in BossPositions)
		{
			var dmyTag = item.gameObject.GetComponent<DummyPosition>();
			if (dmyTag.Tag == DummyPosition.DmyTag.BossMelee)
			{
				BossMeleePositions.Add(item);
			}
			
			if (dmyTag.Tag == DummyPosition.DmyTag.BossRange)
			{
				BossRangePositions.Add(item);
			}
			
			if (dmyTag.Tag == DummyPosition.DmyTag.BabySpawn)
			{
				BossSpawnPositions.Add(item);
			}

			if (dmyTag.Tag == DummyPosition.DmyTag.SpawnObject)
			{
				BarrelSpawnPositions.Add(item.GetComponent<SpawnTargetProjectile>());
			}

			if (dmyTag.Tag == DummyPosition.DmyTag.SpawnObjectB)
			{
				MissileSpawnPositions.Add(item.GetComponent<SpawnTargetProjectile>());
			}
		}
	}


	/// <summary>
	/// Squared distance, so a target 3 units away reads 9.
	/// </summary>
	public float TargetLength
	{
		get { return Vector3.SqrMagnitude(Target.transform.position - transform.position); }
	}

	/// <summary>
	/// Snaps to BossPositions[0] and idles for 2s. It then polls every 0.1s for a unit of team 1 -
	/// Team, so team 0 looks for team 1 and team 1 for team 0.
	/// </summary>
	private IEnumerator Patrol()
	{
		CrossPlay(Idle.name, 0.2f);
		State = eBossState.Patrol;
		NavigationPlay(true);
		transform.position = BossPositions[0].position;
		yield return new WaitForSeconds(2f);

		while (IsStartPause)
			yield return new WaitForSeconds(0.1f);

		while (Target == null)
		{
			var findData = MonoSingletone<ZombieSpawnManager>.Instance.FindTeamOne(1 - Team, transform.position);	

			if (findData != null)
			{
				Target = findData;
			}
			yield return new WaitForSeconds(0.1f);
		}
           
		StopAllCoroutines();
		StartCoroutine(MoveToRange(false));
	}

	/// <summary>
	/// Sets the movement speed and cross-fades the clip, always at clip speed 1; callers wanting a
	/// slower clip change the returned state's speed after this.
	/// </summary>
	public void PlaySpeed(string name, float moveSpeed, float speed = 1f, float fadRatio = 0.2f)
	{
		ApplySpeed = moveSpeed;
		AnimationState attack = CrossPlay(name, fadRatio);
		attack.speed = 1f;
	}

	/// <summary>
	/// Walks or runs to a random range point different from the last one.
	/// </summary>
	private IEnumerator MoveToRange(bool isRun)
	{
		State = eBossState.MoveRange;
		
		if (isRun)
			PlaySpeed(Running.name, 120f, 1f, 0.2f);
		else
			PlaySpeed(Walking.name, 30,  1f, 0.2f);


		// With three points and lastPositionIndex 1, the roll repeats until it gives 0 or 2. With
		// a single point the loop is skipped and index 0 is reused. With none, RangePosition keeps
		// its current value.
		if (BossRangePositions.Count > 0)
		{
			var currentIndex = lastPositionIndex;
			while (currentIndex == lastPositionIndex && BossRangePositions.Count > 1)
			{
				currentIndex = UnityEngine.Random.Range(0, BossRangePositions.Count);
			}
			lastPositionIndex = currentIndex;
			RangePosition = BossRangePositions[lastPositionIndex].position;
		}

		if (navi.enabled)
		{
			navi.SetDestination(RangePosition);
			if (isRun)
				navi.angularSpeed = TurnSpeed * 10;
			else
				navi.angularSpeed = TurnSpeed * 2;	
			navi.Resume();
		}
		

		// A squared threshold of 3 means arriving within about 1.73 units.
		while (Vector3.SqrMagnitude(RangePosition - this.transform.position) > 3)
		{
			yield return new WaitForSeconds(0.01f);
		}

		StopAllCoroutines();
		// Above 75% health the boss always attacks at range. Below it, Random.Range(0, 3) < 2
		// sends it to melee two times in three.
		if (HealthRatio < 0.75f && UnityEngine.Random.Range(0, 3) < 2)
			StartCoroutine(MoveToMelee(true));
		else
			StartCoroutine(RangeAttack());
	}

	/// <summary>
	/// Returns to the range point chosen last, idles there for 2s, then heads to the center.
	/// </summary>
	private IEnumerator MoveToBack(bool isRun)
	{
		State = eBossState.MoveRange;
		
		if (isRun)
			PlaySpeed(Running.name, 120f, 1f, 0.2f);
		else
			PlaySpeed(Walking.name, 30f, 1f, 0.2f);	

		RangePosition = BossRangePositions[lastPositionIndex].position;


		if (navi.enabled)
		{
			navi.SetDestination(RangePosition);
			if (isRun)
				navi.angularSpeed = TurnSpeed * 10;
			else
				navi.angularSpeed = TurnSpeed * 2;

			navi.Resume();
		}
		

		while (Vector3.SqrMagnitude(RangePosition - this.transform.position) > 3)
		{
			yield return new WaitForSeconds(0.01f);
		}

		CrossPlay(Idle.name, 0.3f);
		
		if(navi.isActiveAndEnabled)
			navi.Stop();
		yield return new WaitForSeconds(2f);
		

		StopAllCoroutines();
		StartCoroutine(MoveToCenter(false));
	}

	/// <summary>
	/// Goes to BossPositions[0], stops once within about 2.24 units (squared 5), then turns until
	/// the facing dot product reaches 0.98, roughly 11.5 degrees off the target.
	/// </summary>
	private IEnumerator MoveToCenter(bool isRun)
	{
		State = eBossState.MoveRange;
		if (isRun)
			PlaySpeed(Running.name, 70f,  1f, 0.2f);
		else
			PlaySpeed(Walking.name, 30f, 1f, 0.2f);	

		RangePosition = BossPositions[0].position;

		if (navi.enabled)
		{
			navi.SetDestination(RangePosition);	
			navi.angularSpeed = TurnSpeed * 2;	
			navi.Resume();
		}

		while (Vector3.SqrMagnitude(RangePosition - this.transform.position) > 5)
		{		
			yield return new WaitForSeconds(0.02f);
		}
		while (RotateToward() < 0.98f)
		{
			yield return new WaitForSeconds(0.01f);
		}
		if(navi.isActiveAndEnabled)
			navi.Stop();


		AnimationState attack =  CrossPlay(Idle.name, 0.2f);
		attack.speed = 0.5f;

		// Rests 2s below half health and 4s otherwise. Below 30% health the next step is the spawn
		// phase instead of another range move.
		if (HealthRatio < 0.5f)
			yield return new WaitForSeconds(2f);
		else
			yield return new WaitForSeconds(4f);

		StopAllCoroutines();
		if (HealthRatio < 0.3f)
			StartCoroutine(RangeAttackSpawn());
		else
			StartCoroutine(MoveToRange(false));
	}

	/// <summary>
	/// Plays AttackRange at half speed as a 1.5s wind-up, so AttackRange must be assigned. It then
	/// charges BossMeleePositions[0], facing the target along the way.
	/// </summary>
	private IEnumerator MoveToMelee(bool isRun)
	{
		State = eBossState.MoveMelee;
		AnimationState attack = CrossPlay(AttackRange.name, 0.2f);
		attack.speed = 0.5f;
		yield return new WaitForSeconds(1.5f);

		if (isRun)
			PlaySpeed(Running.name, 60f, 1f, 0.2f);
		else
			PlaySpeed(Running.name, 40f,  1f, 0.2f);

		RangePosition = BossMeleePositions[0].position;

		if (navi.enabled)
		{
			navi.SetDestination(RangePosition);
			navi.angularSpeed = TurnSpeed * 2;
			navi.Resume();
		}

		while (Vector3.SqrMagnitude(RangePosition - this.transform.position) > 5)
		{
			RotateToward();
			yield return new WaitForSeconds(0.01f);
		}
		// Within about 2.24 units the clip switches to Attack2. The agent then closes to about
		// 1.73 units and stops.
		PlaySpeed(Attack2.name, 50f, 1f, 0.2f);

		while (Vector3.SqrMagnitude(RangePosition - this.transform.position) > 3)
		{
			RotateToward();
			yield return new WaitForSeconds(0.01f);
		}
		if(navi.isActiveAndEnabled)
			navi.Stop();
		yield return new WaitForSeconds(0.7f);

		AudioPlayerExtension.PlayOneShot(audioAttack, 1f);
		
		// The hit is four times Damage, so Damage 25 deals 100. Team -1 marks it as hitting any
		// team.
		Target.SendMessage("ApplyDamage", new DamageInfo()
			{
				Damage = Damage * 4,
				Team = -1
			}, SendMessageOptions.DontRequireReceiver);


		yield return new WaitForSeconds(0.7f);

		CrossPlay(Idle.name, 0.2f);


		yield return new WaitForSeconds(1f);
		StartCoroutine(MoveToBack(true));
	}

	/// <summary>
	/// Stands still and summons two spawn waves behind Defense 0.8. It then fires missiles for 6s
	/// and stays exposed at Defense 0.1 for another 6s.
	/// </summary>
	private IEnumerator RangeAttackSpawn()
	{
		Defense = 0.8f;

		State = eBossState.RangeAttack;

		if(navi.isActiveAndEnabled)
			navi.Stop();
		
		while (RotateToward() < 0.99f)
		{
			yield return new WaitForSeconds(0.01f);
		}


		AnimationState attack = CrossPlay(AttackRange.name, 0.2f);
		attack.speed = 0.3f;

		babySpawn.SpawnStart(0, BossSpawnPositions, 10f);
		yield return new WaitForSeconds(2f);
		babySpawn.SpawnStart(1, BossSpawnPositions, 4f);

		CrossPlay(Idle.name, 0.3f);

		MissileProjectileEnable(true);

		yield return new WaitForSeconds(6f);
		
		MissileProjectileEnable(false);

		Defense = 0.1f;
		yield return new WaitForSeconds(6f);
		
		Defense = 0.99f;

		StopAllCoroutines();
		StartCoroutine(MoveToRange(false));
	}
	
	private IEnumerator RangeAttack()
	{
		State = eBossState.RangeAttack;
		
		if(navi.isActiveAndEnabled)
			navi.Stop();
		
		while (RotateToward() < 0.98f)
		{
			yield return new WaitForSeconds(0.01f);
		}
		
		AnimationState attack;
		attack = CrossPlay(AttackRange.name, 0.2f);
		attack.speed = 0.5f;

		AudioPlayerExtension.PlayOneShot(audioAttack, 1f);

		float motlength = (animation[AttackRange.name].length * 1.3f) - 0.2f;


		// Values 0 and 1 each choose one spawn kind, a chance of one in four each; values 2 and 3
		// choose kind 2, half the time.
		int randomOne = UnityEngine.Random.Range(0, 4);

		if(randomOne < 1)
			babySpawn.SpawnStart(0, BossSpawnPositions, 5);
		else if(randomOne < 2)
			babySpawn.SpawnStart(1, BossSpawnPositions, 3);
		else 
			babySpawn.SpawnStart(2, BossSpawnPositions, 4);

		yield return new WaitForSeconds(1f);

        CrossPlay(Idle.name, 0.3f);
        yield return new WaitForSeconds(3f);


		StopAllCoroutines();
        StartCoroutine(MoveToCenter(false));
        	
	}

	/// <summary>
	/// Turns at most 0.1 * TurnSpeed degrees per call, about 3 degrees for TurnSpeed 30, ignoring
	/// height. It returns the cosine between facing and target direction, 1 when facing it exactly;
	/// callers loop on it every 0.01s.
	/// </summary>
	public float RotateToward()
	{
		Vector3 dir = Target.transform.position - this.transform.position;
		dir.y = 0;
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), 0.099999994f * TurnSpeed);

		dir.Normalize();

		return Vector3.Dot(transform.forward, dir);
	}

	/// <summary>
	/// Same as the parameterless version toward a fixed point, at a fixed 1 degree per call.
	/// </summary>
	public float RotateToward(Vector3 targetPos)
	{
		Vector3 dir = targetPos - this.transform.position;
		dir.y = 0;
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), 1f);

		dir.Normalize();
		return Vector3.Dot(transform.forward, dir);
	}

	private IEnumerator InvincibleDelay()
	{
		yield return new WaitForSeconds(0.1f);

		Invincible = false;
	}

	/// <summary>
	/// If another clip has taken over within the 0.4s, it is left playing instead of being replaced
	/// by Idle. Either way the boss then runs back to its range point.
	/// </summary>
	private IEnumerator Strucked()
	{
		State = eBossState.Struck;
		
		if(navi.isActiveAndEnabled)
			navi.Stop();

		CrossPlay(Struck.name, 0.1f);

		yield return new WaitForSeconds(0.4f);

		// 공격 상태에서 Struck 에 빠진것이 아니면.
		if (CurrentPlayName == Struck.name)
		{
			CrossPlay(Idle.name, 0.2f);
		}

		StartCoroutine(MoveToBack(true));
	}

	/// <summary>
	/// Pushes away from the target for 1s, starting at backLength per tick and shrinking by 0.01
	/// each tick. From 0.1 that totals about 0.55 units once ten ticks fit in the second. Skipped
	/// while isBackState is set.
	/// </summary>
	private IEnumerator Back(float backLength = 0.1f)
	{
		if (!isBackState)
		{
			HitDirection = (Target.transform.position - this.transform.position).normalized;
			float nextTime = Time.time + 1.0f;
			float size = backLength;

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
		}
	}

	/// <summary>
	/// Slows every clip to 0.001 and halts the agent for timeIce seconds, then restores speed 1.
	/// ChangeState resumes the behaviour saved in State.
	/// </summary>
	private IEnumerator Iced(float timeIce)
	{
		IsIced = true;
		Invincible = false;

		foreach (AnimationState animState in animation)
		{
			animState.speed = 0.001f;
		}
		
		if(navi.isActiveAndEnabled)
			navi.Stop();

		yield return new WaitForSeconds(timeIce);

		foreach (AnimationState animState in animation)
		{
			animState.speed = 1.00f;
		}
		
		if(navi.isActiveAndEnabled)
			navi.Resume();

		IsIced = false;
		Invincible = false;
		ChangeState();
	}

	/// <summary>
	/// Adds a Dissolve only when the shader is available. The boss then slides along HitDirection
	/// for 3s with the same shrinking step as Back, and plays Die at a fifth of normal speed.
	/// </summary>
	private IEnumerator Died(float nuckLength = 0.1f)
	{
		Dissolve kCom = gameObject.GetComponent<Dissolve>();
		if (null == kCom && null != AMoviePlayer.R().DissolveShader)
		{
			kCom = gameObject.AddComponent<Dissolve>();
		}
		if (null != kCom)
		{
			kCom.TriggerDissolve();
		}
		State = eBossState.Die;
		IsDieState = true;

		foreach (AnimationState animState in animation)
		{
			animState.speed = 1.00f;
		}

		// Turning the collider off keeps the falling body from blocking movement and ray hits.
		if (collider != null)
			collider.enabled = false;

		if(navi.isActiveAndEnabled)
			navi.Stop();

		AnimationState dieplay = CrossPlay(Die.name, 0.1f);
		dieplay.speed = 0.2f;
		
		float nextTime = Time.time + 3.0f;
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
		{
			MonoSingletone<ZombieSpawnManager>.Instance.Remove(this);
		}
		
		babySpawn.Stop();
		MissileProjectileEnable(false);
		BarrelProjectileEnable(false);

		// In the endless dungeon only this boss's own spawned children are killed; elsewhere the
		// spawn manager kills all zombies.
		if (null != AEndlessDungeon.R())
			babySpawn.KillSpawnChilds();
		else 
			MonoSingletone<ZombieSpawnManager>.Instance.AllKill(); 
		
	
		var effects = MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Effect/deadeffect");
		if (effects)
		{
			GameObject effect = Instantiate(effects, transform.position, Quaternion.identity) as GameObject;
		}
		// The object is destroyed after 5s only when it has no Dissolve component; otherwise this
		// method leaves it in place.
		if (null == kCom)
		{
			yield return new WaitForSeconds(5);
			Destroy(gameObject);
		}
		
	}
	
	/// <summary>
	/// Patrol restarts patrol, MoveRange and RangeAttack run back to the center, and every other
	/// state, Struck and Die included, charges to melee.
	/// </summary>
	public void ChangeState()
	{
		StopAllCoroutines();
		if (State == eBossState.Patrol)
			StartCoroutine(Patrol());
		else if (State == eBossState.MoveMelee)
			StartCoroutine(MoveToMelee(true));
		else if (State == eBossState.MoveRange)
			StartCoroutine(MoveToCenter(true));
		else if (State == eBossState.RangeAttack)
			StartCoroutine(MoveToCenter(true));
		else if (State == eBossState.MeleeAttack)
			StartCoroutine(MoveToMelee(true));
		else
			StartCoroutine(MoveToMelee(true));
	}
	
	/// <summary>
	/// Entry point for SendMessage("ApplyDamage"); every such hit counts as an upper-body hit.
	/// </summary>
	void ApplyDamage(DamageInfo info)
	{
        GetDamage(HitPoint.eHitPoint.UpperBody, info);
	}

	/// <summary>
	/// Only losing the current target matters. Patrol then searches for a new one.
	/// </summary>
	public override void RemoveZombie(GameObject objPlayer)
	{
		if (Target == objPlayer)
		{
			StopAllCoroutines();
			MissileProjectileEnable(false);
			Target = null;
			StartCoroutine(Patrol());
		}
	}

	/// <summary>
	/// Clears invincibility and the buff window so nothing blocks the death. The knock-back reuses
	/// whatever HitDirection was last set.
	/// </summary>
	public override void PerforceDie()
	{
		Health = 0;
		Invincible = false;
		InvinciblieBuffTime = Time.time;


		AudioPlayerExtension.PlayOneShot(audioDeath, 1f);
		StopAllCoroutines();
		StartCoroutine(Died());
	}

	/// <summary>
	/// Ignored once dead, so a frozen corpse never resumes behaviour.
	/// </summary>
	public override void IcedState(float timeIce)
	{
		if (State == eBossState.Die)
			return;

		StopAllCoroutines();
		MissileProjectileEnable(false);
		StartCoroutine(Iced(timeIce));
	}

	/// <summary>
	/// Heals by the amount given, capped at OriginalHealth. For example, 90 health with a cap of
	/// 100 and 25 healed gives 100. The popup sits 0.3 below the agent's height.
	/// </summary>
	public override void GetHealth(HitPoint.eHitPoint hitPoint, DamageInfo damage)
    {
        Health = Health + damage.Damage;
        Health = Mathf.Clamp(Health, 0, OriginalHealth);

        UISingletone<DamageShow>.Instance.PlayOne(damage.Damage,
			transform.position + Vector3.up * (navi.height - 0.3f),
            hitPoint, false);
    }

	/// <summary>
	/// A Team of -1 hits regardless of team. Any other Team value applies only when it equals this
	/// boss's own Team. Dead, buff-window and Invincible states drop the hit.
	/// </summary>
	public override void GetDamage(HitPoint.eHitPoint hitPoint, DamageInfo damage)
	{
		
		var nuckLength = 0.1f;
		var backLength = 0.1f;
		if (damage.Team != -1)
		{
			if (damage.Team != Team) return;
		}

		if (State == eBossState.Die)
			return;

		// 정상 몬스터 상태 체크.
		if (Time.time < InvinciblieBuffTime)
			return;

		if (Invincible)
			return;


		eleHitRatio hit_ratio = damageRatio.Find(data => data.positionHit == hitPoint);
		if (hit_ratio != null)
		{
			MonoSingletone<PlayInformation>.Instance.Shot(hitPoint);

			Defense = Mathf.Clamp(Defense, 0f, 0.9f);

			// Lower-body hits knock the boss back three times as far as other parts.
			if (hit_ratio.positionHit == HitPoint.eHitPoint.LowerBody)
				backLength = 0.3f;

			int resultDamage = MonoSingletone<PlayerAbility>.Instance.GetResultDamage(damage, hit_ratio, Defense);



			Health -= resultDamage;
			if (Health <= 0)
			{
				if (damage.IsShotgun)
					nuckLength = 0.2f;
				if(damage.DistanceNuck > 0f)
					nuckLength = damage.DistanceNuck;
				HitDirection = (damage.NuckDirection).normalized;
				State = eBossState.Die;

				MonoSingletone<PlayInformation>.Instance.WeaponKill(damage.WeaponType, hitPoint);

			}
			
			if (State == eBossState.Die)
			{
				AudioPlayerExtension.PlayOneShot(audioDeath, 1f);
			}
			else
			{
				AudioPlayerExtension.PlayOneShot(audioStruck, 1f);
			}

			UISingletone<DamageShow>.Instance.PlayOne(-resultDamage, damage.HitPoint, hitPoint, damage.IsCritical);
			
			UISingletone<DamageShow>.Instance.PlayHpOne(this);
		}

		// The reaction depends on status. Iced or not, a killing hit restarts Died. Casting gets a
		// 0.1s InvincibleDelay. Otherwise Back runs during MeleeAttack, and a barrel hit during
		// MoveMelee cuts the charge short with Strucked.
		if (IsIced)
        {
			Invincible = false;
			if (State == eBossState.Die)
			{
				StopAllCoroutines();
             	StartCoroutine(Died(nuckLength));
			}
        }
		else if (IsCasting)
		{
			if (State == eBossState.Die)
			{
				StopAllCoroutines();
             	StartCoroutine(Died(nuckLength));
			}
			StartCoroutine(InvincibleDelay());
		}
		else
		{
			if (State == eBossState.Die)
			{
				StopAllCoroutines();
             	StartCoroutine(Died(nuckLength));
			}

			if (State == eBossState.MeleeAttack)
			{
				StartCoroutine(Back(backLength));
			}
			

			if (State == eBossState.MoveMelee && damage.WeaponType == WeaponScript.WeaponType.Barrel)
			{
				StopAllCoroutines();
				StartCoroutine(Strucked());
			}

		}
	}
}
