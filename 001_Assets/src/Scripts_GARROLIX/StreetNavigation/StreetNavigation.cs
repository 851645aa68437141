/*
 * Moves one walker along a list of HumanMove dummy points of rootFloor, with each point's position
 * taken relative to rootFloor. StartMove resolves moveIndexList into points, places the walker on
 * the first point and starts Move. Move steps toward each next point until it arrives, then clears
 * IsMoving and hides the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;

[AdvancedInspector]
public class StreetNavigation : MonoBehaviour 
{
	#region Inspector
    [Inspect]
    public AnimationClip walking;
    [Inspect]
    public ExternalSprite rootFloor;
    [Inspect]
    public float Speed;
    [Inspect]
    public float TurnSpeed;
    [Inspect]
    public bool IsMoving;
    int moveIndex = 0;
    public List<ExternalSprite.DummyPoint> moveList = new List<ExternalSprite.DummyPoint>();

    [Inspect]
    public List<int> moveIndexList = new List<int>();
	#endregion
	
    // Use this for initialization
	void Start () 
	{
	
	}

    public void StartMove()
    {
        // Indices with no matching dummy point are skipped, but at least one must resolve, because
        // the walker is placed on moveList[0].
        moveList.Clear();
        foreach (var data in moveIndexList)
        {
            var point = rootFloor.GetDummyPoint(ExternalSprite.eDummyType.HumanMove, data);
            if (point != null)
            {
                moveList.Add(point);
            }
        }

        moveIndex = 0;
        IsMoving = true;
        gameObject.SetActive(true);
        transform.position = moveList[moveIndex].position + rootFloor.transform.position;
        StartCoroutine(Move());
    }

    IEnumerator Move()
    {
        bool isArrival = false; 
        GetComponent<Animation>().Play(walking.name);
        while (moveIndex + 1 < moveList.Count)
        {
            isArrival = false;
            while (!isArrival)
            {
                Vector3 vtDistance = moveList[moveIndex + 1].position + rootFloor.transform.position - transform.position;
                isArrival = vtDistance.sqrMagnitude < 0.01f;
                vtDistance.Normalize();
                // Each step covers 0.1 * Speed units about every 0.01 seconds; arrival means being
                // within 0.1 units, the square root of 0.01.
                transform.position += vtDistance * 0.1f * Speed;
                vtDistance.y = 0;
                // The direction has y zeroed, so the walker turns only around the vertical axis,
                // by at most TurnSpeed degrees per step.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(vtDistance), TurnSpeed);
                yield return new WaitForSeconds(0.01f);
            }
            moveIndex++;
        }
        IsMoving = false;
        gameObject.SetActive(false);
    }
}
