/*
 * Runs a boss zombie as a chain of coroutines: Start sends it to Patrol until it has a target,
 * then to a walk to the first BossSet point, then into a loop of melee dashes and hovering ranged
 * or skill phases. Only one behaviour coroutine is meant to run at a time, so each phase calls
 * StopAllCoroutines before it starts the next one. The fields State, struckCount, meleeAttackCount
 * and lastPositionIndex are shared between phases and GetDamage. Hits raise struckCount, which
 * lets a phase break off into CancelStrucked. Iced and Died take over from outside through the
 * same stop-and-start pattern.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using System.Linq;

[AdvancedInspector]
public class ZombieSydonai : ZombieBase
{
	#region Add function
	/// <summary>
	/// Seconds since startTime; Awake sets startTime and Died sets it again, so after death this
	/// counts from the moment of death.
	/// </summary>
	public float ElapsedTime
	{
		get
		{
			return Time.time - startTime;
		}
	}
	public bool IsIced
	{
		get;
		set;
	}
	public bool IsCasting
	{
		get;
		set;
	}
	public bool Invincible
	{
		get;
		set;
	}
	/// <summary>
	/// GetDamage ignores hits while Time.time is earlier than this value; Awake sets it to the
	/// start time, so there is no protected window at spawn.
	/// </summary>
	public float InvinciblieBuffTime
	{
		get;
		set;
	}
	public Vector3 HitDirection
	{
		get;
		set;
	}
	/// <summary>
	/// Shared by the melee and ranged position lists, so the repeat check in either phase compares
	/// against the index last picked from either list.
	/// </summary>
	private int lastPositionIndex
	{
		get;
		set;
	}
	private int struckCount
	{
		get;
		set;
	}
	private void KillSpawnChilds()
	{
		// List.Remove drops only the first null entry, which is why the loop below still checks
		// each entry for null.
		m_kListSpawnChilds.Remove((ZombieBase) null);
		List<ZombieBase>.Enumerator kIter = m_kListSpawnChilds.GetEnumerator();
		while( kIter.MoveNext() )
		{
			if( null != kIter.Current )
				kIter.Current.PerforceDie();
		}
	}
	#endregion
	#region Add var
	public enum eBossState
	{
		Patrol = 0,
		MoveRange,
		MoveMelee,
		RangeAttack,
		MeleeAttack,
		HardMeleeAttack,
		Struck,
		Die,
		In
	}

	/// <summary>
	/// Used only by the spawn skill, through Create, to build the child zombies.
	/// </summary>
	private BaseZombieGenerate SpawnUtiliy = new ForSpawn();

	/// <summary>
	/// Children are added here only when AEndlessDungeon.R() is non-null, so KillSpawnChilds
	/// reaches only those.
	/// </summary>
	private List<ZombieBase> m_kListSpawnChilds = new List<ZombieBase>();

	[Inspect]
	public AnimationClip Walking;
	
	[Inspect]
	public AnimationClip Running;
	
	[Inspect]
	public AnimationClip FlyWalking;
	
	[Inspect]
	public AnimationClip Die;

	[Inspect]
	public AnimationClip Attack;
	
	[Inspect]
	public AnimationClip SpawnAttack;
	
	[Inspect]
	public AnimationClip HealAttack;
	
	[Inspect]
	public AnimationClip Idle;
	
	[Inspect]
	public AnimationClip FlyingIdle;
		
	[Inspect]
	public AnimationClip Struck;
	
	[Inspect]
	public AnimationClip AttackRange;

	[Inspect]
	public AnimationClip Casting;
	
	[Inspect]
	public ZombieBase.ZombieType ZombieKind;

	[Inspect]
	public float TurnSpeed;
	
	[Inspect]
	public float MoveSpeed = 1f;

	[Inspect]
	public float StruckedTime;

	[Inspect]
	public float ProjectileSpeed = 1f;
	
	[Inspect]
	public float Defense;
	
	[Inspect]
	public int Damage;

	[Inspect]
	public int Level;

	[Inspect]
	public int HealAmount = 120;
	
	[Inspect]
	public GameObject RangeEffect;
	
	[Inspect]
	public GameObject SpawnEffect;
	
	[Inspect]
	public GameObject HealEffect;
	
	[Inspect]
	public List<Transform> RangePoints = new List<Transform>();
	
	[Inspect]
	public List<int> spawnList = new List<int>();
	
	[Inspect]
	public Transform BuffPoint;
	
	[Inspect]
	public int GiveExp = 10;
	
	[Inspect]
	public int GiveGold = 50;
	
	[Inspect]
	public AudioClip audioSpawn;
	
	[Inspect]
	public AudioClip audioStruck;
	
	[Inspect]
	public AudioClip audioDeath;
	
	[Inspect]
	public AudioClip audioAttack;

	[Inspect]
	public List<eleHitRatio> damageRatio = new List<eleHitRatio>();
	
	private float startTime;
	
	private List<Transform> BossPositions = new List<Transform>();
	
	[Inspect]
	public Vector3 RangePosition;
	
	private List<Transform> BossMeleePositions = new List<Transform>();
	
	private List<Transform> BossRangePositions = new List<Transform>();
	
	private List<Transform> BossSpawnPositions = new List<Transform>();
	
	private List<Transform> BossStart = new List<Transform>();
	
	private List<Transform> BossSet = new List<Transform>();
	
	[Inspect]
	public AnimationCurve CurveRangeMove;
	
	[Inspect]
	public AnimationCurve CurveMove;
	
	[Inspect]
	public AnimationCurve CurveMoveUp;
	
	private Collider collider;
	
	private eBossState State;
	
	#endregion
	
	#region Add function Other
	
	[Inspect]
	private void AddDefaultCollider()
	{
		// Passing true includes inactive children, so bones on disabled objects still get hit
		// colliders.
		List<Transform> listTrans = new List<Transform>(this.GetComponentsInChildren<Transform>(true));

		AttachCollider(listTrans, "Bip01 L Calf", HitPoint.eHitPoint.LowerBody);
		AttachCollider(listTrans, "Bip01 R Calf", HitPoint.eHitPoint.LowerBody);
		AttachCollider(listTrans, "Bip01 Spine1", HitPoint.eHitPoint.UpperBody);
		AttachCollider(listTrans, "Bip01 Head", HitPoint.eHitPoint.Head);
	}
	
	private void AttachCollider(List<Transform> listTrans, string name, HitPoint.eHitPoint hitType)
	{
		// Goes by exact bone name; a bone that is not found is skipped without any error.
		Transform findTransform = listTrans.Find((data) => { return data.name == name; });
		if (findTransform != null)
		{
			findTransform.gameObject.tag = "SkinZombie";
			findTransform.gameObject.layer = LayerMask.NameToLayer("HitPoint");
			// Tag and layer are set again on each call, but an existing HitPoint stops the method
			// before a second component or collider is added.
			if (findTransform.gameObject.GetComponent<HitPoint>() != null)
				return;
			
			HitPoint hitPoint = findTransform.gameObject.AddComponent<HitPoint>();
			hitPoint.objectZombie = this;
			hitPoint.typeHit = hitType;
			if (hitType == HitPoint.eHitPoint.LowerBody)
			{
				SphereCollider cols = findTransform.gameObject.AddComponent<SphereCollider>();
				cols.radius = 0.3f;
			}
			if (hitType == HitPoint.eHitPoint.UpperBody)
			{
				BoxCollider cols = findTransform.gameObject.AddComponent<BoxCollider>();
				cols.center = new Vector3(-0.09f, 0.03f, 0);
				cols.size = new Vector3(0.63f, 0.41f, 0.43f);
			}
			// Compares against the enum's zero value; any hit type other than LowerBody, UpperBody
			// and that value gets a HitPoint but no collider from this method.
			if (hitType == 0)
			{
				BoxCollider cols = findTransform.gameObject.AddComponent<BoxCollider>();
				cols.center = new Vector3(-0.1f, 0, 0);
				cols.size = new Vector3(0.22f, 0.2f, 0.2f);
			}
		}
	}
	/// <summary>
	/// npc\uC815\uBCF4\uB97C \uBD88\uB7EC\uC628\uB2E4.
	/// </summary>
	/// <param name="data"></param>
	public override void ApplyTableData(MonsterTable.Monster data)
	{
		// Multiplies the current scale, so a table Scale of 1.5 on an object already scaled 2
		// gives 3.
		transform.localScale = transform.localScale * data.Scale;
		Health = MonoSingletone<PlayInformation>.Instance.GetHealthByStageDiffcult(data.Health);
		// OriginalHealth is reset together with Health, so the clamp in GetHealth uses the
		// difficulty-adjusted value.
		OriginalHealth = Health;
		Damage = MonoSingletone<PlayInformation>.Instance.GetDamageByStageDiffcult(data.Damage);
		Level = data.Level;
	}

	public override void NavigationPlay(bool isPlay)
	{
		// When the agent is disabled, nothing changes, not even isNavigation.
		if( navi.enabled == true )
		{
			isNavigation = isPlay;
			if (isPlay == true)
			{
				navi.Resume();
			}
			else
			{
				navi.Stop();
			}
		}
	}
	[Inspect]
	public bool isNavigation;
	#endregion
	
	#region Unity event
	
	
	// Use this for initialization
	void Awake()
	{
		// Clips are registered by their own names, so later lookups such as animation[Idle.name]
		// depend on these AddClip calls.
		animation = GetComponent<Animation>();
		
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
		animation[FlyWalking.name].wrapMode = WrapMode.Loop;
		
		animation[FlyingIdle.name].wrapMode = WrapMode.Loop;
		animation[Running.name].wrapMode = WrapMode.Loop;
		
		animation[HealAttack.name].wrapMode = WrapMode.Loop;
		
		if (AttackRange != null)
			animation[AttackRange.name].wrapMode = WrapMode.ClampForever;
		
		if (Casting != null)
			animation[Casting.name].wrapMode = WrapMode.ClampForever;
		
		navi = GetComponent<NavMeshAgent>();
		collider = GetComponent<Collider>();
		// Takes the serialized Health; ApplyTableData overwrites both values when table data is
		// applied.
		OriginalHealth = Health;
		startTime = Time.time;
		InvinciblieBuffTime = startTime;
		navi.acceleration = 300;
		
		// Creates an empty child object under the boss; nothing else in this class refers to it.
		GameObject myBuff = new GameObject("BuffSysem");
		myBuff.transform.parent = transform;
	}
	
	// Use this for initialization
	void Start()
	{
		if (audioSpawn != null)
			MonoSingletone<AudioPlayer>.Instance.PlayOneShot(audioSpawn, 1);
		
		// Positions comes from the base class; GetPositions sorts them by their DummyPosition tag.
		BossPositions = this.Positions;
		
		GetPositions();
		// Needs at least one BossStart point, and Start reads the first one.
		transform.position = BossStart[0].position;
		StartCoroutine(Patrol());
	}
	
	public void GetPositions()
	{
		// Every transform must have a DummyPosition component. The lists are never cleared, so a
		// second call would add each point again.
		foreach (Transform tran in BossPositions)
		{
			DummyPosition dummy = tran.gameObject.GetComponent<DummyPosition>();
			
			if (dummy.Tag == DummyPosition.DmyTag.BossMelee)
				BossMeleePositions.Add(tran);
			
			if (dummy.Tag == DummyPosition.DmyTag.BossRange)
				BossRangePositions.Add(tran);
			
			if (dummy.Tag == DummyPosition.DmyTag.BossStart)
				BossStart.Add(tran);
			
			if (dummy.Tag == DummyPosition.DmyTag.BossSet)
				BossSet.Add(tran);
			
			if (dummy.Tag == DummyPosition.DmyTag.BabySpawn)
				BossSpawnPositions.Add(tran);
		}
	}
	
	
	public float TargetLength
	{
		get
		{
			// Squared distance, so thresholds must be squared too: a 5 unit range is a check
			// against 25.
			return Vector3.SqrMagnitude(Target.transform.position - transform.position);
		}
	}
	
	
	private IEnumerator Patrol()
	{
		CrossPlay(Idle.name, 0.2f);
		State = eBossState.Patrol;
		NavigationPlay(false);
		// Waits for IsStartPause to clear before it looks for a target.
		while (IsStartPause)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		while (Target == null)
		{
			// Asks for the other side: for Team 1 this searches team 0. The search repeats every
			// 0.1 s until it finds a target.
			var findData = MonoSingletone<ZombieSpawnManager>.Instance.FindTeamOne(1 - Team, this.transform.position);
			if (findData != null)
				this.Target = findData;
			yield return new WaitForSeconds(0.1f);
		}
		
		// Stops this coroutine as well, so MoveToRangeStart becomes the only running behaviour.
		StopAllCoroutines();
		StartCoroutine(MoveToRangeStart(true));
	}
	
	public void PlaySpeed(string name, float moveSpeed, float speed = 1, float fadRatio = 0.2f)
	{
		// Sets the move speed and the animation speed separately: PlaySpeed(Running.name, 150,
		// 0.2f) gives ApplySpeed = 150 × MoveSpeed while the clip plays at 0.2 speed.
		ApplySpeed = moveSpeed * MoveSpeed;
		AnimationState motion = CrossPlay(name, fadRatio);
		motion.speed = 1 * speed;
	}
	
	private IEnumerator MoveToRangeStart(bool isRun)
	{
		// The boss takes no damage during the walk-in; GetDamage returns early while Invincible is
		// true.
		Invincible = true;
		
		PlaySpeed(Walking.name, 0.5f);
		RangePosition = this.BossSet[0].position;
		navi.enabled = true;
		navi.SetDestination(RangePosition);
		navi.angularSpeed = TurnSpeed;
		navi.Resume();
		// The boss arrives once it is within √5, about 2.24 units, because the test uses squared
		// distance.
		while (Vector3.SqrMagnitude(RangePosition - transform.position) > 5f)
		{
			RotateToward();
			
			yield return new WaitForSeconds(0.01f);
		}
		
		if( navi.isActiveAndEnabled == true )
			navi.Stop();
		
		CrossPlay(Idle.name, 0.4f);
		
		Invincible = false;
		
		// Idles for two seconds before the first melee attack; meleeAttackCount starts at 0.
		yield return new WaitForSeconds(2);
		StopAllCoroutines();
		StartCoroutine(MeleeAttack());
		yield break;
	}

	public GameObject CreateRangeEffect(float length, Vector3 position, GameObject projectile)
	{
		GameObject effecto = Instantiate(projectile, position, projectile.transform.rotation) as GameObject;
		TargetProjectile ball = effecto.GetComponent<TargetProjectile>();
		ball.Target = Target;
		// With length 0.5 and ProjectileSpeed 2, the projectile gets Length 0.25; faster
		// projectiles get a smaller value.
		ball.Length = length / ProjectileSpeed;
		// Projectiles deal half the boss's table damage.
		ball.Damage = this.Damage * 0.5f;
		
		return effecto;
	}
	
	public void CreateEffect(Transform target, GameObject effectObject)
	{
		GameObject effect = Instantiate(effectObject, target.position, Quaternion.identity) as GameObject;
		Destroy(effect, 1f);
	}
	
	private int meleeAttackCount = 0;
	private int meleeMaxAttackCount = 3;
	private IEnumerator MeleeAttack()
	{
		// Counted before the attack: with a maximum of 3, the counts 1, 2 and 3 all attack, and
		// after the third one RangeAttack follows.
		meleeAttackCount++;
		State = eBossState.MeleeAttack;
		
		PlaySpeed(Running.name, 150, 0.2f);
		
		int newPosition;
		// Draws again while it hits the last index, unless only one position exists.
		do
		{
			newPosition = UnityEngine.Random.Range(0, BossMeleePositions.Count);
		} while (newPosition == lastPositionIndex && BossMeleePositions.Count > 1);
		
		lastPositionIndex = newPosition;
		RangePosition = BossMeleePositions[lastPositionIndex].position;
		
		NavigationPlay(false);
		// The agent is disabled so that the lerp below can set the position directly.
		navi.enabled = false;
		float StartTime = Time.time;
		float Speed = 5;
		Vector3 currentPosition = transform.position;
		// With Speed 5 the dash takes 1/5 = 0.2 s. The curve input runs from 0 to 1 over that
		// time.
		while (Time.time - StartTime < 1 / Speed)
		{
			RotateToward(RangePosition);
			transform.position = Vector3.Lerp(currentPosition, RangePosition, CurveRangeMove.Evaluate((Time.time - StartTime) / (1 / Speed)));
			yield return new WaitForEndOfFrame();
		}
		// Snaps to the exact point, because the last frame of the lerp may stop short.
		transform.position = RangePosition;
		
		// Cleared after the dash, so only hits taken during the wind-up can cancel the attack.
		struckCount = 0;
		navi.enabled = true;
		NavigationPlay(false);
		AnimationState attack = CrossPlay(Attack.name, 0.2f);
		attack.speed = 0.5f;
		audioAttack.PlayOneShot();
		float motlength = animation[Attack.name].length;
		
		// Waits 0.8 × the clip length in real time at half speed, so the damage lands at 40% of
		// the clip.
		StartTime = Time.time + motlength * 0.4f * 2;
		while (Time.time < StartTime)
		{
			RotateToward(60);
			yield return new WaitForSeconds(0.01f);
			
			// A single hit during the wind-up cancels the attack. CancelStrucked then resumes the
			// cycle without this damage being dealt.
			if (struckCount > 0)
			{
				StopAllCoroutines();
				StartCoroutine(CancelStrucked());
				yield return new WaitForEndOfFrame();
			}
			
		}
		
		
		
		// Team -1 makes the receiver skip its team filter, at least for a receiver that uses the
		// same check as GetDamage below.
		Target.SendMessage("ApplyDamage", (DamageInfo)new DamageInfo { Damage = this.Damage, Team = -1 }, SendMessageOptions.DontRequireReceiver);
		attack.speed = 1;
		
		yield return new WaitForSeconds(motlength * 0.6f);
		
		CrossPlay(Idle.name, 0.4f);
		
		StopAllCoroutines();
		
		if (meleeAttackCount < meleeMaxAttackCount)
			StartCoroutine(MeleeAttack());
		else
			StartCoroutine(RangeAttack());
		
		yield break;
	}
	
	private IEnumerator Skill(int skillIndex, float delayTime = 1)
	{
		if (skillIndex == 0)
		{
			CrossPlay(AttackRange.name, 0.2f);
			audioAttack.PlayOneShot();
			float length = animation[AttackRange.name].length;
			float end = Time.time + length * 0.6f;
			//Projectile
			while (Time.time < end)
			{
							yield return new WaitForSeconds(0.01f);
			}
			foreach (Transform dum in RangePoints)
			{
				CreateRangeEffect(0.5f, dum.position, RangeEffect);
			}
			
			yield return new WaitForSeconds(length * 0.4f);
			
			CrossPlay(Idle.name, 0.4f);
			yield return new WaitForSeconds(delayTime);
		}
		
		if (skillIndex == 1)
		{
			CrossPlay(HealAttack.name, 0.2f);
			audioAttack.PlayOneShot();
			float length = animation[HealAttack.name].length;
			float end = Time.time + length * 0.4f;
			while (Time.time < end)
			{
							yield return new WaitForSeconds(0.01f);
			}
			
			// Cleared so that only hits taken during the heal loop count against it.
			struckCount = 0;
			
			// Ten heals of HealAmount each, one every 0.2 s (1200 in total at the default 120). A
			// tick that follows a hit does no healing and is retried, so hits lengthen the heal
			// but do not shorten it.
			for (int index = 0; index < 10; index++)
			{
				if (struckCount == 0)
				{
					AddHealth(HealAmount);
					CreateEffect(transform, HealEffect);
				}
				else
				{
					struckCount = 0;
					index -= 1;
				}
				
				yield return new WaitForSeconds(0.2f);
			}
			
			
			CrossPlay(Idle.name, 0.4f);
			yield return new WaitForSeconds(delayTime);
		}
		
		if (skillIndex == 2)
		{
			CrossPlay(SpawnAttack.name, 0.2f);
			audioAttack.PlayOneShot();
			float length = animation[SpawnAttack.name].length;
			float end = Time.time + length * 0.6f;
			while (Time.time < end)
			{
				yield return new WaitForSeconds(0.01f);
			}
			
			// One child per BabySpawn point, each with a random id from spawnList, on team 1 and
			// sharing the boss's target.
			for (int loop = 0; loop < BossSpawnPositions.Count; loop++)
			{
				ZombieBase newData = SpawnUtiliy.Create(spawnList[UnityEngine.Random.Range(0, spawnList.Count)], BossSpawnPositions[loop], MonoSingletone<ZombieSpawnManager>.Instance.Player, MonoSingletone<ZombieSpawnManager>.Instance.RootPosition);
				newData.Team = 1;
				newData.Target = this.Target;
				
				CreateEffect(BossSpawnPositions[loop], SpawnEffect);
				MonoSingletone<ZombieSpawnManager>.Instance.Add(newData);
				if( null != AEndlessDungeon.R() )
					m_kListSpawnChilds.Add(newData);				
			}
			
			yield return new WaitForSeconds(length * 0.4f);
		}
		
	}
	
	private IEnumerator RangeAttack()
	{
		State = eBossState.MoveRange;
		
		PlaySpeed(Running.name, 4, 0.2f);
		navi.enabled = true;
		
		int newPosition;
		do
		{
			newPosition = UnityEngine.Random.Range(0, BossRangePositions.Count);
		} while (newPosition == lastPositionIndex && BossRangePositions.Count > 1);
		lastPositionIndex = newPosition;
		RangePosition = BossRangePositions[lastPositionIndex].position;
		if( navi.isActiveAndEnabled == true )
			navi.SetDestination(RangePosition);
		NavigationPlay(true);
		// Walks on the agent to a randomly chosen range point, then rises 5.5 units with the agent
		// disabled.
		while (Vector3.SqrMagnitude(RangePosition - transform.position) > 5f)
		{
			RotateToward(RangePosition);
			
			yield return new WaitForSeconds(0.01f);
		}
		
		NavigationPlay(false);
		
		CrossPlay(Idle.name, 0.4f);
		NavigationPlay(false);
		
		
		float StartTime = Time.time;
		float Speed = 1;
		Vector3 currentPosition = transform.position;
		navi.enabled = false;
		
		
		CrossPlay(FlyingIdle.name, 0.2f);
		
		StartTime = Time.time;
		currentPosition = transform.position;
		RangePosition = RangePosition + Vector3.up * 5.5f;
		// The rise takes 1/0.4 = 2.5 s, or 1.25 s when HealthRatio is below 0.4.
		Speed = 0.4f;
		if (HealthRatio < 0.4f)
			Speed = 0.8f;
		
		State = eBossState.RangeAttack;
		
		struckCount = 0;
		while (Time.time - StartTime < 1 / Speed)
		{
			RotateToward(9);
			transform.position = Vector3.Lerp(currentPosition, RangePosition, CurveMoveUp.Evaluate((Time.time - StartTime) / (1 / Speed)));
			// A fifth hit during the rise ends the phase. meleeAttackCount is reset first, so
			// CancelStrucked goes back to melee.
			if (struckCount > 4)
			{
				meleeAttackCount = 0;
				StopAllCoroutines();
				StartCoroutine(CancelStrucked());
				yield return new WaitForEndOfFrame();
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		// Each skill runs to its end before the next one starts. A StopAllCoroutines from another
		// path also stops these nested skills.
		if (HealthRatio < 0.2f)
		{
			yield return StartCoroutine(Skill(1, 2));
			
			yield return StartCoroutine(Skill(0));
			
			yield return StartCoroutine(Skill(2, 2));
			
			yield return StartCoroutine(Skill(1, 2));
			
			yield return StartCoroutine(Skill(2, 2));
		}
		else if (HealthRatio < 0.6f)
		{
			// Random.Range(0, 3) returns 0, 1 or 2, so a result below 1 is a one-in-three chance.
			if (UnityEngine.Random.Range(0, 3) < 1)
			{
				yield return StartCoroutine(Skill(0));
				
				yield return StartCoroutine(Skill(0));
				
				yield return StartCoroutine(Skill(2, 2));
			}
			else
			{
				yield return StartCoroutine(Skill(1));
				yield return StartCoroutine(Skill(1, 2));
				yield return StartCoroutine(Skill(2, 2));
			}
			
			// The new maximum persists, so the next melee run has four attacks. The lowest health
			// branch keeps whatever maximum was last set.
			meleeMaxAttackCount = 4;
		}
		else
		{
			// A two-in-three chance of the ranged skill with a 2 s pause, and otherwise a heal
			// followed by a 4 s pause.
			if (UnityEngine.Random.Range(0, 3) < 2)
			{
				yield return StartCoroutine(Skill(0, 2));
			}
			else
			{
				yield return StartCoroutine(Skill(1, 4));
			}
			
			meleeMaxAttackCount = 2;
		}
		
		meleeAttackCount = 0;
		StopAllCoroutines();
		StartCoroutine(MeleeAttack());
		yield break;
	}
	
	public float RotateToward(float Turn = 10)
	{
		Vector3 targetVector = Target.transform.position - transform.position;
		targetVector.y = 0;
		// Flattening y limits the turn to yaw. Each call turns by at most an angle proportional to
		// Turn.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(targetVector), 0.099999994f * Turn);
		targetVector.Normalize();
		// The return value is the cosine to the target: 1 when facing it, 0 when it is at a right
		// angle, -1 when it is behind.
		return Vector3.Dot(transform.forward, targetVector);
	}
	
	/// <summary>
	/// Has the same logic as the overload above, but aims at a point and has a tenfold larger
	/// default step.
	/// </summary>
	public float RotateToward(Vector3 target, float Turn = 100)
	{
		Vector3 targetVector = target - transform.position;
		targetVector.y = 0;
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(targetVector), 0.099999994f * Turn);
		targetVector.Normalize();
		return Vector3.Dot(transform.forward, targetVector);
	}
	
	/// <summary>
	/// Started after a hit taken while casting; it clears Invincible 0.1 s later.
	/// </summary>
	private IEnumerator InvincibleDelay()
	{
		yield return new WaitForSeconds(0.1f);
		Invincible = false;
		yield break;
	}
	
	/// <summary>
	/// Started by GetDamage only when Idle is playing. It goes back to Idle only if no other clip
	/// has replaced Struck in the meantime.
	/// </summary>
	private IEnumerator Strucked()
	{
		CrossPlay(Struck.name, 0.1f);
		yield return new WaitForSeconds(0.3f);
		if (CurrentPlayName == Struck.name)
			CrossPlay(Idle.name, 0.2f);
		yield break;
	}
	
	private IEnumerator CancelStrucked()
	{
		CrossPlay(Struck.name, 0.1f);
		yield return new WaitForSeconds(0.2f);
		if (CurrentPlayName == Struck.name)
			CrossPlay(Idle.name, 0.2f);
		yield return new WaitForSeconds(0.2f);
		// After a 0.4 s flinch this resumes the cycle. A count above the maximum goes to the
		// ranged phase; otherwise MeleeAttack runs and increments the count again.
		if( meleeAttackCount > meleeMaxAttackCount )
			StartCoroutine(RangeAttack());
		else
			StartCoroutine(MeleeAttack());
		yield break;
	}
	
	private IEnumerator Iced(float timeIce)
	{
		IsIced = true;
		Invincible = false;
		// A speed of 0.001 freezes the pose without stopping the states, so the same clip resumes
		// when the speed returns to 1.
		foreach (AnimationState animState in animation)
		{
			animState.speed = 0.001f;
		}
		NavigationPlay(false);
		yield return new WaitForSeconds(timeIce);
		foreach (AnimationState animState in animation)
		{
			animState.speed = 1;
		}
		NavigationPlay(true);
		IsIced = false;
		Invincible = false;
		// Restarts at Patrol if the boss was still in Patrol; any other state goes back to
		// MeleeAttack.
		this.ChangeState();
		
		yield break;
	}
	
	private IEnumerator Died( float nuckLength = 0.1f)
	{
        Dissolve kCom = gameObject.GetComponent<Dissolve>();
        // A Dissolve component is added only when none exists and the movie player has a dissolve
        // shader.
        if(null == kCom && null != AMoviePlayer.R().DissolveShader)
            kCom = gameObject.AddComponent<Dissolve>();
        if( null != kCom )
            kCom.TriggerDissolve();
        State = eBossState.Die;
		IsDieState = true;
		NavigationPlay(false);
		
		AnimationState dieMotion = CrossPlay(Struck.name, 0.2f);
		foreach (AnimationState animState in animation)
		{
			animState.speed = 1;
		}
		if( collider != null )
			collider.enabled = false;
		// Reset to time the fall; it also changes what ElapsedTime reports.
		startTime = Time.time;
		
		float currentTime = Time.time;
		float accel = 5;
		while (true)
		{
			float delta = Time.time - currentTime;
			currentTime = Time.time;
			// The fall speed starts at 5 and grows by 2 each second. The loop ends on a HitPoint
			// collider within 0.3 units below, at y below 0, or after 5 s.
			transform.position = transform.position + accel * Vector3.down * delta;
			accel += delta * 2;
			
			RaycastHit cast;
			if (Physics.Raycast(transform.position, Vector3.down, out cast, 0.3f, 1 << LayerMask.NameToLayer("HitPoint")))
				break;
			
			if (transform.position.y < 0)
				break;
			if (Time.time - startTime > 5)
				break;
			
			yield return new WaitForSeconds(0.01f);
		}
		
		dieMotion = CrossPlay(Die.name, 0.2f);
		dieMotion.speed = 0.2f;
		
		yield return new WaitForSeconds(2);
		
		if (MonoSingletone<ZombieSpawnManager>.Instance != null)
		{
			MonoSingletone<ZombieSpawnManager>.Instance.Remove(this);
			// In the endless dungeon only this boss's own children die; otherwise the manager
			// kills every zombie.
			if( null != AEndlessDungeon.R() )
				KillSpawnChilds();
			else
				MonoSingletone<ZombieSpawnManager>.Instance.AllKill();
		}
		
		GameObject kObjPrefab = PlayerAbility.GInstance.GetPrefabObject( "Effect/deadeffect" );
		if( kObjPrefab )
		{
			GameObject kObjEffect = Instantiate( kObjPrefab, transform.position, Quaternion.identity ) as GameObject;
		}
		
		// The object destroys itself two seconds later only when it has no Dissolve component.
		if( null == kCom )
		{
			yield return new WaitForSeconds(2);
			Destroy(this.gameObject);
		}
		yield break;
	}
	
	public void ChangeState()
	{
		StopAllCoroutines();
		if (State == eBossState.Patrol)
			StartCoroutine(Patrol());
		else
			StartCoroutine(MeleeAttack());
	}
	
	private void ApplyDamage(DamageInfo info)
	{
		GetDamage(HitPoint.eHitPoint.UpperBody, info);
	}
	
	public override void RemoveZombie(GameObject objPlayer)
	{
		// Only a removal of the current target matters; the boss then drops it and searches again
		// from Patrol.
		if (Target == objPlayer)
		{
			this.StopAllCoroutines();
			Target = null;
			StartCoroutine(Patrol());
		}
	}
	
	public override void PerforceDie()
	{
		// Clears both invincibility gates, although Died does not read them.
		Health = 0;
		Invincible = false;
		InvinciblieBuffTime = Time.time;
		audioDeath.PlayOneShot();
		StopAllCoroutines();
		StartCoroutine(Died());
	}
	
	public override void IcedState(float timeIce)
	{
		// A dying boss ignores freezing, so Died is never cut off by Iced.
		if (State == eBossState.Die)
			return;
		StopAllCoroutines();
		StartCoroutine(Iced(timeIce));
	}
	
	public override void GetHealth(HitPoint.eHitPoint hitPoint, DamageInfo damage)
	{
		Health = Health + damage.Damage;
		// Healing is capped at OriginalHealth and never drops below 0.
		Health = Mathf.Clamp(Health, 0, OriginalHealth);
		UISingletone<DamageShow>.Instance.PlayOne(damage.Damage, this.transform.position + Vector3.up * (navi.height - 0.3f), hitPoint);
	}
	
	public override void GetDamage(HitPoint.eHitPoint hitPoint, DamageInfo damage)
	{
		float nuckLength = 0.1f;
		// Damage info with Team -1 skips the check; any other Team value must equal this boss's
		// Team, or the hit is ignored.
		if (damage.Team != -1)
			if (damage.Team != Team)
				return;
		
		if (State == eBossState.Die)
			return;
		
		if( Time.time < InvinciblieBuffTime )
			return;
		
		if( Invincible )
			return;
		
		// A hit part with no matching ratio entry does no damage, but the reaction code below
		// still runs.
		eleHitRatio hitRatio = damageRatio.Find((data) => { return data.positionHit == hitPoint; });
		if (hitRatio != null)
		{
            MonoSingletone<PlayInformation>.Instance.Shot(hitPoint);
			
			// The clamped value is written back to the field, so Defense stays between 0 and 0.9
			// after the first hit.
			Defense = Mathf.Clamp(Defense, 0, 0.9f);
			int Damage = MonoSingletone<PlayerAbility>.Instance.GetResultDamage(damage, hitRatio, Defense);
			Health -= Damage;
			if (Health <= 0)
			{
				if (damage.IsShotgun)
					nuckLength = 0.2f;
				if (damage.DistanceNuck > 0)
					nuckLength = damage.DistanceNuck;
				HitDirection = damage.NuckDirection.normalized;
				State = eBossState.Die;
                MonoSingletone<PlayInformation>.Instance.WeaponKill(damage.WeaponType, hitPoint);
			}
			// Only hits on the enum's zero value part raise struckCount, and struckCount is what
			// lets MeleeAttack and RangeAttack break off.
			if (hitRatio.positionHit == 0)
				struckCount++;
			
			if (State == eBossState.Die)
				audioDeath.PlayOneShot();
			else
				audioStruck.PlayOneShot();

			UISingletone<DamageShow>.Instance.PlayOne(-Damage, damage.HitPoint, hitPoint, damage.IsCritical);
            UISingletone<DamageShow>.Instance.PlayHpOne( this );
		}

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
			else
			{
				// A flinch plays only when the boss is idle, so hits during an attack or a move
				// leave that animation running.
				if (CurrentPlayName == Idle.name)
					StartCoroutine(Strucked());
			}
		}
		
	}
	#endregion
	
	#region for\uBCF4\uC2A4 \uC560\uB4E4 \uC18C\uD658
	/// <summary>
	/// A generator whose hooks do nothing except a 0.5 s wait in GenerateObject. The boss uses it
	/// only for Create in the spawn skill.
	/// </summary>
	public class ForSpawn : BaseZombieGenerate
	{
		public override IEnumerator GenerateObject(ZombieSpawnManager manager)
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		public override void CheckRemoveObject(Transform objTarget)
		{
			return;
		}
		
		public override void Preparing()
		{
			
		}
	}
	
	#endregion
}
