/*
 * Keeps the live list of guys, answers range queries over it, and turns mouse input into camera
 * panning and guy spawning. Guys join through AddGuy and leave through RemoveGuys, and
 * FindShortRangeGuy filters that list by team, state and squared distance for NaviMan's enemy
 * searches. A one-second coroutine raises anger counters, and LateUpdate turns every HP bar to
 * face the game camera. Spawning reads selectIndex, which SelectChkBox sets from the UI toggles,
 * to pick a template and lower its remaining count in guyCount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Marks a field or property with a name given once in the constructor; the private setter keeps it
/// from changing afterwards.
/// </summary>
[System.AttributeUsageAttribute(System.AttributeTargets.Property | System.AttributeTargets.Field)]
public class ObjectNameAttribute : System.Attribute
{
	public ObjectNameAttribute(string sendId) {
		ObjectName = sendId;
	}
	public string ObjectName
	{
		get;
		private set;
	}
}

//모든 가이들을 관리하는 매니저 
//피킹을 통해 가이 소환
public class GuyManager : MonoSingletone<GuyManager> 
{
	
	//기타 UI
	public List<NaviMan>	templateMans = new List<NaviMan>();
	/// <summary>
	/// Remaining spawn count per guy type. Index i must line up with templateMans[i] and
	/// guyToggl[i], since selectIndex indexes all three lists.
	/// </summary>
	public List<int>		guyCount = new List<int>();
	public List<GuyUiToggle>guyToggl = new List<GuyUiToggle>();
	
	public Camera GameCamera;
	public Camera UiCamera;
	
	//gui
	public GameObject nametagTeam0;
	public GameObject nametagTeam1;
	
	// 경로 dot 코드	
	public GameObject dotObject;
	private UISprite dotsprite;
	
	public static UIToggle	selectToggle;
	public static int		selectIndex;
	
	//가이들 
	private List<NaviMan> guys = new List<NaviMan>();
	
	public static NaviMan SelectGuy { get; set; }
	
	public void AddGuy(NaviMan guy)
	{
		guys.Add(guy);
		if(guy.HpBar != null)
			guy.HpBar.transform.rotation = GameCamera.transform.rotation;
	}
	
	public void RemoveGuys(NaviMan guy)
	{
		guys.Remove(guy);
	}
	
	
	void Start(){
		SetCount();
		dotsprite = dotObject.GetComponentInChildren<UISprite>();
		
		StartCoroutine(TimeAnger());
	}
	
	private void SetCount() {
		for(int i=0; i<guyToggl.Count; i++) {
			guyToggl[i].labelCounter.text = guyCount[i].ToString();
		}
	}
	
    /// <summary>
    /// fLength is compared against the squared distance, so a radius of 20 needs fLength 400.
    /// Downed and invisible guys are skipped, the result is sorted nearest first, and exceptNavi is
    /// removed after sorting.
    /// </summary>
    public List<NaviMan> FindShortRangeGuy(Vector3 position, int team, float fLength, NaviMan exceptNavi = null)
	{
		List<NaviMan> returnList = new List<NaviMan>();
		foreach(NaviMan guy in guys){
			
			if( guy.state == NaviMan.NaviState.Down || guy.IsInvisible)
				continue;
			
			if(team != guy.TeamNumber)		// 같은 팀인지를 체크
				continue;
			
			if ((guy.transform.position - position).sqrMagnitude < fLength)			//제곱한 값을 비교하는 이유는 루트 연산은 부하가 크므로 제곱하여 그냥 비교하는게 좋다 
				returnList.Add(guy);
		}
		returnList.Sort( (a, b) => {
				return (a.transform.position - position).sqrMagnitude.CompareTo((b.transform.position - position).sqrMagnitude);
			});
		
		returnList.Remove(exceptNavi);	
		return returnList;
	}
	
	public List<NaviMan> FindShortRangeGuy(Vector3 position, int team, float fLength)
	{
		List<NaviMan> returnList = new List<NaviMan>();
		foreach(NaviMan guy in guys){
			
			if( guy.state == NaviMan.NaviState.Down || guy.IsInvisible)
				continue;
			
			if(team != guy.TeamNumber)		// 같은 팀인지를 체크
				continue;
			
			if ((guy.transform.position - position).sqrMagnitude < fLength)			//제곱한 값을 비교하는 이유는 루트 연산은 부하가 크므로 제곱하여 그냥 비교하는게 좋다 
				returnList.Add(guy);
		}
		returnList.Sort( (a, b) => {
				return (a.transform.position - position).sqrMagnitude.CompareTo((b.transform.position - position).sqrMagnitude);
			});
		
		return returnList;
	}
	
	public void HpBarRotation()
	{
		foreach(NaviMan guy in guys)
		{
			if(guy.HpBar != null)
				guy.HpBar.transform.parent.rotation = GameCamera.transform.rotation;
		}
	}
	
	/// <summary>
	/// Runs for as long as the manager lives, started from Start. Once per second each guy with
	/// IsTimeAnger and a nonzero maxAngerCounter gains one angerCount, with no cap applied here.
	/// </summary>
	private IEnumerator TimeAnger()
	{
		while(true)
		{
			foreach(NaviMan guyone in guys)
			{
				if(guyone.IsTimeAnger && guyone.maxAngerCounter != 0)
					guyone.angerCount ++;
			}
			
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Runs after every Update, so the HP bars use the camera's final rotation for the frame.
	/// </summary>
	void LateUpdate () {
		foreach(NaviMan guy in guys)
		{
			if(guy.HpBar != null)
				guy.HpBar.transform.rotation = GameCamera.transform.rotation;
		}
	}

	bool isDrag  = false;
	Vector3 vtOrg;
	Vector3 vtDragStart;
	bool isDragMove = false;
	
	/// <summary>
	/// A mouse drag pans the camera: a move of (dx, dy) pixels shifts it by (-dy, 0, dx) * 0.02, so
	/// 50 pixels to the right moves it 1 unit along z. Any frame that moves more than one pixel
	/// marks the press as a drag, and the release then spawns nothing.
	/// </summary>
	void Update()	{
		if (isDrag)  {
			Vector3 backVal = (Input.mousePosition - vtDragStart);
			Vector3 moveVal = new Vector3(-backVal.y,0f,backVal.x);
			GameCamera.transform.localPosition += (moveVal*0.02f);
			
			vtDragStart = Input.mousePosition;
			if (moveVal.magnitude > 1f) {
				isDragMove = true;
			}
		}
		
		// Button-up is checked before button-down, so a release finishes the previous press before
		// a new drag can start.
		if (Input.GetMouseButtonUp(0)) {
			
			if (!isDragMove) {
				RaycastHit hit;
				// Spawns only when the UI camera ray hits nothing, the game camera ray hits
				// something within 100 units, and the selected type still has a count above zero.
				if ( !Physics.Raycast(UiCamera.ScreenPointToRay(Input.mousePosition),out hit, 100f)
					&& Physics.Raycast(GameCamera.ScreenPointToRay(Input.mousePosition),out hit, 100f)
					&& guyCount[selectIndex] > 0 ){
					
					string strLayerName = LayerMask.LayerToName(hit.collider.gameObject.layer);
					if (strLayerName == "Floor") {
						// The clone appears 2 units above the hit point, joins team 1, and is
						// parented under this manager before its count drops and the labels
						// refresh.
						GameObject clone = Instantiate(templateMans[selectIndex].gameObject, hit.point+Vector3.up*2,Quaternion.identity) as GameObject;
						
						NaviMan man = clone.GetComponent<NaviMan>();
						man.TeamNumber = 1;
						
						clone.transform.parent = transform;
						guyCount[selectIndex]--;
						
						SetCount();
					}
					
				}
			}
			isDrag = false;
		}
		
		
		if (Input.GetMouseButtonDown(0)) 		{
			isDrag = true;
			isDragMove = false;
			vtOrg = dotObject.transform.position;
			vtDragStart = Input.mousePosition;
		}
		
		
		// Right-click spawns at once, with no drag check, and puts the clone on team 0.
		if (Input.GetMouseButtonDown(1)) 		{
			vtOrg = dotObject.transform.position;
			RaycastHit hit;
			
			//칸토네이션
			if ( !Physics.Raycast(UiCamera.ScreenPointToRay(Input.mousePosition),out hit, 100f)
				&& Physics.Raycast(GameCamera.ScreenPointToRay(Input.mousePosition),out hit, 100f)
				&& guyCount[selectIndex] > 0 ){
				
				string strLayerName = LayerMask.LayerToName(hit.collider.gameObject.layer);
				if (strLayerName == "Floor") {
					GameObject clone = Instantiate(templateMans[selectIndex].gameObject, hit.point+Vector3.up*2,Quaternion.identity) as GameObject;
					NaviMan man = clone.GetComponent<NaviMan>();
					man.TeamNumber = 0;
					clone.transform.parent = transform;
					
					guyCount[selectIndex]--;
					SetCount();
				}
			}
			
		}
		
	}
	
	//칸토네이션 조건
	public void SelectChkBox(UIToggle toggle)
	{
		// Only a toggle turning on changes the selection; turning one off leaves selectIndex on
		// the last chosen type.
		if(toggle.value){
			selectToggle = toggle;
			for(int i=0; i<guyToggl.Count; i++) {
				if(toggle == guyToggl[i].toggle) {
					selectIndex = i;
					selectToggle = toggle;		
				}	
			}
		}
	}
}
