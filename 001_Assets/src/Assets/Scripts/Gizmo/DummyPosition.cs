/*
 * Draws an editor marker for a tagged spawn or placement point.
 */
using UnityEngine;

public class DummyPosition : MonoBehaviour {
	public enum DmyTag
	{
		Player,				//플레이어의 시작위치 
		Enemy,				//좀비의 시작위치 
		BossStart,			//보스의 시작위치 
		BossSet,
		BossMelee,
		BossRange,
		SpawnObject,
		SpawnTarget,
		BabySpawn,
		SpawnObjectB,
	}	
	
	public DummyPosition.DmyTag Tag;
	
	public void OnDrawGizmos()
	{
		// Tags from BossStart onward draw red, Enemy draws yellow and Player draws blue; the
		// sphere has radius 0.5 and the ray points along forward.
		Gizmos.color = (Tag >= DmyTag.BossStart) ? Color.red : (Tag == DmyTag.Enemy) ? Color.yellow : Color.blue;
		Gizmos.DrawSphere(transform.position,0.5f);
		Gizmos.DrawRay(transform.position, transform.forward);
	}
}
