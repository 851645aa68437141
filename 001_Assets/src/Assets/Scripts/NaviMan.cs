/*
 * Base for every fighting guy: it holds health, team, state flags and skill lists, and it gives
 * subclasses targeting, distance and animation helpers while they implement ChangeState. Init,
 * called by a subclass, attaches a team nametag holding the HP bar, caches components, fills
 * health and picks out the active skills. Enemy searches go through GuyManager.FindShortRangeGuy
 * with the opposite team number. NaviArgument packs a skill's numbers and effect types into a
 * fixed float array for ChangeState calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class NaviArgument {
	public enum DataType {
		Damage,			//첫번째 인자는 제로 어택데미지 
		CriticalDamage,	//두번쨰 인자는 크리티컬 
		Duration,		//세번쨰는 지속시간 
		MotLength,		//네번쨰는 모션길이 
		Return1,
		Max,
	}
	
	/// <summary>
	/// A null skill yields CriticalDamage 1.0 and the single type ActiveSkill. Otherwise related
	/// kinds collapse into one type: ForwardStune with specialDamage 2 and duration 3 gives
	/// CriticalDamage 2, Duration 3 and TypeList [Stune]. Bleeding and Heal leave TypeList empty.
	/// </summary>
	public NaviArgument(SpecialAttackArg skill, NaviMan man) {
		TypeList = new List<SpecialAttack>();
		Caster = man;	//우선 캐스터는 등록해주자 
		if(skill == null) {
			datas[(int)DataType.CriticalDamage] = 1.0f;
			TypeList.Add(SpecialAttack.ActiveSkill);
			return;
		}

		datas[(int)DataType.CriticalDamage] = 1.0f;
		TypeList = new List<SpecialAttack>();
		switch(skill.specialAttackKind){
		case SpecialAttack.DownStrike :
			datas[(int)DataType.CriticalDamage] = skill.specialDamage;
			datas[(int)DataType.Duration] = skill.duration;
			TypeList.Add(SpecialAttack.DownStrike);
			
			break;
		case SpecialAttack.CriticalStrike :
		case SpecialAttack.AroundStrike :
		case SpecialAttack.ForwardStrike :	
			datas[(int)DataType.CriticalDamage] = skill.specialDamage;
			datas[(int)DataType.Duration] = skill.duration;
			TypeList.Add(SpecialAttack.CriticalStrike);
			
			break;
		case SpecialAttack.Stune :
		case SpecialAttack.AroundStune :
		case SpecialAttack.ForwardStune :	
			datas[(int)DataType.CriticalDamage] = skill.specialDamage;
			datas[(int)DataType.Duration] = skill.duration;
			TypeList.Add(SpecialAttack.Stune);
			
			break;
		case SpecialAttack.Bleeding :
		case SpecialAttack.Heal :
			break;
		default :
			TypeList.Add(skill.specialAttackKind);
			break;
		}
	}
	
	public List<SpecialAttack> TypeList {get; private set;}
	public NaviMan Caster { get; private set; }
	/// <summary>
	/// Holds one slot for each DataType before Max, read and written through the indexer by enum
	/// value.
	/// </summary>
	private float[] datas = new float[(int)DataType.Max];
	
	public float this[DataType index] {
		get { return datas[(int)index]; }
		set { datas[(int)index] = value; }
	}
}

[System.Serializable]
public class SpecialAttackArg
{
	public SpecialAttack specialAttackKind;
	public float specialDamage;
	public float duration;
	public AnimationClip motion;
	public float hitTime;
	public float internal_value { get; set; }		//테이블을 불러올때 사용함 
}

public abstract class NaviMan : MonoBehaviour {
	public enum NaviState
	{
		Idle,
		Patrol,
		SearchTarget,
		GoToTarget,
		Battle,
		Stuned,
		Strucked,
		Down,
		Die,
		TargetDie,
		Retreat,
		Escape
	}	
	
	public float normalAttackSpeed = 1;
	public NaviMan target;
	public int target_index = 0;
	public float SearchRange = 400;
	
	protected Transform cachedTransform;
	protected Transform targetCachedTransform;
	protected NavMeshAgent navi;
	protected TargetAroundPosition _myAround;
	
	public float health;
	public float maxhealth;
	public float struckChageRatio = 0;
	
	public SpecialAttackArg normalAttack = null;
	public SpecialAttackArg weaponAttack = null;
	public List<SpecialAttackArg> specialAttackList;
	protected List<SpecialAttackArg> activeAttackList = new List<SpecialAttackArg>();
	
	public float AvoidRate = 0;
	
	public int angerCount = 0;
	public int maxAngerCounter = 0;
	
	public int						TeamNumber = 0;
	public NaviState	state = NaviState.Idle;
	public bool						IsTimeAnger = false;
	public bool						IsInvincible = false;
	public bool						IsMotionKeep = false;
	public bool						IsInvisible = false;		//인비지블 상태 
	
	private UIProgressBar				hpBar;
	public UIProgressBar 				HpBar 	{get{ return hpBar;}}
	public TargetAroundPosition			MyAround	{get{ return _myAround;}}
	
	public SpecialAttackArg specialMoveState { get; protected set; }		//특수스킬을 사용했는가 
	
	public SpecialAttackArg FindSpecialAttack(SpecialAttack findskill) {
		foreach(SpecialAttackArg set in specialAttackList) {
			if(set.specialAttackKind == findskill)
				return set;
		}
		
		return null;
	}
	//특수어택리스트 중에서 하나를 선택한다 
	public SpecialAttackArg GetRandomSpecialAttack() {
		// Random.Range with ints excludes the upper bound, so every index it gives is valid. An
		// empty activeAttackList gives index 0, and the lookup then throws.
		int		index = Random.Range(0,activeAttackList.Count);
		
		return activeAttackList[index];
	}
	
	/// <summary>
	/// Must run before SetHp and the distance helpers, since it caches the transform, navigation
	/// agent and HP bar they use. target_index starts at -1.
	/// </summary>
	protected void Init()	{
		GameObject hpObject;
		//가이가 생성되면 Gui 를 부착시켜준다 
		if(TeamNumber == 0){
			hpObject = Instantiate(GuyManager.Instance.nametagTeam0) as GameObject;
		}
		else{
			hpObject = Instantiate(GuyManager.Instance.nametagTeam1) as GameObject;
		}
		
		hpObject.transform.parent = transform;
		hpObject.transform.localPosition = Vector3.up * 3;		//가이 형태에 따라 바뀌어도 됨 
		target_index	= -1;
		
		navi			= GetComponent<NavMeshAgent>();
		_myAround		= GetComponent<TargetAroundPosition>();
		hpBar			= hpObject.GetComponentInChildren<UIProgressBar>();
		cachedTransform	= transform;
		health			= maxhealth;
		
		//특수 어택 리스트에서 액티브스킬을 골라낸다 
		foreach(SpecialAttackArg set in specialAttackList) {
			// Only kinds whose numeric value is below 15 enter activeAttackList, the pool that
			// GetRandomSpecialAttack draws from.
			if((int)set.specialAttackKind < 15)
				activeAttackList.Add(set);
		}
			
		//히든생성자 체크 
		if(FindSpecialAttack(SpecialAttack.FirstAssassin) != null) {
			// GuyManager searches skip invisible guys, so this one cannot be picked as a target.
			// The agent's starting speed is kept in internal_value.
			IsInvisible = true;
			specialMoveState = FindSpecialAttack(SpecialAttack.FirstAssassin);
			angerCount = 100;
			specialMoveState.internal_value = navi.speed;
		}
		
		SetHp();
	}
	
	public void SetHp() {
		if(hpBar == null) return;
		// For example, health 50 of maxhealth 200 shows a bar filled to 0.25.
		hpBar.value = (health / maxhealth);
	}
	
	/// <summary>
	/// Must come before SqrBodyDistance and TargetDot, which read the cached target transform.
	/// </summary>
	public void SetTarget(NaviMan dest) {
		target = dest;
		targetCachedTransform = target.transform;
	}
	
	/// <summary>
	/// Measures to the slot around the target chosen by target_index, not to the target's body,
	/// with height ignored. Compare the result with a squared range.
	/// </summary>
	public float SqrDistance() {
		Vector3 direction = target.MyAround.Position(target_index) - cachedTransform.position;
		direction.y = 0;
		return direction.sqrMagnitude;
	}
	
	public float Distance() {
		Vector3 direction = target.MyAround.Position(target_index) - cachedTransform.position;
		direction.y = 0;
		return direction.magnitude;
	}
	
	public float SqrBodyDistance() {
		Vector3 direction = targetCachedTransform.position - cachedTransform.position;
		//높이는 수평 말고 고려하지 않는다
		direction.y = 0;
		return direction.sqrMagnitude;
	}
	
	public abstract void ChangeState(NaviMan.NaviState newState, NaviArgument data = null);
	
	//특정 거리 내에서 적인 가이를 찾는다  
	public NaviMan FindRandomEnemy(float length) {
		// 1-TeamNumber turns team 0 into 1 and team 1 into 0; length is a squared distance.
		List<NaviMan> findGuys = MonoSingletone<GuyManager>.Instance.FindShortRangeGuy(cachedTransform.position, 1-TeamNumber, length, null);
		//적 가이가 한명이라도 있으면 리턴 
		//근접한것부터 남아있을테니.. 
		if(findGuys.Count > 0) {
			int index = Random.Range(0, findGuys.Count);
			return findGuys[index];
		}
		
		//없으면 널이므로 뭐 몬스터 찾기 시도해보시던가.. 
		return null;
	}
	
	public NaviMan FindCloseEnemy(float length) {
		List<NaviMan> findGuys = MonoSingletone<GuyManager>.Instance.FindShortRangeGuy(cachedTransform.position, 1-TeamNumber, length, null);
		//적 가이가 한명이라도 있으면 리턴 
		//근접한것부터 남아있을테니.. 
		if(findGuys.Count > 0) {
			// The list is sorted nearest first, so index 0 is the closest enemy.
			return findGuys[0];
		}
		
		//없으면 널이므로 뭐 몬스터 찾기 시도해보시던가.. 
		return null;
	}
	
	//입력하는 비율 내에서 성공여부가 결정대는 유틸
	public bool GetRateIsSuccess(float wantrate) {
		// randVal runs from 0 to 99, so wantrate 0.3 succeeds for values 0 to 29, a 30 percent
		// chance. A wantrate of 1 or more always succeeds, and 0 or less never does.
		int randVal = Random.Range(0, 100);
		float ratio = (float)randVal/100.0f;
		if(ratio < wantrate)
			return true;
		
		return false;
	}
	/// <summary>
	/// Returns the cosine between the facing and the direction to the target: 1 straight ahead, 0
	/// to the side, -1 behind. It needs a parent transform.
	/// </summary>
	public float TargetDot() {
		Vector3 v = cachedTransform.parent.TransformDirection (transform.forward);	//부모의 벡터
		
		Vector3 position = targetCachedTransform.position - cachedTransform.position;
		
		v.Normalize ();
		position.Normalize ();

		return Vector3.Dot (v, position);
	}
	
	public float TargetDot(Transform transTarget) {
		Vector3 v = cachedTransform.parent.TransformDirection (transform.forward);	//부모의 벡터
		
		Vector3 position = transTarget.position - cachedTransform.position;
		
		v.Normalize ();
		position.Normalize ();

		return Vector3.Dot (v, position);
	}
	
	//마지막 죽음 센텐스에서 나를 근처에 있으면 타겟팅 하고 있떤 놈들을 풀어준다 
	public void ClearMyTarget() {
		if(target != null) {
			// Gives back the slot this guy held around its target.
			target.MyAround.EmptyPlayerPoint(this);
		}
	}
	
	public AnimationState CrossPlay(string strAnim, float crossfadetime = 0.1f)	{
		//애니가 없으면 리턴한다 
		if(GetComponent<Animation>()[strAnim] == null) return null;
		
		// A clip that is already playing gets a queued copy cross-faded in at once, and the copy's
		// state is returned instead of the original.
		if(GetComponent<Animation>().IsPlaying(strAnim)){	//재생중이면 다음 정보를 내준다 
			AnimationState toState = GetComponent<Animation>().CrossFadeQueued(strAnim, crossfadetime, QueueMode.PlayNow);
			return toState;
		}
		else {
			GetComponent<Animation>().CrossFade(strAnim, crossfadetime);
		}
		
		return GetComponent<Animation>()[strAnim];
	}
}
