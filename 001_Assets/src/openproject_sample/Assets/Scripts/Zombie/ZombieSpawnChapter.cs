using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 챕터의 우리 팀 스폰 위치들 : 이벤트가 우리 팀 / 보스 스폰 위치를 다시 정한다.
/// </summary>
public class ZombieSpawnChapter : MonoSingletone<ZombieSpawnChapter>
{
    public List<GameObject> ourTeamObjects = new List<GameObject>();

    public void AssignSpawn(GameObject objSpawn)
    {
        List<Transform> listSpawn = MonoSingletone<ZombieSpawnManager>.Instance.SpawnList;
        listSpawn.Clear();
        listSpawn.Add(objSpawn.transform);
    }

    public void AssignBossSpawn(GameObject objSpawn)
    {
        List<Transform> listSpawn = MonoSingletone<ZombieSpawnManager>.Instance.BossPositionList;
        listSpawn.Clear();
        listSpawn.Add(objSpawn.transform);
    }
}
