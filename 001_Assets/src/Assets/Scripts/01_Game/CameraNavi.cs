/*
 * Each frame, casts a ray from the mouse to highlight the Architecture under the cursor. While the
 * left button is held, it pans the game camera over the XZ plane. A release that did not become a
 * drag opens the UISample panel for the highlighted building. isDrag and isDragMove carry the drag
 * state across frames. UiShow is only read in this class.
 */
using UnityEngine;

public class CameraNavi : MonoSingletone<CameraNavi> {
	public bool UiShow {
		get;
		set;
	}
	
	public Camera GameCamera;
	public Camera UiCamera;
	
	public GameObject dotObject;
	bool isDrag;
	bool isDragMove;
	bool isMousePress;
	Vector3 vtDragStart;
	Vector3 vtOrg;
	
	RaycastHit hit;
	Architecture SelectBulding;
	
	Color selectColor = new Color(0.6f, 1f, 0.6f, 1f);
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// When the ray misses, the previously highlighted building stays selected. Hovering a new
		// object restores the old one to white.
		if( Physics.Raycast(GameCamera.ScreenPointToRay(Input.mousePosition), out hit, 500f) ){
			Architecture Bulding = hit.collider.gameObject.GetComponent<Architecture>();
			if (SelectBulding != Bulding) {
				if (SelectBulding != null) {
					SelectBulding.GetComponent<Renderer>().material.color = Color.white;
				}
				
				if (Bulding != null) {
					Bulding.GetComponent<Renderer>().material.color = selectColor;
				}
				
				SelectBulding = Bulding;
			}
       }
		
		if (isDrag) {
			Vector3 mouseMoveVt = Input.mousePosition - vtDragStart;
			
			// The mouse delta is inverted and scaled by 0.02. Moving 50 pixels right shifts the
			// camera 1 unit left. The drag threshold below is tested on the unscaled pixel delta.
			Vector3 moveVt = new Vector3(-mouseMoveVt.x, 0f, -mouseMoveVt.y);
				
			GameCamera.transform.position += moveVt * 0.02f;
			
			vtDragStart = Input.mousePosition;
			
			if (moveVt.magnitude > 1f){
				isDragMove = true;
			}
		}
		
		// Release is handled before press, so a press in this frame starts a fresh drag with
		// isDragMove reset.
		if (Input.GetMouseButtonUp(0)) {
			isDrag = false; 
		}
		
		if (Input.GetMouseButtonDown(0)) {
			isDrag = true;
			isDragMove = false;
			vtDragStart = Input.mousePosition;
		}
		
  		// A release after a movement of more than 1 pixel counts as a drag and opens nothing.
  		if (!MonoSingletone<UISample>.Instance.IsShow && !isDragMove) {
			if (Input.GetMouseButtonUp(0)) {
				if (SelectBulding != null) {
					MonoSingletone<UISample>.Instance.Set(SelectBulding);
					MonoSingletone<UISample>.Instance.Show();
					MonoSingletone<UISample>.Instance.ShowActivity(true);
					SelectBulding = null;
					isDrag = false;
				}
			}
		}
		else if (MonoSingletone<UISample>.Instance.IsShow && !CameraNavi.Instance.UiShow) {
			MonoSingletone<UISample>.Instance.ShowActivity(false);
		}
		
		if (SelectBulding != null) {
			// The absolute cosine gives a 0 to 1 pulse that repeats every π/2 seconds, blending
			// the tint between white and selectColor.
			float share = Mathf.Cos(Time.time*2f);
			if (share < 0f) {
				share *= -1f;
			}
			
			Color colorVal = Color.Lerp(Color.white, selectColor, share); 
			SelectBulding.GetComponent<Renderer>().material.color = colorVal;
		}
	}
}
