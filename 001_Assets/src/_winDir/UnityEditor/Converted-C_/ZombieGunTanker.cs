/*
 * Drives a boss-type enemy with a chain of coroutines. Patrol waits for the closest unit of the
 * other team, then MoveToRangeStart or MoveToRange walks toward it with the NavMeshAgent, and
 * RangeAttack plays the attack and makes nearby opposing units target this object before returning
 * to Patrol. Most transitions call StopAllCoroutines before starting the next stage, and the State
 * field records the stage so that ChangeState can restart it after being iced. Hits arrive through
 * GetDamage, which checks team, death and invincibility, scales the damage per hit point, and then
 * starts Died, Strucked, CancelStrucked or InvincibleDelay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;
using System.Runtime.CompilerServices;
[AdvancedInspector]
public class ZombieGunTanker : ZombieBase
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
	public AnimationClip Idle;

	[Inspect]
	public AnimationClip Struck;

	[Inspect]
	public ZombieType ZombieKind;

	[Inspect]
	public float MoveSpeed = 1f;

	[Inspect]
	public float ProjectileSpeed = 1f;

	[Inspect]
	public float AttakAfterDelay = 1f;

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

	#region Notused
	[Inspect]
	public List<bool> RangeAttackFlag = new List<bool> { true, true, true, true };
	#endregion

	[Inspect]
	public bool isMeleeAttack = true;

	[Inspect]
	public bool isHardMeleeAttack = true;

	[Inspect]
	public List<eleHitRatio> damageRatio = new List<eleHitRatio>();

	/// <summary>
	/// Replaced by ApplyTableData with the four DiedCreate ids from the monster table row.
	/// </summary>
	[Inspect]
	public List<int> DiedCreateZombies = new List<int>();

	/// <summary>
	/// Time of Awake; ElapsedTime measures from it.
	/// </summary>
	private float startTime;

	[Inspect]
	public float RangeAttackLength = 24f;

	[Inspect]
	public float MeleeAttackLength = 12f;

	[Inspect]
	public Vector3 RangePosition;

	private Collider collider;

	/// <summary>
	/// Current behavior stage. ChangeState, GetDamage and IcedState branch on it, and GetDamage
	/// sets it to Die on a killing hit before Died starts.
	/// </summary>
	private eBossState State;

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
	}

	[Inspect]
	public bool isNavigation;

	public override bool VIsEnemy() { return false; }

	/// <summary>
	/// Seconds since Awake, because startTime is set there.
	/// </summary>
	public float ElapsedTime
	{
		get
		{
			return Time.time - this.startTime;
		}
	}

	/// <summary>
	/// While true, GetDamage takes the iced branch, which clears Invincible and only reacts to a
	/// killing hit, so no flinch animation starts while frozen.
	/// </summary>
	public bool IsIced { get; set; }

	//이하 동문 캐스팅 상태에서 맞으면 무시됨
	public bool IsCasting { get; set; }

	//무적 상태
	public bool Invincible { get; set; }

	//이하 동문 무적 시간
	public float InvinciblieBuffTime { get; set; }

	//HIT방향에서 밀리는 크기만큼 이동하고 점점 감소
	public Vector3 HitDirection { get; set; }

	//보스 몬스터의 이동 경로들
	public List<Transform> BossPositions { get; set; }

	//이전 경로
	private int lastPositionIndex { get; set; }

	/// <summary>
	/// The scale multiplies the current scale instead of replacing it, so calling this twice
	/// compounds the size. MeleeAttackLength grows by twice the scale: with scale 1.5 the default
	/// 12 becomes 12 * 3 = 36.
	/// </summary>
	public override void ApplyTableData(MonsterTable.Monster data)
	{

		transform.localScale = transform.localScale * data.Scale;

		DiedCreateZombies = new List<int>
		{
			data.DiedCreate1,
			data.DiedCreate2,
			data.DiedCreate3,
			data.DiedCreate4
		};

		MeleeAttackLength *= data.Scale * 2;

		Health = MonoSingletone<PlayInformation>.Instance.GetHealthByStageDiffcult((int)data.Health);

		// Resetting OriginalHealth here makes GetHealth clamp healing to the difficulty-adjusted
		// health, not the inspector value Awake copied.
		OriginalHealth = Health;
		Damage = MonoSingletone<PlayInformation>.Instance.GetDamageByStageDiffcult(data.Damage);
		Level = data.Level;
	}

	/// <summary>
	/// Does nothing while the agent is disabled, so isNavigation then keeps its old value.
	/// </summary>
	public override void NavigationPlay(bool isPlay)
	{
		if (this.navi.enabled)
		{
			this.isNavigation = isPlay;
			if (isPlay)
			{
				this.navi.Resume();
				return;
			}
			navi.Stop();
		}
	}

	// 동발의 피격 지점들
	private void AttachCollider(List<Transform> listTrans, string name, HitPoint.eHitPoint hitType)
	{
		// Matches the exact bone name; a missing bone is silently skipped.
		Transform a = listTrans.Find((Transform data) => data.name == name);
		if (a != null)
		{
			a.gameObject.tag = "SkinZombie";
			a.gameObject.layer = LayerMask.NameToLayer("HitPoint");
			// Tag and layer are applied on every call, but a bone that already has a HitPoint gets
			// no second HitPoint or collider, so repeated calls do not stack colliders.
			if (a.gameObject.GetComponent<HitPoint>() != null)
			{
				return;
			}
			HitPoint hitPoint = a.gameObject.AddComponent<HitPoint>();
			hitPoint.objectZombie = this;
			hitPoint.typeHit = hitType;
			if (hitType == HitPoint.eHitPoint.LowerBody)
			{
				a.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
			}
			if (hitType == HitPoint.eHitPoint.UpperBody)
			{
				BoxCollider boxCollider = a.gameObject.AddComponent<BoxCollider>();
				boxCollider.center = new Vector3(-0.09f, 0.03f, 0f);
				boxCollider.size = new Vector3(0.63f, 0.41f, 0.43f);
			}
			if (hitType == HitPoint.eHitPoint.Head)
			{
				BoxCollider boxCollider2 = a.gameObject.AddComponent<BoxCollider>();
				boxCollider2.center = new Vector3(-0.1f, 0f, 0f);
				boxCollider2.size = new Vector3(0.22f, 0.2f, 0.2f);
			}
		}
	}

	[Inspect]
	private void AddDefaultCollider()
	{
		// Passing true includes inactive children, so bones under disabled objects still get hit
		// colliders.
		List<Transform> listTrans = new List<Transform>(base.GetComponentsInChildren<Transform>(true));
		AttachCollider(listTrans, "Bip01 L Calf", HitPoint.eHitPoint.LowerBody);
		AttachCollider(listTrans, "Bip01 R Calf", HitPoint.eHitPoint.LowerBody);
		AttachCollider(listTrans, "Bip01 Spine1", HitPoint.eHitPoint.UpperBody);
		AttachCollider(listTrans, "Bip01 Head", HitPoint.eHitPoint.Head);
	}

	// Awake is called when the script instance is being loaded.
	private void Awake()
	{
		// Each clip is registered under its own name, which is how CrossPlay and the wrap-mode
		// lookups below find it. Any clip left null throws here.
		this.animation = base.GetComponent<Animation>();
		this.animation.AddClip(this.Walking, this.Walking.name);
		this.animation.AddClip(this.Running, this.Running.name);
		this.animation.AddClip(this.Attack, this.Attack.name);
		this.animation.AddClip(this.Die, this.Die.name);
		this.animation.AddClip(this.Idle, this.Idle.name);
		this.animation.AddClip(this.Struck, this.Struck.name);
		// Looping clips repeat while idle or moving; Attack, Struck and Die clamp so they hold
		// their last frame until another CrossPlay replaces them.
		this.animation[this.Idle.name].wrapMode = WrapMode.Loop;
		this.animation[this.Attack.name].wrapMode = WrapMode.ClampForever;
		this.animation[this.Struck.name].wrapMode = WrapMode.ClampForever;
		this.animation[this.Die.name].wrapMode = WrapMode.ClampForever;
		this.animation[this.Walking.name].wrapMode = WrapMode.Loop;
		this.animation[this.Running.name].wrapMode = WrapMode.Loop;
		if (this.Attack != null)
		{
			this.animation[this.Attack.name].wrapMode = WrapMode.ClampForever;
		}
		this.navi = base.GetComponent<NavMeshAgent>();
		this.collider = base.GetComponent<Collider>();
		this.LifeTime = 500f;
		this.OriginalHealth = this.Health;
		this.startTime = Time.time;
		// Starting the buff time at startTime means GetDamage's time gate is already open on the
		// first hit.
		this.InvinciblieBuffTime = this.startTime;
		// A high acceleration makes the agent reach its speed almost at once when resumed.
		this.navi.acceleration = 300f;
		GameObject gameObject = new GameObject("BuffSysem");
		gameObject.transform.parent = base.transform;
	}

	// Use this for initialization
	private void Start()
	{
		if (this.audioSpawn != null)
		{
			MonoSingletone<AudioPlayer>.Instance.PlayOneShot(this.audioSpawn, 1f);
		}
		// The whole behavior chain starts here; every later stage is started from a previous one
		// or from damage and ice handling.
		base.StartCoroutine(this.Patrol());
	}

	/// <summary>
	/// Squared distance to Target, so Target must be set before reading it.
	/// </summary>
	public float TargetLength
	{
		get
		{
			return (this.Target.transform.position - base.transform.position).sqrMagnitude;
		}
	}

	/// <summary>
	/// Target is cleared first so the search loop below always runs at least once.
	/// </summary>
	private IEnumerator Patrol()
	{
		this.Target = null;
		this.CrossPlay(this.Idle.name, 0.2f);
		State = eBossState.Patrol;
		this.NavigationPlay(false);
		// Polls every 0.1 s instead of blocking, so the coroutine can still be stopped while
		// paused.
		while (IsStartPause)
		{
			yield return new WaitForSeconds(0.1f);
		}

		while (this.Target == null)
		{
			// 1 - Team selects the opposite team when teams are 0 and 1: team 0 searches team 1
			// and team 1 searches team 0.
			GameObject findData = MonoSingletone<ZombieSpawnManager>.Instance.FindTeamOneClose(1 - Team, transform.position);
			if (findData != null)
			{
				Target = findData;
			}
			yield return new WaitForSeconds(0.1f);
		}
		this.StopAllCoroutines();
		this.StartCoroutine(this.MoveToRangeStart(true));
		yield break;
	}

	/// <summary>
	/// ApplySpeed is the given move speed times MoveSpeed: 70 with MoveSpeed 1.5 gives 105. The
	/// clip speed is always reset to 1 whatever the speed argument says.
	/// </summary>
	public void PlaySpeed(string name, float moveSpeed, float speed = 1f, float fadRatio = 0.2f)
	{
		this.ApplySpeed = moveSpeed * MoveSpeed;
		AnimationState animationState = this.CrossPlay(name, fadRatio);
		animationState.speed = 1f;
	}

	private IEnumerator MoveToRangeStart(bool isRun)
	{

		// The first approach moves at 100 * MoveSpeed with the walk clip at double speed, faster
		// than the 70 used by MoveToRange.
		this.ApplySpeed = 100f * MoveSpeed;
		AnimationState aniState = this.CrossPlay(this.Walking.name, 0.2f);
		aniState.speed = 2f;
		this.RangePosition = this.Target.transform.position;
		if (this.navi.isActiveAndEnabled)
		{
			this.navi.SetDestination(this.RangePosition);
			navi.angularSpeed = this.TurnSpeed;
			navi.Resume();
		}
		// RangePosition is refreshed to the target each step, so the loop ends once the target is
		// within about 2.24 units (the square root of 5).
		while ((this.RangePosition - base.transform.position).sqrMagnitude > 5f)
		{
			this.RangePosition = this.Target.transform.position;
			if (this.navi.enabled)
			{
				// Unlike MoveToRange, the agent destination follows the target on every step.
				this.navi.SetDestination(this.RangePosition);
			}
			this.RangePosition = this.Target.transform.position;
			this.RotateToward();
			yield return new WaitForSeconds(0.01f);
			// Forces death once Time.time passes lifeTime.
			if (Time.time > this.lifeTime)
			{
				this.PerforceDie();
			}
		}
		// A short idle blend before attacking so the walk clip does not cut straight into the
		// attack.
		this.CrossPlay(this.Idle.name, 0.4f);
		yield return new WaitForSeconds(0.1f);
		this.StopAllCoroutines();
		this.StartCoroutine(this.RangeAttack());
		yield break;
	}

	private IEnumerator MoveToRange(bool isRun)
	{
		// The agent destination is set only once here, while the loop below keeps measuring
		// against the target's current position.
		State = eBossState.MoveRange;
		this.PlaySpeed(this.Walking.name, 70f, 1f, 0.2f);
		this.RangePosition = this.Target.transform.position;
		if (this.navi.isActiveAndEnabled)
		{
			this.navi.SetDestination(this.RangePosition);
			navi.angularSpeed = this.TurnSpeed;
			navi.Resume();
		}
		while ((this.RangePosition - base.transform.position).sqrMagnitude > 5f)
		{
			this.RangePosition = this.Target.transform.position;
			this.RotateToward();
			yield return new WaitForSeconds(0.01f);
			if (Time.time > this.lifeTime)
			{
				this.PerforceDie();
			}
		}
		this.StopAllCoroutines();
		this.StartCoroutine(this.RangeAttack());
		yield break;
	}

	//원거리 공격은 Prefab을 바로 넘김
	public GameObject CreateRangeEffect(float length, Vector3 target)
	{
		// The projectile spawns at RangePoint but is aimed from this object's own position toward
		// target.
		GameObject gameObject = UnityEngine.Object.Instantiate(this.RangeEffect, this.RangePoint.position, Quaternion.LookRotation(target - base.transform.position)) as GameObject;
		TargetProjectile component = gameObject.GetComponent<TargetProjectile>();
		if (component != null)
		{
			component.Target = this.Target;
			// Length is divided by ProjectileSpeed: a length of 24 with speed 2 gives 12.
			component.Length = length / this.ProjectileSpeed;
			component.Damage = this.Damage;
		}
		Bullet component2 = gameObject.GetComponent<Bullet>();
		if (component2 != null)
		{
			component2.ratCritical = 0.5f;
			component2.doDamage = true;
			component2.damage = this.Damage;
			component2.lifeDistance = 50f;
			component2.WeaponType = WeaponScript.WeaponType.Rifle;
		}
		return gameObject;
	}

	/// <summary>
	/// Comparison for List.Sort that puts the unit nearest to this object first.
	/// </summary>
	public int SortByLength(ZombieBase a, ZombieBase b)
	{
		return (a.transform.position - base.transform.position).sqrMagnitude.CompareTo((b.transform.position - base.transform.position).sqrMagnitude);
	}

	private IEnumerator RangeAttack()
	{
		this.State = eBossState.RangeAttack;

		if (this.navi.isActiveAndEnabled)
		{
			// The agent stops so the object turns in place before firing.
			this.navi.Stop();
		}
		// A dot product of 0.98 means facing the target within about 11 degrees.
		while (this.RotateToward() < 0.98f)
		{
			yield return new WaitForSeconds(0.01f);
		}
		Vector3 target = this.Target.transform.position;
		AnimationState animState = this.CrossPlay(this.Attack.name, 0.2f);
		AudioPlayerExtension.PlayOneShot(this.audioAttack, 1f);
		float attackTime = base.animation[this.Attack.name].length;
		// The aggro pulse fires 30 % into the attack clip and the rest waits another 60 %: a 2 s
		// clip gives 0.6 s then 1.2 s.
		yield return new WaitForSeconds(attackTime * 0.3f);
		// Every opposing unit within 8 units, and the current target itself, is made to target
		// this object.
		List<ZombieBase> list = MonoSingletone<ZombieSpawnManager>.Instance.FindTeam(1 - Team, base.transform.position, 8f);
		if (list != null)
		{
			foreach (ZombieBase current2 in list)
			{
				current2.Target = base.transform.gameObject;
			}
		}
		this.Target.gameObject.GetComponent<ZombieBase>().Target = base.transform.gameObject;
		yield return new WaitForSeconds(attackTime * 0.6f);
		this.CrossPlay(this.Idle.name, 0.2f);
		float nextTime = Time.time + this.AttakAfterDelay;
		while (Time.time < nextTime)
		{
			yield return new WaitForSeconds(0.1f);
			if (Time.time > this.lifeTime)
			{
				this.PerforceDie();
			}
		}
		// Returns to Patrol only while alive, so a new target is searched after each attack.
		if (this.Health > 0)
			this.StartCoroutine(this.Patrol());
		yield break;
	}

	//회전 내적값을 리턴
	public float RotateToward()
	{
		// Height is dropped so the object only turns around its vertical axis.
		Vector3 vector = this.Target.transform.position - base.transform.position;
		vector.y = 0f;
		// Each call turns at most 0.1 * TurnSpeed degrees: TurnSpeed 120 allows 12 degrees per
		// call, so the loops calling this every 0.01 s set the turn rate.
		base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, Quaternion.LookRotation(vector), 0.099999994f * this.TurnSpeed);
		vector.Normalize();
		// 1 when facing the target, 0 when it is to the side, -1 when it is behind.
		return Vector3.Dot(base.transform.forward, vector);
	}

	private IEnumerator InvincibleDelay()
	{
		yield return new WaitForSeconds(0.1f);
		// Used after a hit while casting, so further hits are blocked for only 0.1 s.
		this.Invincible = false;
		yield break;
	}

	private IEnumerator Strucked()
	{
		CrossPlay(this.Struck.name, 0.1f);
		yield return new WaitForSeconds(0.3f);
		// Idle is restored only if Struck is still playing, so a clip started meanwhile by another
		// coroutine is not overridden.
		if (this.CurrentPlayName == this.Struck.name)
		{
			CrossPlay(this.Idle.name, 0.2f);
		}
		yield break;
	}

	private IEnumerator CancelStrucked()
	{
		CrossPlay(this.Struck.name, 0.1f);
		yield return new WaitForSeconds(0.3f);
		if (this.CurrentPlayName == this.Struck.name)
		{
			CrossPlay(this.Idle.name, 0.2f);
		}
		yield return new WaitForSeconds(0.5f);
		// After the flinch, movement restarts through MoveToRange, which leads back into
		// RangeAttack.
		this.StartCoroutine(this.MoveToRange(true));
		yield break;
	}

	private IEnumerator Iced(float timeIce)
	{
		this.IsIced = true;
		this.Invincible = false;
		// A speed of 0.001 freezes every clip in place without stopping it, so it can resume from
		// the same frame.
		foreach (AnimationState animState in base.animation)
		{
			animState.speed = 0.001f;
		}
		if(navi.isActiveAndEnabled)
		navi.Stop();
		yield return new WaitForSeconds(timeIce);
		foreach (AnimationState animState in base.animation)
		{
			animState.speed = 1f;
		}
		if (this.navi.isActiveAndEnabled)
		{
			this.navi.Resume();
		}
		this.IsIced = false;
		this.Invincible = false;
		// IcedState stopped all coroutines before starting this, so ChangeState restarts the
		// behavior from the saved State.
		this.ChangeState();
		yield break;
	}

	private IEnumerator Died(float nuckLength = 0.1f)
	{
		this.IsDieState = true;
		// Restores clip speed in case death happens while iced.
		foreach (AnimationState animState in base.animation)
		{
			animState.speed = 1f;
		}
		if (this.collider != null)
		{
			// Disabling the collider keeps the dying body from blocking or taking further physics
			// hits.
			this.collider.enabled = false;
		}
		this.State = eBossState.Die;
		if (this.navi.isActiveAndEnabled)
		{
			this.navi.Stop();
		}
		AnimationState dieMotion = this.CrossPlay(this.Die.name, 0.1f);
		dieMotion.speed = 0.5f;
		float nextTime = Time.time + 2f;
		float size = nuckLength;
		while (Time.time < nextTime)
		{
			// Pushes the body opposite HitDirection each step while the step shrinks by 0.01: with
			// 0.1 it moves 0.1, 0.09, ... 0.01, about 0.55 units in total, then stays put for the
			// rest of the 2 s.
			base.transform.position -= this.HitDirection * size;
			yield return new WaitForSeconds(0.01f);
			size -= 0.01f;
			if (size < 0f)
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
			GameObject kObjEffect = Instantiate(kObjPrefab, this.transform.position, Quaternion.identity) as GameObject;
		}
		Dissolve kCom = this.gameObject.GetComponent<Dissolve>();
		// A Dissolve component is added only when the shader is available; without one the object
		// is destroyed after 1 s instead.
		if (null == kCom && null != AMoviePlayer.R().DissolveShader)
			kCom = this.gameObject.AddComponent<Dissolve>();
		if (null != kCom)
			kCom.TriggerDissolve();
		else { yield return new WaitForSeconds(1f); UnityEngine.Object.Destroy(this.gameObject); }
		yield break;
	}

	/// <summary>
	/// Restarts the stage from its beginning. Patrol and RangeAttack map to themselves, and every
	/// other state, including MoveRange and the melee states, falls back to MoveToRange.
	/// </summary>
	public void ChangeState()
	{
		this.StopAllCoroutines();
		if (this.State == eBossState.Patrol)
		{
			this.StartCoroutine(this.Patrol());
		}
		else if (this.State == eBossState.RangeAttack)
		{
			this.StartCoroutine(this.RangeAttack());
		}
		else
		{

			this.StartCoroutine(this.MoveToRange(true));
		}
	}

	private void ApplyDamage(DamageInfo info)
	{
		// Every hit through this path counts as an upper-body hit, so the UpperBody entry of
		// damageRatio applies.
		this.GetDamage(HitPoint.eHitPoint.UpperBody, info);
	}

	public override void RemoveZombie(GameObject objPlayer)
	{
		// Once dying, losing the target must not restart Patrol over the death coroutine.
		if (IsDieState)
			return;

		// Only the current target matters; removing any other object leaves the behavior running.
		if (this.Target == objPlayer)
		{
			this.StopAllCoroutines();
			this.Target = null;
			this.StartCoroutine(this.Patrol());
		}
	}

	public override void PerforceDie()
	{
		this.Health = 0;
		this.Invincible = false;
		// Setting the buff time to now opens GetDamage's time gate, and State becomes Die when
		// Died starts.
		this.InvinciblieBuffTime = Time.time;
		AudioPlayerExtension.PlayOneShot(this.audioDeath, 1f);
		this.StopAllCoroutines();
		this.StartCoroutine(this.Died(0.1f));
	}

	public override void IcedState(float timeIce)
	{
		// Freezing is refused once dead so the death coroutine is not stopped.
		if (this.State == eBossState.Die)
			return;

		this.StopAllCoroutines();
		this.StartCoroutine(this.Iced(timeIce));
	}

	public override void GetHealth(HitPoint.eHitPoint hitPoint, DamageInfo damage)
	{
		this.Health += damage.Damage;
		// Healing cannot go above OriginalHealth or below 0.
		this.Health = Mathf.Clamp(Health, 0, OriginalHealth);

		// The number is shown 0.3 units below the agent's height above this object.
		UISingletone<DamageShow>.Instance.PlayOne(damage.Damage, base.transform.position + Vector3.up * ((this.navi.height - 0.3f)), hitPoint, false);
	}

	public override void GetDamage(HitPoint.eHitPoint hitPoint, DamageInfo damage)
	{
		float loat = 0.1f;
		// The damage is taken only when its team is -1 or equals this object's Team; any other
		// value returns at once.
		if (damage.Team != -1 && damage.Team != this.Team)
		{
			return;
		}
		if (this.State == eBossState.Die)
		{
			return;
		}
		if (Time.time < this.InvinciblieBuffTime)
		{
			return;
		}
		if (Invincible)
		{
			return;
		}

		// A hit point with no damageRatio entry changes no health and shows no number, but still
		// reaches the ice and casting handling below.
		eleHitRatio elementHit = damageRatio.Find((eleHitRatio data) => data.positionHit == hitPoint);
		if (elementHit != null)
		{
			MonoSingletone<PlayInformation>.Instance.Shot(hitPoint);
			// Defense is written back clamped to 0 to 0.9 before computing the result.
			this.Defense = Mathf.Clamp(this.Defense, 0f, 0.9f);
			int num = MonoSingletone<PlayerAbility>.Instance.GetResultDamage(damage, elementHit, this.Defense);
			this.Health -= num;
			if (this.Health <= 0)
			{
				// Knockback distance defaults to 0.1, rises to 0.2 for a shotgun, and any positive
				// DistanceNuck overrides both.
				if (damage.IsShotgun)
				{
					loat = 0.2f;
				}
				if (damage.DistanceNuck > 0f)
				{
					loat = damage.DistanceNuck;
				}
				this.HitDirection = damage.NuckDirection.normalized;
				this.State = eBossState.Die;

				MonoSingletone<PlayInformation>.Instance.WeaponKill(damage.WeaponType, hitPoint);
			}

			// A killing hit has already set State to Die, so only a surviving hit in a melee state
			// is cancelled by the heavy weapons below.
			if (this.State == eBossState.MoveMelee || this.State == eBossState.MeleeAttack || this.State == eBossState.HardMeleeAttack)
			{
				if (damage.WeaponType == WeaponScript.WeaponType.Barrel || damage.WeaponType == WeaponScript.WeaponType.ShotGun || damage.WeaponType == WeaponScript.WeaponType.RPG)
				{
					this.StopAllCoroutines();
					this.StartCoroutine(this.CancelStrucked());
				}
			}
			// Death sound or Strucked sound
			if (this.State == eBossState.Die)
			{
				AudioPlayerExtension.PlayOneShot(this.audioDeath, 1f);
			}
			else
			{
				AudioPlayerExtension.PlayOneShot(this.audioStruck, 1f);
			}

			UISingletone<DamageShow>.Instance.PlayOne(-num, damage.HitPoint, hitPoint, damage.IsCritical);
			UISingletone<DamageShow>.Instance.PlayHpOne(this);
		}
		if (this.IsIced)
		{
			this.Invincible = false;
			if (this.State == eBossState.Die)
			{
				this.StopAllCoroutines();
				this.StartCoroutine(this.Died(loat));
			}
		}
		else
		{
			if (this.IsCasting)
			{
				if (this.State == eBossState.Die)
				{
					this.StopAllCoroutines();
					this.StartCoroutine(this.Died(loat));
				}
				// Started after Died, so on a killing hit while casting both coroutines run.
				this.StartCoroutine(this.InvincibleDelay());
			}
			else
			{
				if (this.State == eBossState.Die)
				{
					this.StopAllCoroutines();
					this.StartCoroutine(this.Died(loat));
				}
				else if (this.CurrentPlayName == this.Idle.name)
				{
					this.StartCoroutine(this.Strucked());
				}
			}
		}
	}
}
