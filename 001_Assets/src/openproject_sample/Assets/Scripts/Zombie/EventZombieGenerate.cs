/*
 * Plays a scripted stage as a list of events that the GenerateObject coroutine runs one after
 * another, with each entry's eventKind choosing the action. Some events move, free or reposition
 * the zombies in the spawn manager's clonedObjects; others reassign spawns, show dialogs or
 * results, or spawn objects. Timing comes from yields on delayStart or duration, so a later event
 * waits until the earlier waits finish. Preparing has to run first, so that ExplosiveObject and
 * AddObject entries have their objectPrefab loaded from objectName.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;

[Expandable(true)]
public class EventZombieGenerate : BaseZombieGenerate {
    public enum Event
    {
		None,
        MovePosition,
		SetPosition,
		FadeIn,
		FadeOut,
		Message,
		ResultShow,
		MusicPlay,
		MusicStop,
		Dialog,
		LockCursor,
		FreeCursor,
		FreeZombie,					//모든 좀비를 움직이게 한다
		SetEnviromentColor,
		Unknown1,
		AssignOurSpawn,	
		WaitZombieRemain,			
		Active,						//0~1 사이의 값 중에서 0.5 이하는 비활성화 ,  이상이면 액티브 시킨다 
		UnActive,
		ExplosiveObject,
		AddObject,
		AssignBossPosition,
		DestroyAllOurTeam,
    }	
	
	public enum Effect
	{
		None,
		AlphaFlash,
		ScaleAppear,
		ColorFlash
	}
	
	/// <summary>
	/// One scripted step. The Is* methods below tell the inspector which fields apply to the chosen
	/// eventKind.
	/// </summary>
	[Expandable] [System.Serializable]
	public class EventData
	{
        [Inspect] public Event eventKind;
        [Inspect("IsEffect")] public Effect effectEvent;
        [Inspect("IsPositionNeed")] public Transform positionNext;
        [Inspect("IsSuccessNeed")] public bool isSuccess;
        [Inspect("IsSuccessNeed")] public int nextStage;
		
		//########메세지 출력 
        [Inspect("IsMsgNeed")] public string msgEvent;

        //########다이얼로그 출력
		[Inspect("IsDialog")] public string textDialog;
        [Inspect("IsDialog")] public string textName;
		public string objectName;
		public GameObject	objectPrefab;
        [Inspect("IsDialog")] public Dialog.ePortraitKind imgPortrait;
		
        //########시간
        [Inspect] public float delayStart;
        [Inspect] public float delayEnd;
        [Inspect] public float duration;
		
        [Inspect("IsAudio")] public AudioClip sourceAudio;
		//이펙트에 관련된 데이터 
        [Inspect("IsCurveNeed")] public AnimationCurve curveEvent = new AnimationCurve();
		/// <summary>
		/// The inspector offers only the names returned by GetExplosiveObject. The value is stored
		/// in objectName, which Preparing turns into a prefab.
		/// </summary>
		[Inspect("IsExplosive")] [Restrict("GetExplosiveObject")]
		public string ExplosiveObject 
		{
			get 
			{ return objectName; }
			set {objectName = value;}
		}
		
		private List<string> GetExplosiveObject()
		{
			List<string>	kResult = new List<string>();
			// Lists every asset under the Resources folder "ExplosiveObject", the same path prefix
			// that Preparing loads from.
			Object[]		kLoadObjects = Resources.LoadAll("ExplosiveObject");
			foreach(Object kObject in kLoadObjects) {
				kResult.Add(kObject.name);
			}
			
			return kResult;
		}
		
		/// <summary>
		/// These events read positionNext, so it must be assigned for each of them.
		/// </summary>
		public bool IsPositionNeed() {
			return (eventKind == Event.SetPosition || 
				    eventKind == Event.MovePosition 
					|| eventKind == Event.Active 
					|| eventKind == Event.UnActive 
					|| eventKind == Event.ExplosiveObject 
					|| eventKind == Event.AssignOurSpawn 
					|| eventKind == Event.AssignBossPosition 
					|| eventKind == Event.SetEnviromentColor 
					|| eventKind == Event.AddObject);
		}
		
		public bool IsCurveNeed() {
			return (eventKind == Event.MovePosition);
		}
		
		public bool IsAudio(){
			return (eventKind == Event.MusicPlay);
		}
		
		public bool IsDialog(){
			return (eventKind == Event.Dialog);
		}

		public bool IsMsgNeed() {
			return (eventKind == Event.Message);
		}

		public bool IsSuccessNeed() {
			return (eventKind == Event.ResultShow);
		}
		
		public bool IsEffect() {
			return (eventKind == Event.Message);
		}
		
		public bool IsExplosive() {
			return (eventKind == Event.ExplosiveObject);
		}
		
		public override string ToString()
		{
			// Formats the step as kind, duration and message, for example "Message:2(Hello)".
			return string.Format("{0}:{1}({2})",eventKind, duration, msgEvent);
		}
	}
	
    [Inspect]
    public List<EventData> eventList = new List<EventData>();
	
	public override void CheckRemoveObject( Transform objTarget ) {
		
	}
		
	/// <summary>
	/// Entries without an objectName are skipped. A name that loads nothing leaves any existing
	/// objectPrefab as it was.
	/// </summary>
	public override void Preparing() {
		foreach(EventData info in eventList) {
			if(string.IsNullOrEmpty(info.objectName)) continue;
			GameObject kObject = MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("ExplosiveObject/"+info.objectName);
			if(kObject != null)
				info.objectPrefab = kObject;
		}
	}
	
	//프로파일 정보 
	public override string ToString()
	{
		return "이벤트 ";
	}
	
	//여기가 이벤트 주기를 설정해주는 부분입니다.
	public override IEnumerator GenerateObject(ZombieSpawnManager manager)
	{
		int localdelay1000 = 0;
		yield return new WaitForSeconds(localdelay1000/1000.0f);
		
		foreach(EventData info in eventList) {
			switch(info.eventKind) {
			case Event.None :			//Do Nothing
				break;	
			case Event.MovePosition : {		//네비게이션 정보가 없으면 트랜스폼을 이용해 정보를 가놓만 한다 
				//움직일 객체를 찾는다 
				Vector3 vt = info.positionNext.position+(Vector3.up*3);
				Quaternion rot = info.positionNext.rotation;
				int cCount = manager.clonedObjects.Count;
				
				//이 객체가 가지고 있는 내포정보를 체크해준다 
				for(int i=0;i<cCount;i++) {
					ZombieBase clone = manager.clonedObjects[i];
					
					// Every clone receives the event's curve before the wait of duration seconds.
					// After the wait, the clone is placed at the target with its navigation agent
					// disabled.
					if(info.curveEvent != null) {
						clone.CurveControl = info.curveEvent;
					}
				}
				
				//이벤트가 완료되기를 기다린다 
				yield return new WaitForSeconds(info.duration);
				
				for(int i=0;i<cCount;i++) {
					ZombieBase clone = manager.clonedObjects[i];
					if(clone == null) continue;
					clone.transform.localPosition = vt;
					clone.transform.localRotation = rot;
					if(clone.NaviInfo != null)
						clone.NaviInfo.enabled = false;
					break;
				}
				
				break;
			}
			case Event.SetPosition : {
				// Unlike MovePosition, this has no height offset and no wait, and every non-null
				// clone is moved.
				Vector3 vt = info.positionNext.position;
				
				int cCount = manager.clonedObjects.Count;
				for(int i=0;i<cCount;i++) {
					if(manager.clonedObjects[i] == null) continue;
					manager.clonedObjects[i].transform.localPosition = vt;
				}
				
				break;
			}	
			case Event.FadeIn : {
				yield return new WaitForSeconds(info.delayStart);
				Debug.Log("Event.FadeIn");
				break;
			}
	        case Event.FadeOut: {
	            yield return new WaitForSeconds(info.delayStart);
	            Debug.Log("Event.FadeOut");
	            break;
            }
	        case Event.Message: {
	            yield return new WaitForSeconds(info.delayStart);
	            Debug.Log(info.msgEvent);
	            break;
            }
	        case Event.ResultShow: {
	            yield return new WaitForSeconds(info.delayStart);
	            // The result panel appears only while the player's health ratio is above zero.
	            if (PlayerDamageSingle.Instance.HealthRatio > 0) UISingletone<GameResult>.Instance.Show(info.isSuccess);
	            break;
            }
	        case Event.MusicPlay: {
	            
	            break;
            }
	        case Event.MusicStop: {
	            
	            break;
            }
	        case Event.Dialog: {
				//다이얼로그 출력 
				MonoSingletone<GamePlay>.Instance.ShowDialog(info.imgPortrait, info.sourceAudio, info.textName, info.textDialog, info.duration);
	            break;
            }
			case Event.SetEnviromentColor : {
				// positionNext's local position carries the colour as values from 0 to 255: (255,
				// 128, 0) gives about (1, 0.5, 0).
				Color kColor = new Color(info.positionNext.localPosition.x/255, info.positionNext.localPosition.y/255, info.positionNext.localPosition.z/255);
				
				GamePlay.SetAmbiantLight(kColor);
				break;
			}
			case Event.AssignOurSpawn : {
				//우리 팀 스폰을 재할당 한다 
				//찾은 놈들 중에서 첫번째 놈으로 할당한다 
				Vector3 vt = info.positionNext.position;
				// Takes the first of our team's spawn objects within 3 units of positionNext. If
				// none is that close, nothing is reassigned.
				foreach(GameObject spawn in MonoSingletone<ZombieSpawnChapter>.Instance.ourTeamObjects) {
					float diff = (spawn.transform.position - vt).magnitude;
					if(diff < 3)	//몬스터 히트 포인트랑 스폰 위치를 구별함 이거 3으로 정해준 이유는 현재 이벤트 스테이지 잡기 방법과 동일하다 
					{
						MonoSingletone<ZombieSpawnChapter>.Instance.AssignSpawn(spawn);
						break;
					}
				}
				
				break;
			}
			case Event.AssignBossPosition : {
				//우리 팀 스폰을 재할당 한다 
				//찾은 놈들 중에서 첫번째 놈으로 할당한다 
				Vector3 vt = info.positionNext.position;
				// Uses the same 3-unit match as AssignOurSpawn, but the spawn it finds becomes the
				// boss spawn.
				foreach(GameObject spawn in MonoSingletone<ZombieSpawnChapter>.Instance.ourTeamObjects) {
					float diff = (spawn.transform.position - vt).magnitude;
					if(diff < 3)	//몬스터 히트 포인트랑 스폰 위치를 구별함 이거 3으로 정해준 이유는 현재 이벤트 스테이지 잡기 방법과 동일하다 
					{
						MonoSingletone<ZombieSpawnChapter>.Instance.AssignBossSpawn(spawn);
						break;
					}
				}
				
				break;
			}
			case Event.DestroyAllOurTeam : {
			        Object.DestroyObject(manager.gameObject);
			        manager.gameObject.SetActive(false);
			        break;
			}
			case Event.LockCursor : 
			{
				yield return new WaitForSeconds(info.duration);
				break;
			}
			case Event.FreeCursor : 
			{
				yield return new WaitForSeconds(info.duration);
				break;
			}
			case Event.FreeZombie :
			{
				//움직이는 놈들은 내비 게이션을 활성화시켜서 초기화시켜준다 
				int cCount = manager.clonedObjects.Count;
				for(int i=0;i<cCount;i++) {
					// Only clones flagged IsMove get their navigation agent turned back on; the
					// rest stay where they are.
					if(manager.clonedObjects[i].IsMove)
						manager.clonedObjects[i].NaviInfo.enabled = true;
				}
				break;
			}
        	case Event.ExplosiveObject : {
				GameObject kResult = null;
				// The object appears 5 units above positionNext, and the event then waits
				// delayStart.
				Vector3 v1 = info.positionNext.position + new Vector3(0,5,0);
				kResult = Instantiate(info.objectPrefab, v1, info.positionNext.rotation) as GameObject;
	            yield return new WaitForSeconds(info.delayStart);
				Debug.Log("Event.ExplosiveObject = " + info.positionNext + " " + kResult);
	            break;
        	}
			
			case Event.AddObject : {
				Vector3 v1 = info.positionNext.position;
				// Uses the exact position with no height offset, then waits delayStart.
				GameObject clone = Instantiate(info.objectPrefab, v1, info.positionNext.rotation) as GameObject;
	            yield return new WaitForSeconds(info.delayStart);
	            break;
        	}
				
			case Event.WaitZombieRemain :
				break;
			
			case Event.Active :
				break;
			case Event.UnActive :
				break;
			}
		}
	}
}
