/*
 * Spawns random enemies from a configured group at random spawn points for a set time, with a
 * random gap of 0.5 to 2 s between spawns. Each spawned enemy is registered on team 1 with the
 * spawn manager, and is tracked for KillSpawnChilds when an endless dungeon is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZombieBabySpawn : MonoBehaviour
{
	/// <summary>
	/// An empty generator whose overrides do nothing. It is kept only so SpawnObject can call the
	/// inherited Create.
	/// </summary>
	public class ForSpawn : BaseZombieGenerate
	{
		public override IEnumerator GenerateObject(ZombieSpawnManager manager)
		{
			yield return new WaitForSeconds(0.5f);
		}

		public override void CheckRemoveObject(Transform objTarget)
		{
		}

		public override void Preparing()
		{
		}
	}

	[System.Serializable]
	public class ZombieGroup
	{
		public int index;

		public List<Transform> spawnList = new List<Transform>();

		public List<int> zombieList = new List<int>();
	}

	public List<ZombieGroup> genList = new List<ZombieGroup>();

	private ForSpawn SpawnUtiliy = new ForSpawn();

	private List<ZombieBase> m_kListSpawnChilds = new List<ZombieBase>();

	public void KillSpawnChilds()
	{
		// Remove deletes only the first null entry. The null check in the loop skips any others,
		// and the list keeps its entries after the kill.
		m_kListSpawnChilds.Remove(null);
		List<ZombieBase>.Enumerator enumerator = m_kListSpawnChilds.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (null != enumerator.Current)
			{
				enumerator.Current.PerforceDie();
			}
		}
	}

	public void SpawnStart(int groupIndex, List<Transform> spawnList, float time)
	{
		StartCoroutine(SpawnObject(groupIndex, spawnList, time));
	}

	public void Stop()
	{
		StopAllCoroutines();
	}

	private IEnumerator SpawnObject(int groupIndex, List<Transform> spawnList, float time)
	{
		float startTime = Time.time;
		// Replaces the group's stored spawn points with the ones passed in. Both the zombie list
		// and the spawn list must be non-empty, because index 0 of an empty list throws.
		genList[groupIndex].spawnList = spawnList;
		while (Time.time - startTime < time)
		{
			int randomOne = UnityEngine.Random.Range(0, genList[groupIndex].zombieList.Count);
			int spawnOne = UnityEngine.Random.Range(0, genList[groupIndex].spawnList.Count);
			int findOne = genList[groupIndex].zombieList[randomOne];
			Transform findspawnOne = genList[groupIndex].spawnList[spawnOne];
			ZombieBase zombieOne = SpawnUtiliy.Create(findOne, findspawnOne, MonoSingletone<PlayerDamageSingle>.Instance.transform, MonoSingletone<ZombieSpawnManager>.Instance.RootPosition);
			zombieOne.Team = 1;
			MonoSingletone<ZombieSpawnManager>.Instance.Add(zombieOne);
			// Spawned enemies are tracked only while an endless dungeon instance exists.
			if (null != AEndlessDungeon.R())
			{
				m_kListSpawnChilds.Add(zombieOne);
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2f));
		}
	}
}
