/*
 * A ranged enemy that idles until an opposing-team object comes close, turns to face it, fires a
 * burst of projectiles and then goes back to watching. Behaviour is a chain of coroutines: each
 * phase ends with StopAllCoroutines and starts the next, so normally one phase runs at a time,
 * cycling Patrol, RangeAttack, Patrol. State records the current phase so ChangeState can restart
 * the matching coroutine after an interruption such as ice. GetDamage can break the chain at any
 * point by starting Died or CancelStrucked. Awake must run first because it registers the clips
 * and caches navi and collider, which every later phase uses.
 */
using UnityEngine;
using System.Collections;
using AdvancedInspector;
using System.Collections.Generic;

[AdvancedInspector.AdvancedInspector]
public class ZombieGunAttackerSentry : ZombieBase
{
	[Inspect]
	new public AnimationClip Walking;
	[Inspect]
	public AnimationClip Running;
	[Inspect]
	public AnimationClip Die;
	[Inspect]
	public AnimationClip Attack;
	[Inspect]
	public AnimationClip HardAttack;
	[Inspect]
	new public AnimationClip Idle;
	[Inspect]
	new public AnimationClip Struck;
	[Inspect]
	public AnimationClip AttackRange;
	[Inspect]
	public ZombieBase.ZombieType ZombieKind;
	[Inspect]
	new public float MoveSpeed = 1.0f;
	[Inspect]
	public float ProjectileSpeed = 1.0f;
	[Inspect]
	public float AttakAfterDelay = 1.0f;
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
	[Inspect]
	public Transform RangePoint;
	[Inspect]
	public GameObject RangeEffect;
	[Inspect]
	public int AttackCount;
	[Inspect]
	public float AttackRate;
	[Inspect]
	public Transform BuffPoint;
	[Inspect]
	public float BuffStartTime;
    [Inspect]
    public AudioClip audioSpawn = null;
    [Inspect]
    public AudioClip audioStruck = null;
    [Inspect]
    public AudioClip audioDeath = null;
    [Inspect]
    public AudioClip audioAttack = null;

    [Inspect]
    public List<bool> RangeAttackFlag = new List<bool>(new bool[] { true, true, true, true });

    [Inspect]
    public List<eleHitRatio> damageRatio = new List<eleHitRatio>(new eleHitRatio[] { });

	[Inspect]
	public List<int> DiedCreateZombies = new List<int>();

	/// <summary>
	/// Set in Awake, so ElapsedTime counts seconds since this enemy woke.
	/// </summary>
	float startTime = 0.0f;
	public float ElapsedTime { get { return Time.time - startTime; } }

	public bool IsIced { get; set; }
	public bool IsCasting { get; set; }
	public bool Invincible { get; set; }
	public float InvinciblieBuffTime { get; set; }
	public Vector3 HitDirection { get; set; }
	public List<Transform> BossPositions { get; set; }
	int lastPositionIndex { get; set; }

	[Inspect]
	public float RangeAttackLength = 4.0f;
	[Inspect]
	public Vector3 RangePosition;

	Collider collider;

	float TargetHeight;


	/// <summary>
	/// Scale multiplies the current scale, so applying a row twice compounds it. OriginalHealth is
	/// reset from the difficulty-adjusted health because GetHealth clamps healing to it.
	/// </summary>
	public override void ApplyTableData(MonsterTable.Monster data)
	{
		this.transform.localScale = this.transform.localScale * data.Scale;
		// Always four entries, one per DiedCreate column of the row.
		this.DiedCreateZombies = new List<int>(new int[] { data.DiedCreate1, data.DiedCreate2, data.DiedCreate3, data.DiedCreate4 });
		Health = PlayInformation.Instance.GetHealthByStageDiffcult(data.Health);
		OriginalHealth = Health;
		Damage = PlayInformation.Instance.GetDamageByStageDiffcult(data.Damage);
		Level = data.Level;

	}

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
	};
	/// <summary>
	/// Drives ChangeState and guards GetDamage and IcedState; Die makes both of those return early.
	/// </summary>
	eBossState State = eBossState.Patrol;
	[Inspect]
	public bool isNavigation = false;
	/// <summary>
	/// When the agent is disabled nothing changes, not even isNavigation.
	/// </summary>
	public override void NavigationPlay(bool isPlay)
	{
		if (this.navi.enabled)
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
	/// Tag and layer are set before the HitPoint check, so a repeat call reapplies them but adds no
	/// second HitPoint or collider. The collider shape depends on the hit type; the enum's zero
	/// value gets the small box.
	/// </summary>
	void AttachCollider(List<Transform> listTrans, string name, HitPoint.eHitPoint hitType)
	{

		Transform findData = listTrans.Find(data => data.name == name);
		if (findData != null)
		{

			findData.gameObject.tag = "SkinZombie";
			findData.gameObject.layer = LayerMask.NameToLayer("HitPoint");
			if (findData.gameObject.GetComponent<HitPoint>() != null)
				return;
			HitPoint myPoint = findData.gameObject.AddComponent<HitPoint>();
			myPoint.objectZombie = this;
			myPoint.typeHit = hitType;
			if (hitType == HitPoint.eHitPoint.LowerBody)
			{
				SphereCollider col = findData.gameObject.AddComponent<SphereCollider>();
				col.radius = 0.3f;
			}
			if (hitType == HitPoint.eHitPoint.UpperBody)
			{
				BoxCollider col = findData.gameObject.AddComponent<BoxCollider>();

				col.center = new Vector3(-0.09f, 0.03f, 0f);
				col.size = new Vector3(0.63f, 0.41f, 0.43f);
			}
			if (hitType == 0)
			{
				BoxCollider col = findData.gameObject.AddComponent<BoxCollider>();
				col.center = new Vector3(-0.1f, 0.0f, 0f);
				col.size = new Vector3(0.22f, 0.20f, 0.20f);
			}
		}
	}

	/// <summary>
	/// Inspector button that wires the calves, spine and head bones of the rig; bones missing by
	/// name are skipped silently.
	/// </summary>
	[Inspect]
	void AddDefaultCollider()
	{

		List<Transform> listTrans = new List<Transform>(GetComponentsInChildren<Transform>(true));
		//Left Leg
		AttachCollider(listTrans, "Bip01 L Calf", HitPoint.eHitPoint.LowerBody);
		AttachCollider(listTrans, "Bip01 R Calf", HitPoint.eHitPoint.LowerBody);
		AttachCollider(listTrans, "Bip01 Spine1", HitPoint.eHitPoint.UpperBody);
		AttachCollider(listTrans, "Bip01 Head", HitPoint.eHitPoint.Head);

	}
	void Awake()
	{
        animation = this.GetComponent<Animation>();
        animation.AddClip(Walking, Walking.name);
        animation.AddClip(Running, Running.name);
        animation.AddClip(Attack, Attack.name);
        animation.AddClip(Die, Die.name);
        animation.AddClip(Idle, Idle.name);
        animation.AddClip(Struck, Struck.name);
        // Idle, walk and run loop; attack, struck and die use ClampForever so they hold their last
        // frame until another clip is cross-faded in.
        animation[Idle.name].wrapMode = WrapMode.Loop;
        animation[Attack.name].wrapMode = WrapMode.ClampForever;
        animation[Struck.name].wrapMode = WrapMode.ClampForever;
        animation[Die.name].wrapMode = WrapMode.ClampForever;
        animation[Walking.name].wrapMode = WrapMode.Loop;
        animation[Running.name].wrapMode = WrapMode.Loop;

        if (AttackRange != null)
        {
            animation[AttackRange.name].wrapMode = WrapMode.ClampForever;
        }

        navi = this.GetComponent<NavMeshAgent>();
        collider = this.GetComponent<Collider>();
        LifeTime = 500.0f;
        OriginalHealth = Health;
        startTime = Time.time;
        // Equal to the start time, so the Time.time < InvinciblieBuffTime check in GetDamage
        // passes at once and damage is accepted from the first frame.
        InvinciblieBuffTime = startTime;
        // High acceleration makes the agent reach its speed almost immediately when resumed.
        navi.acceleration = 300.0f;

        GameObject buffSystemOjb = new GameObject("BuffSysem");
        buffSystemOjb.transform.parent = this.transform;

    }

	void Start()
	{
		if (audioSpawn != null)
		{
			MonoSingletone<AudioPlayer>.Instance.PlayOneShot(audioSpawn, 1.0f);
		}
		StartCoroutine(Patrol());
	}

	public float TargetLength { get { return Vector3.SqrMagnitude(Target.transform.position - this.transform.position); } }

	/// <summary>
	/// Entry phase and the phase every attack returns to: clears the target, idles with navigation
	/// stopped, waits out IsStartPause, then polls every 0.2 s for the closest object of team 1 -
	/// Team.
	/// </summary>
	IEnumerator Patrol()
	{
		Target = null;
		CrossPlay(Idle.name, 0.2f);
		State = eBossState.Patrol;
		NavigationPlay(false);
		while (IsStartPause)
		{
			yield return new WaitForSeconds(0.1f);
		}
		while (Target == null)
		{
            GameObject findData = MonoSingletone<ZombieSpawnManager>.Instance.FindTeamOneClose(1 - Team, this.transform.position);
			if (findData != null)
			{
				// Squared distance is compared with RangeAttackLength as it stands, so with the
				// default 4 a target is taken only within 2 units.
				if ((findData.transform.position - this.transform.position).sqrMagnitude < RangeAttackLength)
				{
					Target = findData;
					CapsuleCollider collider = Target.GetComponent<CapsuleCollider>();
					if (collider != null)
					{
						// Aim offset used by CreateRangeEffect; for a capsule 1.0 high this is
						// 0.8, so shots aim 0.64 below the target's pivot.
						TargetHeight = 1.8f - collider.height;
					}
					else
					{
						TargetHeight = 0f;
					}
				}
			}

			yield return new WaitForSeconds(0.2f);
		}

		// Stops this coroutine together with any leftover ones before the attack takes over.
		StopAllCoroutines();
		StartCoroutine(RangeAttack());
	}

	/// <summary>
	/// ApplySpeed is the scaled moveSpeed (70 with MoveSpeed 1 gives 70); the clip always plays at
	/// speed 1 and the speed argument is not read.
	/// </summary>
	public void PlaySpeed(string name, float moveSpeed, float speed = 1.0f, float fadRatio = 0.2f)
	{
		ApplySpeed = moveSpeed * MoveSpeed;
		AnimationState anim = CrossPlay(name, fadRatio);
		anim.speed = 1.0f;
	}

	/// <summary>
	/// Same approach as MoveToRange, but re-enables the agent, recomputes RangePosition every step
	/// and checks lifeTime inside the loop.
	/// </summary>
	IEnumerator MoveToRangeStart(bool isRun)
	{
		PlaySpeed(Walking.name, 100.0f, 1.0f, 0.2f);
		// Point RangeAttackLength short of the target on the line toward this enemy: target at
		// (10,0,0), self at origin, length 4 gives (6,0,0).
		RangePosition = Target.transform.position - (Target.transform.position - this.transform.position).normalized * RangeAttackLength;
		navi.enabled = true;
		navi.SetDestination(RangePosition);
		navi.angularSpeed = TurnSpeed;
		navi.Resume();


		while (Vector3.SqrMagnitude(RangePosition - this.transform.position) > 6.0f)
		{
			RangePosition = Target.transform.position - (Target.transform.position - this.transform.position).normalized * RangeAttackLength;

			if (Time.time > lifeTime)
			{
				PerforceDie();
			}

			RotateToward();
			yield return new WaitForSeconds(0.01f);
		}

		CrossPlay(Idle.name, 0.4f);
		yield return new WaitForSeconds(0.1f);

		StopAllCoroutines();
		StartCoroutine(RangeAttack());
	}


	/// <summary>
	/// Reached from ChangeState or CancelStrucked. RangePosition is fixed once here; the loop only
	/// turns toward the target until within about 2.24 units (squared distance 5) of that point,
	/// then attacks.
	/// </summary>
	IEnumerator MoveToRange(bool isRun)
	{
		State = eBossState.MoveRange;

		PlaySpeed(Walking.name, 70.0f, 1.0f, 0.2f);

		RangePosition = Target.transform.position - (Target.transform.position - this.transform.position).normalized * RangeAttackLength;

		if (navi.isActiveAndEnabled)
		{
			navi.SetDestination(RangePosition);
			navi.angularSpeed = TurnSpeed;
			navi.Resume();
		}


		while (Vector3.SqrMagnitude(RangePosition - this.transform.position) > 5.0f)
		{
			float length = Vector3.SqrMagnitude(RangePosition - this.transform.position);
			RotateToward();
			yield return new WaitForSeconds(0.01f);

			// Past lifeTime the enemy is killed instead of continuing to walk.
			if (Time.time > lifeTime)
			{
				PerforceDie();
			}
		}
		StopAllCoroutines();
		StartCoroutine(RangeAttack());
	}


	/// <summary>
	/// The projectile is rotated toward the target lowered by 80% of TargetHeight. TargetProjectile
	/// and Bullet are each configured only when the prefab carries them; a prefab may have both,
	/// one or neither.
	/// </summary>
	public GameObject CreateRangeEffect(float length, Vector3 target)
	{
		GameObject Obj = Instantiate(RangeEffect, RangePoint.position, Quaternion.LookRotation(target + Vector3.down * (TargetHeight * 0.8f) - this.transform.position)) as GameObject;
		TargetProjectile projectile = Obj.GetComponent<TargetProjectile>();
		if (projectile != null)
		{
			projectile.Target = Target;
			// With length 3 and ProjectileSpeed 1 this gives 3; faster projectiles get a
			// proportionally shorter Length.
			projectile.Length = length / ProjectileSpeed;
			projectile.Damage = Damage;
		}

		Bullet bullet = Obj.GetComponent<Bullet>();
		if (bullet != null)
		{
			bullet.ratCritical = 0.5f;
			bullet.doDamage = true;
			bullet.damage = Damage;
			bullet.lifeDistance = 50.0f;
			bullet.WeaponType = WeaponScript.WeaponType.Rifle;
		}

		return Obj;
	}

	/// <summary>
	/// Stops the agent, turns until RotateToward reports about 11.5 degrees or less of misalignment
	/// (dot 0.98), then fires at the position the target had at that moment, not a tracked one.
	/// </summary>
	IEnumerator RangeAttack()
	{
		State = eBossState.RangeAttack;
		if (navi.isActiveAndEnabled)
		{
			navi.Stop();
		}

		while (RotateToward() < 0.98f)
		{
			yield return new WaitForSeconds(0.01f);
		}

		Vector3 TargetPosition = Target.transform.position;
		float motionSpeed = 0.7f * MoveSpeed;

		// Playback rate is 70% of MoveSpeed but never below 0.5.
		motionSpeed = motionSpeed < 0.5f ? 0.5f : motionSpeed;
		AnimationState attack = CrossPlay(AttackRange.name, 0.2f);
		attack.speed = motionSpeed;
		AudioPlayerExtension.PlayOneShot(audioAttack, 1.0f);
		// Real duration of the clip at that rate minus 0.1 s; a 1.5 s clip at 0.7 gives about 2.04
		// s.
		float motlength = animation[AttackRange.name].length / motionSpeed - 0.1f;
		yield return new WaitForSeconds(motlength * 0.2f);

		// Timing is a fraction of motlength: 20% wind-up, AttackRate per shot, then the rest of
		// 80%. With 3 shots at rate 0.1 and motlength 2.04 s, shots leave at 0.41, 0.61 and 0.82 s
		// and the clip ends near 2.04 s.
		for (int i = 0; i < AttackCount; ++i)
		{
			CreateRangeEffect(3.0f, TargetPosition);
			yield return new WaitForSeconds(motlength * AttackRate);
		}
		yield return new WaitForSeconds(motlength * (0.8f - AttackRate * AttackCount));
		CrossPlay(Idle.name, 0.2f);
		yield return new WaitForSeconds(AttakAfterDelay);
		StopAllCoroutines();

		// lifeTime is checked only after a full volley, so an enemy never dies of age mid-burst.
		if (Time.time > lifeTime)
		{
			PerforceDie();
		}
		else
		{
			StartCoroutine(Patrol());
		}
	}


	/// <summary>
	/// Turns by at most 0.1 × TurnSpeed degrees per call on the horizontal plane only, and returns
	/// the cosine between facing and target direction: 1 when facing it, 0 at right angles.
	/// </summary>
	public float RotateToward()
	{
		Vector3 direction = Target.transform.position - this.transform.position;
		direction.y = 0.0f;
		this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, Quaternion.LookRotation(direction), 0.099999994f * TurnSpeed);
		direction.Normalize();

		return Vector3.Dot(this.transform.forward, direction);
	}

	IEnumerator InvincibleDelay()
	{
		yield return new WaitForSeconds(0.1f);
		Invincible = false;
	}

	/// <summary>
	/// Runs alongside the current phase without stopping it. After 0.3 s it returns to idle only if
	/// the struck clip is still playing, so a clip started meanwhile is not overridden.
	/// </summary>
	IEnumerator Strucked()
	{
		CrossPlay(Struck.name, 0.1f);
		yield return new WaitForSeconds(0.3f);

		if (CurrentPlayName == Struck.name)
			CrossPlay(Idle.name, 0.2f);
	}

	/// <summary>
	/// Unlike Strucked this is started after StopAllCoroutines, so it ends by restarting the
	/// approach with MoveToRange.
	/// </summary>
	IEnumerator CancelStrucked()
	{
		CrossPlay(Struck.name, 0.1f);
		yield return new WaitForSeconds(0.3f);
		if (CurrentPlayName == Struck.name)
			CrossPlay(Idle.name, 0.2f);
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(MoveToRange(true));
	}


	/// <summary>
	/// Freezes all animation states at speed 0.001 and halts the agent. Afterwards every state is
	/// reset to 1.0 and ChangeState restarts the phase from its beginning, so an interrupted volley
	/// starts over.
	/// </summary>
	IEnumerator Iced(float timeIce)
	{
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

		yield return new WaitForSeconds(timeIce);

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
		ChangeState();
	}

	/// <summary>
	/// Dissolve is added only when a dissolve shader is available. The body slides against
	/// HitDirection by a step shrinking 0.01 each tick, so nuckLength 0.1 moves it 0.1 + 0.09 + … +
	/// 0.01 = 0.55 units, then it lies still for the rest of the 2 s.
	/// </summary>
	IEnumerator Died(float nuckLength = 0.1f)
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
			animState.speed = 1.0f;
		if (collider != null)
			collider.enabled = false;
		if (navi.isActiveAndEnabled)
		{
			navi.Stop();
		}
		AnimationState dieMotion = CrossPlay(Die.name, 0.1f);
		dieMotion.speed = 0.5f;
		float nextTime = Time.time + 2.0f;
		float size = nuckLength;

		while (Time.time < nextTime)
		{
			this.transform.position -= HitDirection * size;
			yield return new WaitForSeconds(0.01f);
			size -= 0.01f;
			if (size < 0.0f)
			{
				size = 0f;
			}
		}
		if (MonoSingletone<ZombieSpawnManager>.Instance != null)
		{
			MonoSingletone<ZombieSpawnManager>.Instance.Remove(this);
		}

		GameObject kObjPrefab = MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Effect/deadeffect");
		if (kObjPrefab)
		{
			GameObject kObjEffect = Instantiate(kObjPrefab, transform.position, Quaternion.identity) as GameObject;
		}

		// Only without a Dissolve component does this coroutine destroy the object itself, one
		// second after the death effect.
		if (null == kCom)
		{
		    yield return new WaitForSeconds(1.0f);
		    Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Patrol and RangeAttack restart themselves; every other state falls back to MoveToRange.
	/// </summary>
	public void ChangeState()
	{
		StopAllCoroutines();
		if (State == eBossState.Patrol)
		{
			StartCoroutine(Patrol());
		}
		else if (State == eBossState.RangeAttack)
		{
			StartCoroutine(RangeAttack());
		}
		else
		{
			StartCoroutine(MoveToRange(true));
		}
	}

	/// <summary>
	/// Any DamageInfo arriving here is treated as an upper-body hit.
	/// </summary>
	void ApplyDamage(DamageInfo info)
	{
		GetDamage(HitPoint.eHitPoint.UpperBody, info);
	}
	/// <summary>
	/// Drops the target and returns to Patrol only when the removed object is the current target;
	/// ignored after death.
	/// </summary>
	public override void RemoveZombie(GameObject objPlayer)
	{
		if (IsDieState)
			return;
		if (Target == objPlayer)
		{
			StopAllCoroutines();
			Target = null;
			StartCoroutine(Patrol());
		}
	}

	/// <summary>
	/// Kills regardless of health or invincibility, with the small default knockback of 0.1.
	/// </summary>
	public override void PerforceDie()
	{
		Health = 0;
		Invincible = false;
		InvinciblieBuffTime = Time.time;
		AudioPlayerExtension.PlayOneShot(audioDeath, 1.0f);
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
	/// Adds damage.Damage as healing, clamped to 0..OriginalHealth; the number is shown 0.3 below
	/// the agent's height.
	/// </summary>
	public override void GetHealth(HitPoint.eHitPoint hitPoint, DamageInfo damage)
	{
		Health += damage.Damage;
		Health = Mathf.Clamp(Health, 0, OriginalHealth);
		UISingletone<DamageShow>.Instance.PlayOne(damage.Damage, this.transform.position + Vector3.up * (navi.height - 0.3f), hitPoint, false);
	}

	/// <summary>
	/// Applies only damage whose Team is -1 or equals this Team. Health changes only when
	/// damageRatio has an entry for the hit point; without one the reaction branches below still
	/// run.
	/// </summary>
	public override void GetDamage(HitPoint.eHitPoint hitPoint, DamageInfo damage)
	{
		float ice = 0.1f;
		if (damage.Team != -1 && damage.Team != Team)
		{
			return;
		}
		if (State == eBossState.Die)
			return;
		if (Time.time < InvinciblieBuffTime)
			return;
		if (Invincible)
			return;

		eleHitRatio findRatio = damageRatio.Find(data => data.positionHit == hitPoint);
		if (findRatio != null)
		{
			MonoSingletone<PlayInformation>.Instance.Shot(hitPoint);
			// Defense is clamped in place, so out-of-range inspector values are corrected
			// permanently on the first hit.
			Defense = Mathf.Clamp(Defense, 0.0f, 0.9f);
			int totalDamage = MonoSingletone<PlayerAbility>.Instance.GetResultDamage(damage, findRatio, Defense);
			Health -= totalDamage;
			if (Health <= 0)
			{
				// ice is passed to Died as the knockback step: 0.1 by default, 0.2 for shotguns,
				// and DistanceNuck when positive, which takes precedence.
				if (damage.IsShotgun)
				{
					ice = 0.2f;
				}
				if (damage.DistanceNuck > 0.0f)
				{
					ice = damage.DistanceNuck;
				}
                HitDirection = damage.NuckDirection.normalized;

				State = eBossState.Die;
				MonoSingletone<PlayInformation>.Instance.WeaponKill(damage.WeaponType, hitPoint);
			}

			if (State == eBossState.MoveMelee || State == eBossState.MeleeAttack || State == eBossState.HardMeleeAttack)
			{

				if (damage.WeaponType == WeaponScript.WeaponType.Barrel
                     || damage.WeaponType == WeaponScript.WeaponType.ShotGun
					 || damage.WeaponType == WeaponScript.WeaponType.RPG
                   )
				{
					StopAllCoroutines();
					StartCoroutine(CancelStrucked());
				}
			}
			if (State == eBossState.Die)
			{
				AudioPlayerExtension.PlayOneShot(audioDeath, 1.0f);
			}
			else
			{
				AudioPlayerExtension.PlayOneShot(audioStruck, 1.0f);
			}

			UISingletone<DamageShow>.Instance.PlayOne(-totalDamage, damage.HitPoint, hitPoint, damage.IsCritical);
			UISingletone<DamageShow>.Instance.PlayHpOne(this);
		}

		// Whether iced, casting or neither, a killed enemy starts Died. Only the non-iced branches
		// start InvincibleDelay, and the struck reaction plays only while the enemy is idling.
		if (IsIced)
		{
			Invincible = false;
			if (State == eBossState.Die)
			{
				StopAllCoroutines();
				StartCoroutine(Died(ice));
			}

		}
		else if (IsCasting)
		{
			if (State == eBossState.Die)
			{
				StopAllCoroutines();
				StartCoroutine(Died(ice));
			}
			StartCoroutine(InvincibleDelay());
		}
		else
		{
			if (State == eBossState.Die)
			{
				StopAllCoroutines();
				StartCoroutine(Died(ice));
			}
			else if (CurrentPlayName == Idle.name)
			{
				StartCoroutine(InvincibleDelay());
				StartCoroutine(Strucked());
			}

		}
	}

}
