/*
 * Runs a small enemy's life as a chain of coroutines, where each state ends with StopAllCoroutines
 * and starts the next one. Start loads the shared boss positions and begins Patrol, which waits
 * for an opposing target. From there the chain runs MoveToRangeStart, which is a grow-in approach,
 * then MoveToRange, then repeated RangeAttack. GetDamage, IcedState, PerforceDie and RemoveZombie
 * break into this chain by stopping it and starting Strucked, Iced, Died or Patrol. The State
 * field, the Invincible flag and InvinciblieBuffTime decide whether hits land.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine;

[AdvancedInspector]
public class ZombieAracrotosBaby : ZombieBase
{
	public enum eBossState
	{
		Patrol = 0,
		MoveRange = 1,
		MoveMelee = 2,
		RangeAttack = 3,
		MeleeAttack = 4,
		Struck = 5,
		Die = 6,
		In = 7
	}

	[Inspect]
	public int GiveExp = 10;

	[Inspect]
	public int GiveGold = 50;

	private float startTime;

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
	public ZombieType ZombieKind;

	[Inspect]
	public float Speed;

	[Inspect]
	public float TurnSpeed;

	[Inspect]
	public float StruckedTime;

	[Inspect]
	public float Defense = 0f;

	[Inspect]
	public float MotionSpeed;

	[Inspect]
	public float AttakAfterDelay;

	[Inspect]
	public int Damage;

	[Inspect]
	public int Level;

	[Inspect]
	public List<eleHitRatio> damageRatio = new List<eleHitRatio>();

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
	public float RangeAttackLength = 24f;

	[Inspect]
	public float MeleeAttackLength = 12f;

	[Inspect]
	public AudioClip audioSpawn;

	[Inspect]
	public AudioClip audioStruck;

	[Inspect]
	public AudioClip audioDeath;

	[Inspect]
	public AudioClip audioAttack;

	[Inspect]
	public Vector3 RangePosition = Vector3.zero;

	private Collider collider;

	public List<Transform> BossMeleePositions = new List<Transform>();

	public List<Transform> BossRangePositions = new List<Transform>();

	private eBossState State;

	[Inspect]
	public bool isNavigation;

	public float ElapsedTime
	{
		get
		{
			return Time.time - startTime;
		}
	}

	/// <summary>
	/// Set only by Iced. While it is true, GetDamage skips the Struck reaction because the
	/// animations are frozen.
	/// </summary>
	public bool IsIced { get; set; }

	public bool IsCasting { get; set; }

	public bool Invincible { get; set; }

	/// <summary>
	/// GetDamage rejects hits while Time.time is below this value. Awake sets it to the spawn time,
	/// so no grace period applies unless something raises it.
	/// </summary>
	public float InvinciblieBuffTime { get; set; }

	public Vector3 HitDirection { get; set; }

	public List<Transform> BossPositions { get; set; }

	/// <summary>
	/// This value starts at 0, so the first pick in MoveToRangeSpeed avoids index 0 whenever there
	/// is more than one position.
	/// </summary>
	private int lastPositionIndex { get; set; }

	public override void ApplyTableData(MonsterTable.Monster data)
	{
		base.transform.localScale = base.transform.localScale * data.Scale;
		// The melee reach grows by twice the table scale. For example, a Scale of 1.5 turns the
		// default 12 into 12 × 3 = 36.
		MeleeAttackLength *= data.Scale * 2f;
		Speed = data.Speed;
		Health = MonoSingletone<PlayInformation>.Instance.GetHealthByStageDiffcult(data.Health);
		OriginalHealth = Health;
		Damage = MonoSingletone<PlayInformation>.Instance.GetDamageByStageDiffcult(data.Damage);
		Level = data.Level;
	}

	public override void NavigationPlay(bool isPlay)
	{
		// When the agent is disabled, nothing changes, and isNavigation keeps its old value.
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

	private void AttachCollider(List<Transform> listTrans, string name, HitPoint.eHitPoint hitType)
	{
		// Matches the bone name exactly. A missing bone leaves the hierarchy unchanged.
		Transform transform = listTrans.Find((Transform data) => data.name == name);
		if (!(transform != null))
		{
			return;
		}
		transform.gameObject.tag = "SkinZombie";
		transform.gameObject.layer = LayerMask.NameToLayer("HitPoint");
		// The tag and layer are set again on each call, but the HitPoint and its collider are
		// added only once. This makes repeated calls harmless.
		if (transform.gameObject.GetComponent<HitPoint>() != null)
		{
			return;
		}
		HitPoint hitPoint = transform.gameObject.AddComponent<HitPoint>();
		hitPoint.objectZombie = this;
		hitPoint.typeHit = hitType;
		if (hitType == HitPoint.eHitPoint.LowerBody)
		{
			SphereCollider sphereCollider = transform.gameObject.AddComponent<SphereCollider>();
			sphereCollider.radius = 0.3f;
		}
		if (hitType == HitPoint.eHitPoint.UpperBody)
		{
			BoxCollider boxCollider = transform.gameObject.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(-0.09f, 0.03f, 0f);
			boxCollider.size = new Vector3(0.63f, 0.41f, 0.43f);
		}
		if (hitType == HitPoint.eHitPoint.Head)
		{
			BoxCollider boxCollider2 = transform.gameObject.AddComponent<BoxCollider>();
			boxCollider2.center = new Vector3(-0.1f, 0f, 0f);
			boxCollider2.size = new Vector3(0.22f, 0.2f, 0.2f);
		}
	}

	[Inspect]
	private void AddDefaultCollider()
	{
		// Inactive children are included, so the bones are found even if part of the rig is
		// disabled.
		List<Transform> list = new List<Transform>(GetComponentsInChildren<Transform>(true));
		AttachCollider(list, "Bip01 L Calf", HitPoint.eHitPoint.LowerBody);
		AttachCollider(list, "Bip01 R Calf", HitPoint.eHitPoint.LowerBody);
		AttachCollider(list, "Bip01 Spine1", HitPoint.eHitPoint.UpperBody);
		AttachCollider(list, "Bip01 Head", HitPoint.eHitPoint.Head);
	}

	private void Awake()
	{
		animation = GetComponent<Animation>();
		animation.AddClip(Walking, Walking.name);
		animation.AddClip(Running, Running.name);
		animation.AddClip(Attack, Attack.name);
		animation.AddClip(Die, Die.name);
		animation.AddClip(Idle, Idle.name);
		animation.AddClip(Struck, Struck.name);
		// Looping clips cycle for movement and idle. ClampForever holds the last frame of one-shot
		// clips, such as attack, struck and die, until another clip is cross-faded in.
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
		if (Casting != null)
		{
			animation[Casting.name].wrapMode = WrapMode.ClampForever;
		}
		navi = GetComponent<NavMeshAgent>();
		collider = GetComponent<Collider>();
		startTime = Time.time;
		InvinciblieBuffTime = startTime;
		navi.acceleration = 300f;
		OriginalHealth = Health;
		// Creates an empty child object under this enemy and keeps no reference to it.
		GameObject gameObject = new GameObject("BuffSysem");
		gameObject.transform.parent = base.transform;
	}

	private void Start()
	{
		if (audioSpawn != null)
		{
			MonoSingletone<AudioPlayer>.Instance.PlayOneShot(audioSpawn);
		}
		if (null != navi)
		{
			// The agent stays off for the scripted moves. Only MoveToRangeSpeed turns it back on.
			navi.enabled = false;
		}
		OriginalHealth = Health;
		BossPositions = MonoSingletone<ZombieSpawnManager>.Instance.BossPositionList;
		GetPositions();
		StartCoroutine(Patrol());
	}

	public void GetPositions()
	{
		// Each listed transform must carry a DummyPosition. Tags other than BossMelee and
		// BossRange go into neither list, and calling this again appends duplicates.
		foreach (Transform item in BossPositions)
		{
			DummyPosition component = item.gameObject.GetComponent<DummyPosition>();
			if (component.Tag == DummyPosition.DmyTag.BossMelee)
			{
				BossMeleePositions.Add(item);
			}
			if (component.Tag == DummyPosition.DmyTag.BossRange)
			{
				BossRangePositions.Add(item);
			}
		}
	}

	public float TargetLength
	{
		get
		{
			// Returns the squared distance, so any threshold compared with it must also be
			// squared.
			return Vector3.SqrMagnitude(Target.transform.position - base.transform.position);
		}
	}

	private IEnumerator Patrol()
	{
		CrossPlay(Idle.name, 0.2f);
		State = eBossState.Patrol;
		NavigationPlay(false);
		// Spins every 0.1 s until the pause flag clears. It then looks for the nearest member of
		// the other team, since 1 - Team maps team 0 to 1 and team 1 to 0.
		while (IsStartPause)
		{
			yield return new WaitForSeconds(0.1f);
		}
		while (Target == null)
		{
			GameObject findData = MonoSingletone<ZombieSpawnManager>.Instance.FindTeamOne(1 - Team, base.transform.position);
			if (findData != null)
			{
				Target = findData;
			}
			yield return new WaitForSeconds(0.1f);
		}
		StopAllCoroutines();
		StartCoroutine(MoveToRangeStart(true));
	}

	public void PlaySpeed(string name, float moveSpeed, float speed = 1f, float fadRatio = 0.2f)
	{
		ApplySpeed = moveSpeed;
		AnimationState animationState = CrossPlay(name, fadRatio);
		animationState.speed = 1f;
	}

	private IEnumerator MoveToRangeStart(bool isRun)
	{
		Invincible = true;
		navi.enabled = false;
		PlaySpeed(Walking.name, 30f, 1f, 0.2f);
		Vector3 orgScale = base.transform.localScale;
		Vector3 direction = (Target.transform.position - base.transform.position).normalized;
		// The approach point is 5 units straight toward the target, and the loop ends once the
		// enemy is within √5 ≈ 2.24 units of it.
		RangePosition = base.transform.position + direction * 5f;
		// The first delta is measured from the Awake time held in the startTime field. A long wait
		// in Patrol therefore makes the first step large, which is why fMove is capped at 5, the
		// full distance.
		float currentTime = startTime;
		float start = 0f;
		while (Vector3.SqrMagnitude(RangePosition - base.transform.position) > 5f)
		{
			float delta = Time.time - currentTime;
			currentTime = Time.time;
			// The scale factor rises at 2 per second and is clamped to 1, so the enemy grows from
			// nothing to full size over about 0.5 s while moving at 2.5 units per second.
			start += delta * 2f;
			start = ((!(start > 1f)) ? start : 1f);
			float fMove = delta * 2.5f;
			if (fMove >= 5f)
			{
				fMove = 5f;
			}
			base.transform.position += direction * fMove;
			base.transform.localScale = orgScale * start;
			RotateToward();
			yield return new WaitForSeconds(0.01f);
		}
		Invincible = false;
		StopAllCoroutines();
		StartCoroutine(MoveToRange(false));
	}

	private IEnumerator MoveToRange(bool isRun)
	{
		State = eBossState.MoveRange;
		if (isRun)
		{
			PlaySpeed(Running.name, 70f, 1f, 0.2f);
		}
		else
		{
			PlaySpeed(Walking.name, 30f, 1f, 0.2f);
		}
		// Picks a random 3D offset between 5.5 and 7 units long. Forcing x to be non-positive
		// keeps the new spot on the −x side of the enemy.
		Vector3 randVec = UnityEngine.Random.insideUnitSphere.normalized;
		randVec *= UnityEngine.Random.Range(5.5f, 7f);
		if (randVec.x > 0f)
		{
			randVec.x = 0f - randVec.x;
		}
		RangePosition = base.transform.position + randVec;
		float startTime = Time.time;
		float currentTime = startTime;
		Vector3 direction = (RangePosition - base.transform.position).normalized;
		while (Vector3.SqrMagnitude(RangePosition - base.transform.position) > 5f)
		{
			float delta = Time.time - currentTime;
			currentTime = Time.time;
			base.transform.position += direction * 5f * delta;
			RotateToward(RangePosition);
			// Stops early if another hit-point collider lies within 0.5 units ahead, so the enemy
			// does not walk into other enemies.
			if (Physics.Raycast(base.transform.position, direction, 0.5f, 1 << LayerMask.NameToLayer("HitPoint")))
			{
				break;
			}
			yield return new WaitForSeconds(0.01f);
		}
		StopAllCoroutines();
		StartCoroutine(RangeAttack());
	}

	private IEnumerator MoveToRangeSpeed(bool isRun)
	{
		State = eBossState.MoveRange;
		if (isRun)
		{
			PlaySpeed(Running.name, 200f, 3f, 0.2f);
		}
		else
		{
			PlaySpeed(Walking.name, 30f, 1f, 0.2f);
		}
		if (BossPositions.Count > 0)
		{
			int indexposition = UnityEngine.Random.Range(0, BossPositions.Count);
			// Rerolls until the index differs from the previous pick. The Count check stops this
			// from looping forever when only one position exists.
			while (indexposition == lastPositionIndex && BossPositions.Count > 1)
			{
				indexposition = UnityEngine.Random.Range(0, BossPositions.Count);
			}
			lastPositionIndex = indexposition;
			RangePosition = BossPositions[lastPositionIndex].position;
		}
		if (navi.enabled)
		{
			navi.Stop();
		}
		float StartTime = Time.time;
		Vector3 currentPosition = base.transform.position;
		navi.enabled = false;
		while (Time.time - StartTime < 0.5f)
		{
			RotateToward();
			// Moves in a straight line to the chosen position in exactly 0.5 s, with the agent
			// disabled so it does not fight the move.
			base.transform.position = Vector3.Lerp(currentPosition, RangePosition, (Time.time - StartTime) / 0.5f);
			yield return new WaitForEndOfFrame();
		}
		navi.enabled = true;
		StopAllCoroutines();
		StartCoroutine(RangeAttack());
	}

	public GameObject CreateRangeEffect(float length)
	{
		// The projectile needs a TargetProjectile component on the RangeEffect prefab. It receives
		// the current target, the given length and this enemy's scaled Damage.
		GameObject gameObject = UnityEngine.Object.Instantiate(RangeEffect, RangePoint.position, RangeEffect.transform.rotation) as GameObject;
		TargetProjectile component = gameObject.GetComponent<TargetProjectile>();
		component.Target = Target;
		component.Length = length;
		component.Damage = Damage;
		return gameObject;
	}

	private IEnumerator RangeAttack()
	{
		State = eBossState.RangeAttack;
		// Waits until the facing dot product reaches 0.98, which means within about 11.5° of the
		// target, before attacking.
		while (RotateToward(Target.transform.position) < 0.98f)
		{
			yield return new WaitForSeconds(0.01f);
		}
		AnimationState attack = CrossPlay(AttackRange.name, 0.2f);
		attack.speed = 0.7f;
		AudioPlayerExtension.PlayOneShot(audioAttack);
		// For example, a 2 s clip gives motlength = 2.6 − 0.2 = 2.4. The projectile spawns at 0.72
		// s, walking resumes at 2.16 s, and a 2 s pause follows.
		float motlength = animation[AttackRange.name].length * 1.3f - 0.2f;
		yield return new WaitForSeconds(motlength * 0.3f);
		CreateRangeEffect(3f);
		yield return new WaitForSeconds(motlength * 0.6f);
		CrossPlay(Walking.name, 0.3f);
		yield return new WaitForSeconds(2f);
		StopAllCoroutines();
		// Range(0, 10) returns 0 to 9, so a reposition happens 2 times in 10. Otherwise the enemy
		// attacks again from the same spot.
		if (UnityEngine.Random.Range(0, 10) < 2)
		{
			StartCoroutine(MoveToRange(false));
		}
		else
		{
			StartCoroutine(RangeAttack());
		}
	}

	public float RotateToward()
	{
		Vector3 vector = Target.transform.position - base.transform.position;
		vector.y = 0f;
		// Turns at most 0.1 × TurnSpeed degrees per call. The return value is the dot product of
		// the forward direction and the flat direction to the target, where 1 means facing it.
		base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, Quaternion.LookRotation(vector), 0.099999994f * TurnSpeed);
		vector.Normalize();
		return Vector3.Dot(base.transform.forward, vector);
	}

	public float RotateToward(Vector3 targetPos)
	{
		Vector3 vector = targetPos - base.transform.position;
		vector.y = 0f;
		// This overload turns a fixed 1° per call. At roughly one call per 0.01 s wait, that is
		// about 100° per second.
		base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, Quaternion.LookRotation(vector), 1f);
		vector.Normalize();
		return Vector3.Dot(base.transform.forward, vector);
	}

	private IEnumerator InvincibleDelay()
	{
		yield return new WaitForSeconds(0.1f);
		Invincible = false;
	}

	private IEnumerator Strucked()
	{
		CrossPlay(Struck.name, 0.1f);
		yield return new WaitForSeconds(0.3f);
		// Returns to Idle only if Struck is still the current clip, so a clip started by another
		// coroutine during the 0.3 s is not overridden.
		if (CurrentPlayName == Struck.name)
		{
			CrossPlay(Idle.name, 0.2f);
		}
	}

	private IEnumerator Iced(float timeIce)
	{
		IsIced = true;
		Invincible = false;
		foreach (AnimationState animState in animation)
		{
			// A speed of 0.001 freezes the pose without stopping the clips. Died later resets
			// every state to 1.
			animState.speed = 0.001f;
		}
		if (navi.enabled)
		{
			navi.Stop();
		}
		yield return new WaitForSeconds(timeIce);
		foreach (AnimationState animState2 in animation)
		{
			animState2.speed = 1f;
		}
		if (navi.enabled)
		{
			navi.Resume();
		}
		IsIced = false;
		Invincible = false;
		if (Target != null)
		{
			// After thawing, the enemy repositions if it still has a target, and patrols
			// otherwise.
			StartCoroutine(MoveToRange(false));
		}
		else
		{
			StartCoroutine(Patrol());
		}
	}

	private IEnumerator Died(float nuckLength = 0.1f)
	{
		Dissolve comDissolve = gameObject.GetComponent<Dissolve>();
		// A Dissolve component is added only when the dissolve shader is present. Without one, the
		// object is destroyed 2 s after the die clip starts.
		if (null == comDissolve && null != AMoviePlayer.R().DissolveShader)
		{
			comDissolve = gameObject.AddComponent<Dissolve>();
		}
		if (null != comDissolve)
		{
			comDissolve.TriggerDissolve();
		}
		GameObject kObjPrefab = MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Effect/deadeffect");
		if ((bool)kObjPrefab)
		{
			GameObject kObjEffect = UnityEngine.Object.Instantiate(kObjPrefab, base.transform.position, Quaternion.identity) as GameObject;
		}
		State = eBossState.Die;
		IsDieState = true;
		foreach (AnimationState animState in animation)
		{
			animState.speed = 1f;
		}
		// The collider is disabled and the enemy is removed from the spawn manager one frame
		// later, so it stops being hit and targeted while the death animation plays.
		if (collider != null)
		{
			collider.enabled = false;
		}
		yield return null;
		if (MonoSingletone<ZombieSpawnManager>.Instance != null)
		{
			MonoSingletone<ZombieSpawnManager>.Instance.Remove(this);
		}
		AnimationState aniState = CrossPlay(Struck.name, 0.2f);
		aniState.speed = 0.8f;
		float startTime = Time.time;
		float currentTime = startTime;
		// The enemy falls starting at 5 units per second, speeding up by 2 each second. The fall
		// stops when a hit-point collider lies within 0.5 units below, or after 3 s.
		float accel = 5f;
		while (true)
		{
			float delta = Time.time - currentTime;
			currentTime = Time.time;
			base.transform.position += accel * Vector3.down * delta;
			accel += delta * 2f;
			if (Physics.Raycast(base.transform.position, Vector3.down, 0.5f, 1 << LayerMask.NameToLayer("HitPoint")))
			{
				break;
			}
			if (Time.time - startTime > 3f)
			{
				break;
			}
			yield return new WaitForSeconds(0.01f);
		}
		aniState = CrossPlay(Die.name, 0.3f);
		aniState.speed = 0.5f;
		if (null == comDissolve)
		{
			yield return new WaitForSeconds(2f);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void ApplyDamage(DamageInfo info)
	{
		// Every damage delivered this way is treated as an upper-body hit.
		GetDamage(HitPoint.eHitPoint.UpperBody, info);
	}

	public override void RemoveZombie(GameObject objPlayer)
	{
		// Drops the target only if it is the player being removed. Patrol then searches for a new
		// one.
		if (!IsDieState && Target == objPlayer)
		{
			StopAllCoroutines();
			Target = null;
			StartCoroutine(Patrol());
		}
	}

	public override void PerforceDie()
	{
		// Goes straight to death, skipping the team, invincibility and hit-ratio checks that
		// GetDamage applies.
		Health = 0;
		Invincible = false;
		InvinciblieBuffTime = Time.time;
		AudioPlayerExtension.PlayOneShot(audioDeath);
		StopAllCoroutines();
		StartCoroutine(Died());
	}

	public override void IcedState(float timeIce)
	{
		// Freezing is ignored once the enemy is dying, so an ice hit cannot restart the state
		// chain.
		if (State != eBossState.Die)
		{
			StopAllCoroutines();
			StartCoroutine(Iced(timeIce));
		}
	}

	public override void GetHealth(HitPoint.eHitPoint hitPoint, DamageInfo damage)
	{
		Health += damage.Damage;
		// Healing is clamped to the range 0 to OriginalHealth. The number is shown 0.3 units below
		// the agent's height above the enemy.
		Health = Mathf.Clamp(Health, 0, OriginalHealth);
		UISingletone<DamageShow>.Instance.PlayOne(damage.Damage, base.transform.position + Vector3.up * (navi.height - 0.3f), hitPoint, false);
	}

	public override void GetDamage(HitPoint.eHitPoint hitPoint, DamageInfo damage)
	{
		float num = 0.1f;
		// A Team value of −1 hits any enemy. Any other value must equal this enemy's own Team for
		// the hit to count.
		if (damage.Team != -1 && damage.Team != Team)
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
		// Only hit points listed in damageRatio lower Health. An unlisted hit point changes no
		// health but still triggers the reaction branches below.
		eleHitRatio eleHitRatio = damageRatio.Find((eleHitRatio data) => data.positionHit == hitPoint);
		if (eleHitRatio != null)
		{
			MonoSingletone<PlayInformation>.Instance.Shot(hitPoint);
			// Defense is clamped to the range 0 to 0.9 before use.
			Defense = Mathf.Clamp(Defense, 0f, 0.9f);
			int num2 = MonoSingletone<PlayerAbility>.Instance.GetResultDamage(damage, eleHitRatio, Defense);
			Health -= num2;
			if (Health <= 0)
			{
				// The knock value defaults to 0.1, becomes 0.2 for shotgun hits, and is replaced
				// by any positive DistanceNuck.
				if (damage.IsShotgun)
				{
					num = 0.2f;
				}
				if (damage.DistanceNuck > 0f)
				{
					num = damage.DistanceNuck;
				}
				HitDirection = damage.NuckDirection.normalized;
				State = eBossState.Die;
				MonoSingletone<PlayInformation>.Instance.WeaponKill(damage.WeaponType, hitPoint);
			}
			if (State == eBossState.Die)
			{
				AudioPlayerExtension.PlayOneShot(audioDeath);
			}
			else
			{
				AudioPlayerExtension.PlayOneShot(audioStruck);
			}
			UISingletone<DamageShow>.Instance.PlayOne(-num2, damage.HitPoint, hitPoint, damage.IsCritical);
			UISingletone<DamageShow>.Instance.PlayHpOne(this);
		}
		// Frozen enemies play no Struck reaction. A casting enemy gets a timer that clears
		// Invincible after 0.1 s. In every branch, a kill stops all coroutines and starts Died.
		if (IsIced)
		{
			Invincible = false;
			if (State == eBossState.Die)
			{
				StopAllCoroutines();
				StartCoroutine(Died(num));
			}
		}
		else if (IsCasting)
		{
			if (State == eBossState.Die)
			{
				StopAllCoroutines();
				StartCoroutine(Died(num));
			}
			StartCoroutine(InvincibleDelay());
		}
		else if (State == eBossState.Die)
		{
			StopAllCoroutines();
			StartCoroutine(Died(num));
		}
		else
		{
			StartCoroutine(Strucked());
		}
	}
}
