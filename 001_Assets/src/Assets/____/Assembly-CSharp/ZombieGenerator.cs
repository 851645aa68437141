/*
 * Spawns zombies over time and reports how many are still alive. Awake runs two coroutines. One
 * copies zombieParent's child count into RemainCont each second. The other waits fTimeDelayed,
 * then repeatedly waits a random interval, clones a random prefab at a random spawn point under
 * zombieParent, aims it at Player, and stops after Count spawns.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;

[AdvancedInspector] public class ZombieGenerator : MonoSingletone<ZombieGenerator>
{
	[Inspect] public float fTimeDelayed;
	[Inspect] public float fTimeStart;
	[Inspect] public float fTimeEnd;
	[Inspect] public GameObject Player;
	
	[Inspect] public List<GameObject> spawnPosition = new List<GameObject>();
	[Inspect] public List<ZombieScript> zombies = new List<ZombieScript>();
	[Inspect] public GameObject zombieParent;
	[Inspect] public int Count = 20;
	[Inspect] public int RemainCont=20;
	
	private void Awake()
	{
		StartCoroutine(Gen());
		StartCoroutine(CalcChildCount());
	}
	
	private IEnumerator CalcChildCount()
	{
		while (true)
		{
			RemainCont = zombieParent.transform.childCount;
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	private IEnumerator Gen()
	{
		yield return new WaitForSeconds(fTimeDelayed);
		
		while (true)
		{
			float randomTime = UnityEngine.Random.Range(fTimeStart, fTimeEnd);
			
			yield return new WaitForSeconds(randomTime);
			
			int randomint = UnityEngine.Random.Range(0, zombies.Count);
			
			GameObject TargetPosition = spawnPosition[UnityEngine.Random.Range(0, spawnPosition.Count)];
			
			GameObject go = Instantiate(zombies[randomint].gameObject, TargetPosition.transform.position, TargetPosition.transform.rotation) as GameObject;
			
			go.transform.parent = zombieParent.transform;
			
			ZombieScript script = go.GetComponent<ZombieScript>();
			
			script.Target = Player;
			
			// With the default 20 this stops after 20 spawns. A Count of 0 or less still spawns
			// one, because the check comes after the spawn.
			--Count;
			
			if (Count < 1)
			{
				break;
			}
		}
	}
}
