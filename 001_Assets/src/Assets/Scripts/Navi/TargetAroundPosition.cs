/*
 * Keeps a ring of candidate points around this object, one every RadiousStep degrees at distance
 * LengthTarget on the horizontal plane, for NaviMan agents to occupy. Start clamps the step,
 * builds the ring once and starts a coroutine. Every 0.4 s that coroutine raycasts toward each
 * point and marks it usable only when nothing is hit. GetEnableIndex returns the nearest usable,
 * unassigned point; callers claim it with AssingPlayerPoint and release it with EmptyPlayerPoint.
 * The three lists share indices, so they are always rebuilt together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TargetAroundPosition : MonoBehaviour {

    public int RadiousStep;   
    public float LengthTarget ;

    RaycastHit hit;
  
    Transform Target { get; set; }

    public float SqlLength { get; private set; }
    List<Vector3> enablePosition {get; set;}
    List<bool> enablePoint { get; set; }


    List<NaviMan> assignPoint { get; set; }
    public List<NaviMan> AssignPoint {
        get {
            return assignPoint;
        }
    }

    public bool IsEnable(int index) {
        return enablePoint[index];
    }

    public bool IsAssignable(int index) {
        return (assignPoint[index] == null);
    }

    /// <summary>
    /// Offsets are added to the world position without this transform's rotation, so the ring
    /// doesn't turn with the object.
    /// </summary>
    public Vector3 Position(int index) {
		return transform.position + enablePosition[index];
    }

    public int GetEnableIndex(Vector3 pos) {
       
        if(enablePoint == null) return -1;
        if(enablePoint.Count < 1) return -1;
      
        // Because fMix starts at 999, a free point more than about 31.6 units away (squared
        // distance 999 or more) is never returned; -1 means no point qualifies.
        float fMix = 999;
        int maxIndex =-1;
        for(int i = 0; i < enablePoint.Count;++i) {
           if(enablePoint[i] && assignPoint[i] == null) {
				float fvalue =(transform.position + enablePosition[i] - pos).sqrMagnitude;
               if(fvalue < fMix) {
                   fMix = fvalue;
                   maxIndex = i;
               }
           }
        }
        return maxIndex;
    }

    public void AssingPlayerPoint(int index ,NaviMan data) {
       
        assignPoint[index] = data;
    }

    /// <summary>
    /// Clears every slot that holds data, so an agent assigned to several points releases all of
    /// them.
    /// </summary>
    public void EmptyPlayerPoint(NaviMan data) {
        for(int i = 0; i <assignPoint.Count;++i ) {
            if(assignPoint[i] == data) {
                assignPoint[i] = null;
            }
        }
    }

    public void CalcEnablePosition() {

        //딱 한번만,,, 구하자, 구해두면 이동없어, 한번만 계산 하자.
        if(enablePosition == null) {
            enablePosition = new List<Vector3>();
        }
        if(enablePoint == null) {
            enablePoint = new List<bool>();
        }

        if(assignPoint == null) {
            assignPoint = new List<NaviMan>();
        }

        enablePosition.Clear();
        enablePoint.Clear();
        assignPoint.Clear();
        // A step of 30 gives 12 points at 0, 30, ..., 330 degrees; a step that doesn't divide 360
        // leaves a smaller last gap, for example a step of 100 gives points at 0, 100, 200 and
        // 300.
        for(int n = 0; n < 360 ; n += RadiousStep) {
            Quaternion Q = Quaternion.Euler(new Vector3(0, n,0));
            Vector3 posi = Q * Vector3.forward * LengthTarget;
            enablePosition.Add(posi);
            enablePoint.Add(false);
            assignPoint.Add(null);
        }
    }

	System.Collections.IEnumerator CalcEnablePoint()
	{
        while(true) {
           for(int i = 0 ; i < enablePosition.Count;++i) {
              // The ray points along the offset and stops at LengthTarget, so any collider between
              // the centre and the point marks that point blocked.
              Ray rayz = new Ray(transform.position ,enablePosition[i]);
              if(Physics.Raycast(rayz , out hit, LengthTarget)) {
                 enablePoint[i] = false;
              }
              else {
                 enablePoint[i] = true;
              }
           }
           
          yield return new WaitForSeconds(0.4f);
	   }
    }


	void  OnDrawGizmos (){
		   
       if(enablePosition ==null) { 
          return;
       }
       for(int i = 0 ; i < enablePosition.Count;++i) {
			   // Blue marks an assigned point, green a free clear point and red a blocked point.
			   if(AssignPoint[i] != null) {
				   Gizmos.color = Color.blue;
			   }
               else if(enablePoint[i]) {
                  Gizmos.color = Color.green;
               }
               else {
                  Gizmos.color = Color.red;
               }

               Gizmos.DrawSphere(transform.position + enablePosition[i], 0.3f);
       }
	}


	// Use this for initialization
	void Start () {
       // Steps under 10 degrees are raised to 10, which caps the ring at 36 points.
       if(RadiousStep < 10) RadiousStep = 10;
       SqlLength = LengthTarget* LengthTarget;
       CalcEnablePosition();
       StartCoroutine(CalcEnablePoint());
	}
	
}
