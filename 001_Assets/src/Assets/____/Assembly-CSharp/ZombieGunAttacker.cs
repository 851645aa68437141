/*
 * Drives a ranged zombie enemy as a chain of coroutines, where each stage stops all running
 * coroutines and starts the next. Patrol waits out the start pause and polls ZombieSpawnManager
 * for the nearest object on the other team. MoveToRangeStart and MoveToRange steer the
 * NavMeshAgent until the zombie is within RangeAttackLength. RangeAttack turns to face the target,
 * fires up to five projectiles timed across the attack clip, then returns to Patrol or
 * MoveToRange. GetDamage, IcedState, RemoveZombie and PerforceDie interrupt the chain from
 * outside, and State records the current stage so ChangeState and the damage code can resume it or
 * react to it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using AdvancedInspector;

[AdvancedInspector] public class ZombieGunAttacker : ZombieBase
{
	/// <summary>
	/// Stages for State. In this class only Patrol, MoveRange, RangeAttack and Die are ever
	/// assigned; the melee values are only compared against in GetDamage.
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
		In,
	}
	[Inspect] public AnimationClip Walking;
	[Inspect] public AnimationClip Running;
	[Inspect] public AnimationClip Die;
	[Inspect] public AnimationClip Attack;
	[Inspect] public AnimationClip HardAttack;
	[Inspect] public AnimationClip Idle;
	[Inspect] public AnimationClip Struck;
	[Inspect] public AnimationClip AttackRange;
	[Inspect] public AnimationClip Casting;

	[Inspect] public ZombieType ZombieKind;
	[Inspect] public float MoveSpeed = 1.0f;
	[Inspect] public float ProjectileSpeed = 1.0f;
	[Inspect] public float AttakAfterDelay = 1.0f;
	[Inspect] public float HardAttackPoint = 0.7f;
	[Inspect] public float TurnSpeed;
	[Inspect] public float StruckedTime;
	[Inspect] public float Defense;
	[Inspect] public int Damage;
	[Inspect] public int Level;
	[Inspect] public int GiveExp = 10;
	[Inspect] public int GiveGold = 50;

	[Inspect] public Transform RangePoint;
	
	[Inspect] public GameObject RangeEffect;
	
	[Inspect] public float RangeStartTime;
	[Inspect] public Transform BuffPoint;
	[Inspect] public float BuffStartTime;

	[Inspect] public AudioClip audioSpawn;
	[Inspect] public AudioClip audioStruck;
	[Inspect] public AudioClip audioDeath;
	[Inspect] public AudioClip audioAttack;

	/// <summary>
	/// Each entry gates one shot in RangeAttack by index, and entry 0 gates both the first and
	/// second shot. Indexes 0 to 3 are read, so the list needs at least four entries.
	/// </summary>
	[Inspect] public List<bool> RangeAttackFlag = new List<bool>(){ true, true, true, true};
	[Inspect] public bool isMeleeAttack = true;
	[Inspect] public bool isHardMeleeAttack = true;
	
	/// <summary>
	/// GetDamage changes Health only for hit points that have an entry here. A hit on a point with
	/// no entry deals no damage.
	/// </summary>
	[Inspect] public List<eleHitRatio> damageRatio = new List<eleHitRatio>();
	
	// 죽을때 소환할 좀비 번호
	[Inspect] public List<int> DiedCreateZombies = new List<int>();
	
	#region DONT'T EDIT VARIABLES
	
	/// <summary>
	/// Set once in Awake; ElapsedTime measures from it.
	/// </summary>
	private float startTime;
	
	/// <summary>
	/// This is the distance at which the approach stops and RangeAttack begins. The move loops
	/// compare squared distance against its square, so 4 means stopping inside 4 units by comparing
	/// against 16.
	/// </summary>
	[Inspect] public float RangeAttackLength = 4.0f;
	/// <summary>
	/// ApplyTableData multiplies it by twice the table scale, so a scale of 1.5 turns 12 into 36.
	/// </summary>
	[Inspect] public float MeleeAttackLength = 12.0f;
	/// <summary>
	/// This is the point RangeAttackLength short of the target, on the line from the target back
	/// toward this zombie.
	/// </summary>
	[Inspect] public Vector3 RangePosition;
	
	private Collider collider;
	#endregion
	
	public override bool VIsEnemy(){
		return false;
	}
	
	public float ElapsedTime { get { return Time.time - startTime; } }

	public bool IsIced {
		get;
		set;
	}
	
	public bool IsCasting {
		get;
		set;
	}
	
	public bool Invincible {
		get;
		set;
	}
	
	/// <summary>
	/// GetDamage ignores hits until Time.time passes this value. Awake and PerforceDie set it to
	/// the current time, which leaves no invincible window.
	/// </summary>
	public float InvinciblieBuffTime {
		get;
		set;
	}
	
	private eBossState State;
	
	public Vector3 HitDirection {
		get;
		set;
	}
	
	public List<Transform> BossPositions {
		get;
		set;
	}
	
	private int lastPositionIndex {
		get;
		set;
	}


	[Inspect] public bool isNavigation;
	
	
	/// <summary>
	/// Patrol sets this to 1.8 minus the target's capsule height. CreateRangeEffect lowers its aim
	/// by 0.8 times it, so a 1.6-tall capsule gives 0.2 and aims 0.16 below the target's pivot.
	/// </summary>
	float TargetHeight = 0;
	
	/// <summary>
	/// Applies a monster table row: it scales the transform and fills DiedCreateZombies with the
	/// four death entries. Health and damage go through the stage-difficulty lookup, and
	/// OriginalHealth is reset so later healing clamps to the new maximum.
	/// </summary>
	public override void ApplyTableData(MonsterTable.Monster data){
		transform.localScale = transform.localScale * data.Scale;
		
		DiedCreateZombies = new List<int> (){ data.DiedCreate1, data.DiedCreate2, data.DiedCreate3, data.DiedCreate4 };
		MeleeAttackLength *= data.Scale * 2.0f;
		Health = MonoSingletone<PlayInformation>.Instance.GetHealthByStageDiffcult(data.Health);
		OriginalHealth = Health;
		Damage = MonoSingletone<PlayInformation>.Instance.GetDamageByStageDiffcult(data.Damage);
		Level = data.Level;
	}
	
	/// <summary>
	/// Acts only while the agent is enabled. When it is disabled the call changes nothing,
	/// including isNavigation.
	/// </summary>
	public override void NavigationPlay (bool isPlay) {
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
	/// Finds the first transform in listTrans with exactly this name, then tags it and moves it to
	/// the HitPoint layer. If it has no HitPoint yet, it adds one that points back at this zombie,
	/// plus a collider sized for the hit type. An existing HitPoint returns early, so repeated
	/// calls add no second collider.
	/// </summary>
	void AttachCollider(List<Transform> listTrans, string name, HitPoint.eHitPoint hitType)
		{
			Transform obj = listTrans.Find(delegate(Transform data) { return data.name == name; });
			if (obj != null)
			{
				
				obj.gameObject.tag = "SkinZombie";
				obj.gameObject.layer = LayerMask.NameToLayer("HitPoint");
				if (obj.gameObject.GetComponent<HitPoint>() != null)
				{
					return;
				}
				HitPoint hp = obj.gameObject.AddComponent<HitPoint>();
				hp.objectZombie = this;
				hp.typeHit = hitType;
				
				if (hitType == HitPoint.eHitPoint.LowerBody)
				{
					SphereCollider sc = obj.gameObject.AddComponent<SphereCollider>();
					sc.radius = 0.3f;
				}
				if (hitType == HitPoint.eHitPoint.UpperBody)
				{
					BoxCollider bc = obj.gameObject.AddComponent<BoxCollider>();
					bc.center = new Vector3(-0.09f, 0.03f, 0.00f);
					bc.size = new Vector3(0.63f, 0.41f, 0.43f);
				}
				if (hitType == HitPoint.eHitPoint.Head)
				{
					BoxCollider bc = obj.gameObject.AddComponent<BoxCollider>();
					bc.center = new Vector3(-0.1f, 0, 0);
					bc.size = new Vector3(0.22f, 0.2f, 0.2f);
				}
			}			
		}
	
	[Inspect]
	void AddDefaultCollider(){
		// Passing true includes inactive children, so bones under disabled objects are still
		// found. Any of the four named bones that is missing is simply skipped.
		List<Transform> childrenTransform = new List<Transform>(GetComponentsInChildren<Transform>(true));
		AttachCollider(childrenTransform, "Bip01 L Calf", HitPoint.eHitPoint.LowerBody);
		AttachCollider(childrenTransform, "Bip01 R Calf", HitPoint.eHitPoint.LowerBody);
		AttachCollider(childrenTransform, "Bip01 Spine1", HitPoint.eHitPoint.UpperBody);
		AttachCollider(childrenTransform, "Bip01 Head", HitPoint.eHitPoint.Head);
	}
	
	/// <summary>
	/// Registers the clips on the Animation component and sets their wrap modes. Movement and idle
	/// loop; one-shot motions use ClampForever and hold their last frame until CrossPlay replaces
	/// them. AttackRange and Casting are configured only when assigned, and they are not added with
	/// AddClip here.
	/// </summary>
	void Awake(){
		animation = GetComponent<Animation>();
		animation.AddClip (Walking, Walking.name);
		animation.AddClip (Running, Running.name);
		animation.AddClip (Attack, Attack.name);
		animation.AddClip (Die, Die.name);
		animation.AddClip (Idle, Idle.name);
		animation.AddClip (Struck, Struck.name);
		
		animation[Idle.name].wrapMode = WrapMode.Loop;
		animation[Attack.name].wrapMode = WrapMode.ClampForever;
		animation[Struck.name].wrapMode = WrapMode.ClampForever;
		animation[Die.name].wrapMode = WrapMode.ClampForever;
		animation[Walking.name].wrapMode = WrapMode.Loop;
		
		animation[Running.name].wrapMode = WrapMode.Loop;
		
		if ((AttackRange!=null))
		{
			animation[AttackRange.name].wrapMode = WrapMode.ClampForever;
		}
		
		if ((Casting!=null))
		{
		animation[Casting.name].wrapMode = WrapMode.ClampForever;
		}
		
		navi = GetComponent<NavMeshAgent>();
		
		
		collider = GetComponent<Collider>();
		
		LifeTime = 500;
		OriginalHealth = Health;
		startTime = Time.time;
		// Starting the window at the current time lets hits count from the first frame.
		InvinciblieBuffTime = startTime;
		
		navi.acceleration = 300.0f;
		
		
		GameObject BuffSystem = new GameObject("BuffSysem");
		
		BuffSystem.transform.parent = this.transform;
	}
	
	// Use this for initialization
	void Start ()
	{
		
		if (audioSpawn != null)
			MonoSingletone<AudioPlayer>.Instance.PlayOneShot (audioSpawn, 1f);
		StartCoroutine(Patrol());
	}
	
	/// <summary>
	/// Returns the squared distance to Target, not the distance, and 0 when there is no target.
	/// </summary>
	public float TargetLength {
		get {
			if (null == Target)
			{
				return 0;
			}
			
			return (Target.transform.position - transform.position).sqrMagnitude;
		}
	}
	
	/// <summary>
	/// Clears the target, idles with the agent stopped, and waits out IsStartPause. It then polls
	/// every 0.1 s for the closest object on team 1 - Team, so teams 0 and 1 target each other.
	/// Once a target is found it hands off to MoveToRangeStart.
	/// </summary>
	private IEnumerator Patrol() {
		Target = null;
		
		CrossPlay (Idle.name, 0.2f);
		
		State = eBossState.Patrol;
		NavigationPlay (false);
		
		while (IsStartPause)
		{
			yield return new WaitForSeconds (0.1f);
		}
		
		while (Target == null)
		{
			GameObject findData = MonoSingletone<ZombieSpawnManager>.Instance.FindTeamOneClose (1 - Team, transform.position);
			if (findData != null)
			{
				Target = findData;
				CapsuleCollider collider = Target.GetComponent<CapsuleCollider>();
				if(collider != null) {
					TargetHeight = 1.8f - collider.height;
				} else {
					TargetHeight = 0f;
				}
			}
			yield return new WaitForSeconds (0.1f);
		}
		
		StopAllCoroutines();
		StartCoroutine (MoveToRangeStart(true));
	}
	
	/// <summary>
	/// Sets ApplySpeed to moveSpeed scaled by MoveSpeed, so 70 with MoveSpeed 1.5 gives 105. It
	/// then cross-fades to the clip over fadRatio and plays it at normal speed.
	/// </summary>
	public void PlaySpeed(string name, float moveSpeed, float speed = 1.0f, float fadRatio = 0.2f)
	{
		ApplySpeed = moveSpeed * MoveSpeed;
		
		AnimationState playState = CrossPlay(name, fadRatio);
		playState.speed = 1.0f;
	}
	
	/// <summary>
	/// First approach after Patrol. The zombie walks at 100 toward RangePosition, turning every
	/// 0.01 s, until it is in range or the target is gone, and is forced to die once lifeTime
	/// passes. With health left it idles for 0.1 s and starts RangeAttack, or goes back to Patrol
	/// if the target became null.
	/// </summary>
	private IEnumerator MoveToRangeStart(bool isRun) {
		if (null != Target)
		{
			PlaySpeed(Walking.name, 100.0f, 1.0f, 0.2f);

			// For example, a target at (10,0,0) and the zombie at the origin, with
			// RangeAttackLength 4, gives (6,0,0).
			RangePosition = Target.transform.position - (Target.transform.position - transform.position).normalized * RangeAttackLength;


        	
			navi.enabled = true;
			navi.SetDestination(RangePosition);
			navi.angularSpeed = TurnSpeed;
			
			navi.Resume();

			while (null != Target && (Target.transform.position - transform.position).sqrMagnitude > RangeAttackLength * RangeAttackLength)
			{
				RangePosition = Target.transform.position - (Target.transform.position - transform.position).normalized * RangeAttackLength;
                if (Time.time > lifeTime)
                {
                    PerforceDie();
                    break;
                }
                else
				{
					RotateToward ();
				}
				yield return new WaitForSeconds (0.01f);
			}
		}
		
		// PerforceDie sets Health to 0, so after a lifetime death this restart is skipped and Died
		// keeps running.
		if (Health>0)
		{
			if (null != Target)
			{
				CrossPlay (Idle.name, 0.4f);
				
				yield return new WaitForSeconds (0.1f);
				StopAllCoroutines();
				StartCoroutine (RangeAttack());
			}
			else
			{
				StopAllCoroutines();
				StartCoroutine (Patrol());
			}
		}
	}
	
	
	
	/// <summary>
	/// Repeat approach, used after RangeAttack, CancelStrucked and ChangeState. It marks State as
	/// MoveRange and walks at 70. It checks lifeTime after each wait and, unlike MoveToRangeStart,
	/// goes straight to RangeAttack without the idle pause.
	/// </summary>
	private IEnumerator MoveToRange(bool isRun) {
		State = eBossState.MoveRange;
		
		PlaySpeed(Walking.name, 70.0f, 1.0f, 0.2f);

		if (null != Target)
		{
			
        	RangePosition = Target.transform.position - (Target.transform.position - transform.position).normalized * RangeAttackLength;
			navi.enabled = true;
			
			navi.SetDestination(RangePosition);
			navi.angularSpeed = TurnSpeed;
				
			navi.Resume();
			
			while (null != Target && (Target.transform.position - transform.position).sqrMagnitude > RangeAttackLength * RangeAttackLength)
			{
				RotateToward ();
				
				yield return new WaitForSeconds (0.01f);
				if(Time.time > lifeTime)
				{
					PerforceDie();
					break;
				}
			}
		}
			
		if (Health>0)
		{
			StopAllCoroutines();
			if (null != Target)
			{
				StartCoroutine (RangeAttack());
			}
			else
			{
				StartCoroutine (Patrol());
			}
		}
	}
	
	/// <summary>
	/// Spawns RangeEffect at RangePoint, aimed at the target point lowered by TargetHeight, and
	/// configures whichever of TargetProjectile or Bullet the prefab carries. It returns null when
	/// there is no Target. Projectile Length is length divided by ProjectileSpeed, so 3 / 1.5 gives
	/// 2.
	/// </summary>
	public GameObject CreateRangeEffect(float length, Vector3 target)
	{
		if(null == Target) return null;
		GameObject effect = Instantiate(RangeEffect, RangePoint.position, Quaternion.LookRotation(target + Vector3.down * (TargetHeight * 0.8f) - transform.position)) as GameObject;
		TargetProjectile projectile = effect.GetComponent<TargetProjectile>();
		
		if (projectile != null)
		{
			projectile.Target = Target;
			projectile.Length = length / ProjectileSpeed;
			projectile.Damage = Damage;
		}
		
		Bullet bullet = effect.GetComponent<Bullet>();
		if (bullet != null)
		{
			bullet.ratCritical = 0.5f;
			bullet.doDamage = true;
			bullet.damage = Damage;
			bullet.lifeDistance = 50.0f;
			bullet.WeaponType = WeaponScript.WeaponType.Rifle;
		}
		
		return effect;
	}
	
	/// <summary>
	/// Stops the agent and turns until the facing dot product reaches 0.98, about 11 degrees off.
	/// It then plays AttackRange and fires at the target position captured once before the clip, so
	/// the shots do not follow a moving target.
	/// </summary>
	private IEnumerator RangeAttack() {
		State = eBossState.RangeAttack;
		
		if (navi.isActiveAndEnabled)
		{
			navi.Stop();
		}
		
		while (null != Target && RotateToward () < 0.98f)
		{
			yield return new WaitForSeconds (0.01f);
		}
		
		if (null != Target)
		{
			Vector3 TargetPosition = Target.transform.position;
			
			float motionSpeed = 0.7f * MoveSpeed;
			
			// Clip speed is 0.7 times MoveSpeed, with a floor of 0.5. MoveSpeed 1 gives 0.7, while
			// MoveSpeed 0.5 gives 0.35, which is raised to 0.5.
			motionSpeed = motionSpeed < 0.5f ? 0.5f : motionSpeed;	
			AnimationState attack = CrossPlay (AttackRange.name, 0.2f);
			attack.speed = motionSpeed;
			
			audioAttack.PlayOneShot (1.0f);
			
			// This is the clip duration at that speed minus 0.1 s. The waits below take 0.2, four
			// times 0.1 and 0.4 of it, so shots fall at 20, 30, 40, 50 and 60 percent. A 1.4 s
			// clip at 0.7 gives 1.9 s, with the first shot at 0.38 s.
			float motlength = animation[AttackRange.name].length / motionSpeed - 0.1f;
			
			yield return new WaitForSeconds (motlength * 0.2f);
			
			if (RangeAttackFlag[0])
			{
				CreateRangeEffect (3.0f, TargetPosition);
			}
			
			yield return new WaitForSeconds (motlength * 0.1f);
			
			if (RangeAttackFlag[0])
			{
				CreateRangeEffect (3.0f, TargetPosition);
			}
			
			yield return new WaitForSeconds (motlength * 0.1f);

			if (RangeAttackFlag[1])
			{
				CreateRangeEffect (3.0f, TargetPosition);
			}
			
			yield return new WaitForSeconds (motlength * 0.1f);
			
			if (RangeAttackFlag[2])
			{
				CreateRangeEffect (3.0f, TargetPosition);
			}
			
			yield return new WaitForSeconds (motlength * 0.1f);
			
			if (RangeAttackFlag[3])
			{
				CreateRangeEffect (3.0f, TargetPosition);
			}

			yield return new WaitForSeconds (motlength * 0.4f);
			
			CrossPlay (Idle.name, 0.2f);
			yield return new WaitForSeconds (AttakAfterDelay);
		}
		
		// Random.Range(0, 4) yields 0 to 3. One time in four the zombie goes back to Patrol to
		// pick the nearest target again; otherwise it approaches the current target.
		StopAllCoroutines();

        if (Time.time > lifeTime)
        {
            PerforceDie();
        }
		else if (Health > 0)
		{
			if (UnityEngine.Random.Range (0, 4) < 1)
			{
				StartCoroutine (Patrol());
			}
			else 
			{
				StartCoroutine(MoveToRange(true));
			}
		}
	}

	
	/// <summary>
	/// Turns on the horizontal plane by at most 0.1 times TurnSpeed degrees per call, so TurnSpeed
	/// 100 gives 10 degrees per tick. It returns the dot product of forward and the flattened
	/// direction, and 1 with no target, so the callers' facing loops end.
	/// </summary>
	public float RotateToward () {
		if (null == Target)
		{
			return 1.0f;
		}
		
		Vector3 direction = Target.transform.position - transform.position;
		direction.y = 0;
	    
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 10.0f * 0.01f * TurnSpeed);
		direction.Normalize();
	    
		return Vector3.Dot(transform.forward, direction);
	}

	
	private IEnumerator InvincibleDelay() {
		yield return new WaitForSeconds (0.1f);
		
		Invincible = false;
	}
	
	/// <summary>
	/// Plays the hit reaction and returns to idle only if nothing has replaced the Struck clip in
	/// the meantime. It leaves the stage coroutines running alongside it.
	/// </summary>
	private IEnumerator Strucked() {
		CrossPlay (Struck.name, 0.1f);
		
		yield return new WaitForSeconds (0.3f);
		
		if (CurrentPlayName == Struck.name)
		{
			CrossPlay (Idle.name, 0.2f);
		}
	}
	
	/// <summary>
	/// Started after all coroutines are stopped. It plays the reaction, idles, and 0.8 s in total
	/// after the hit restarts the approach with MoveToRange.
	/// </summary>
	private IEnumerator CancelStrucked() {
		CrossPlay (Struck.name, 0.1f);
		
		yield return new WaitForSeconds (0.3f);
		if (CurrentPlayName == Struck.name)
		{
			CrossPlay (Idle.name, 0.2f);
		}
		yield return new WaitForSeconds (0.5f);
		

		StartCoroutine (MoveToRange(true));
	}

	/// <summary>
	/// Freezes the zombie for timeIce seconds by slowing every animation state to near zero and
	/// stopping the agent. Afterwards it sets all speeds back to 1, resumes the agent, and uses
	/// ChangeState to continue from the recorded State.
	/// </summary>
	private IEnumerator Iced(float timeIce) {
		IsIced = true;
		
		
		Invincible = false;
		
		foreach (AnimationState animState in animation)
		{
			animState.speed = 0.001f;
		}

		if (navi.isActiveAndEnabled)
		{
			navi.Stop();
		}
		yield return new WaitForSeconds (timeIce);
		
		foreach (AnimationState animState in animation)
		{
			animState.speed = 1.0f;
		}
		
		if (navi.isActiveAndEnabled)
		{
			navi.Resume();
		}

		IsIced = false;
		Invincible = false;
		
		ChangeState ();
	}
	
	/// <summary>
	/// Disables the collider so no further hits land and plays the death clip at half speed. For 2
	/// s it slides the body along -HitDirection by a step that shrinks 0.01 per tick; a step of 0.2
	/// moves about 2.1 units in total. It then leaves ZombieSpawnManager, spawns the death effect,
	/// and triggers a Dissolve component, adding one if a dissolve shader exists, or otherwise
	/// destroys the object after 1 s.
	/// </summary>
	private IEnumerator Died(float nuckLength = 0.1f) {
			
		IsDieState = true;
		
		
		foreach (AnimationState animState in animation)
		{
			animState.speed = 1.0f;
		}
		
		if (null != collider)
		{
			collider.enabled = false;
		}
		
		State = eBossState.Die;
		
		
		if (navi.isActiveAndEnabled)
		{
			navi.Stop();
		}
		
		
		AnimationState dieMotion = CrossPlay (Die.name, 0.1f);
		dieMotion.speed = 0.5f;
		
		float nextTime = Time.time + 2.0f;
		
		float size = nuckLength;
        
		while (Time.time < nextTime)
		{
			transform.position -= HitDirection * size;
			
			yield return new WaitForSeconds (0.01f);
			
			size -= 0.01f;
			
			if (size < 0)
			{
				size = 0;
			}
		}
		
		if(MonoSingletone<ZombieSpawnManager>.Instance != null) {
			MonoSingletone<ZombieSpawnManager>.Instance.Remove(this);
		}
		
		{
			GameObject kObjPrefab = MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Effect/deadeffect");
			if (kObjPrefab)
			{
				GameObject kObjEffect = Instantiate( kObjPrefab, transform.position, Quaternion.identity) as GameObject;     
			}
		}

		Dissolve kCom = gameObject.GetComponent<Dissolve>();
		if (null == kCom &&
			null != AMoviePlayer.R().DissolveShader)
		{
			kCom = gameObject.AddComponent<Dissolve>();
		}
		if( null != kCom )
			kCom.TriggerDissolve();
		else
		{  			        
			yield return new WaitForSeconds (1.0f);
			Destroy (gameObject);
		}
	}
	
	/// <summary>
	/// An interrupted RangeAttack starts over. Any other state resumes with MoveToRange, which
	/// falls through to Patrol when there is no target.
	/// </summary>
	public void ChangeState() {
		StopAllCoroutines();
		
		if (State == eBossState.RangeAttack)
		{
			StartCoroutine (RangeAttack());
		}
		else 
		{
			StartCoroutine (MoveToRange(true));
		}
	}
	
	/// <summary>
	/// Treats the damage as an UpperBody hit, so it counts only if damageRatio has an UpperBody
	/// entry.
	/// </summary>
	private void ApplyDamage(DamageInfo info) {
		GetDamage (HitPoint.eHitPoint.UpperBody, info);
	}
	
	/// <summary>
	/// Reacts only when the removed object is the current target, and does nothing once the zombie
	/// is dying.
	/// </summary>
	public override void RemoveZombie(GameObject objPlayer)
	{
		if (IsDieState)
		{
			return;
		}
		
		if (Target == objPlayer)
		{
			StopAllCoroutines();
			
			Target = null;
			
			StartCoroutine (Patrol());
		}
	}
	/// <summary>
	/// Zeroing Health keeps the move coroutines from restarting the chain while Died runs.
	/// </summary>
	public override void PerforceDie()
	{
		Health = 0;
		Invincible = false;
		InvinciblieBuffTime = Time.time;
		audioDeath.PlayOneShot (1.0f);

		
		StopAllCoroutines();
		StartCoroutine (Died(0.1f));
	}
	public override void IcedState (float timeIce) {
		if (State == eBossState.Die)
		{
			return;
		}
		StopAllCoroutines();
		StartCoroutine (Iced (timeIce));
	}
	
	/// <summary>
	/// Heals by damage.Damage and clamps the result to between 0 and OriginalHealth, so 80 of 100
	/// healed by 50 ends at 100.
	/// </summary>
	public override void GetHealth (HitPoint.eHitPoint hitPoint, DamageInfo damage) {
		Health += damage.Damage;
		Health = Mathf.Clamp (Health, 0, OriginalHealth);		
		
		
		UISingletone<DamageShow>.Instance.PlayOne (damage.Damage, transform.position + Vector3.up * (navi.height - 0.3f), hitPoint, false);
	}
	
	/// <summary>
	/// A hit counts only when its Team is -1 or equals this zombie's Team. It is dropped while
	/// dead, inside the InvinciblieBuffTime window, or while Invincible. Only hit points listed in
	/// damageRatio change Health, through PlayerAbility's result damage with Defense clamped to 0
	/// to 0.9.
	/// </summary>
	public override void GetDamage (HitPoint.eHitPoint hitPoint, DamageInfo damage) {
        float distanceNuck = 0.1f;

		if(damage.Team != -1 && damage.Team != Team)
		{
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
		
		if (Invincible)
		{
			return;
		}
		
		eleHitRatio ratio = damageRatio.Find(delegate(eleHitRatio data) { return data.positionHit == hitPoint; });
		if (ratio != null)
		{
			MonoSingletone<PlayInformation>.Instance.Shot(hitPoint);

            Defense = Mathf.Clamp(Defense, 0.0f, 0.9f);
            int resultDamage = MonoSingletone<PlayerAbility>.Instance.GetResultDamage(damage, ratio, Defense);
			Health -= resultDamage;
			
			// On a lethal hit, knockback defaults to 0.1, or 0.2 for shotguns, and any positive
			// DistanceNuck overrides both. Setting State to Die here routes the branches below to
			// Died.
			if (Health <= 0)
			{
				if (damage.IsShotgun)
				{
					distanceNuck = 0.2f;
				}
				
				if (damage.DistanceNuck > 0.0f)
				{
					distanceNuck = damage.DistanceNuck;
				}
				HitDirection = damage.NuckDirection.normalized;
				
				State = eBossState.Die;
				MonoSingletone<PlayInformation>.Instance.WeaponKill(damage.WeaponType, hitPoint);
			}
			
			// A lethal hit has already set State to Die, so only a survivor in a melee stage is
			// interrupted by these heavy weapons.
			if (State == eBossState.MoveMelee || State == eBossState.MeleeAttack || State == eBossState.HardMeleeAttack)
			{
				if (damage.WeaponType == WeaponScript.WeaponType.Barrel || damage.WeaponType == WeaponScript.WeaponType.ShotGun || damage.WeaponType == WeaponScript.WeaponType.RPG)
				{
					StopAllCoroutines();
					StartCoroutine (CancelStrucked());
				}
			}
			
			if (State == eBossState.Die)
			{
				audioDeath.PlayOneShot(1.0f);
			}
			else
			{
				audioStruck.PlayOneShot (1.0f);
			}
			
			UISingletone<DamageShow>.Instance.PlayOne (-resultDamage, damage.HitPoint, hitPoint, damage.IsCritical);
			UISingletone<DamageShow>.Instance.PlayHpOne (this);
		}
		
		// This runs even when no damageRatio entry matched, so an idle zombie still flinches.
		// Every branch starts Died on a lethal hit, while iced or casting zombies skip the
		// Strucked reaction.
		if (IsIced)
		{
			Invincible = false;
			if (State == eBossState.Die)
			{
				StopAllCoroutines();
				StartCoroutine (Died(distanceNuck));
			}
		}
		else if (IsCasting)
		{
			if (State == eBossState.Die)
			{
				StopAllCoroutines();
				StartCoroutine (Died(distanceNuck));
			}
			
			StartCoroutine (InvincibleDelay());
		}
		else
		{		
			if (State == eBossState.Die)
			{
				StopAllCoroutines();
				StartCoroutine (Died(distanceNuck));
			}
			else if (CurrentPlayName == Idle.name)
			{
				StartCoroutine (InvincibleDelay());
				StartCoroutine (Strucked());
			}
		}
	}
}
