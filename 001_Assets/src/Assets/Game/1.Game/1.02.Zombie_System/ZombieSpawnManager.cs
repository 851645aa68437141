/*
 * Keeps one scene-wide registry of live zombies, extra objects, drop items and projectiles, and
 * runs spawning from a list of ZombieGenData entries. StartZombieGen picks an entry, calls
 * Preparing on each of its BaseZombieGenerate steps, then starts ProcessZombeGen. That coroutine
 * waits one second and runs each step's GenerateObject coroutine in order, each one finishing
 * before the next starts. When an endless dungeon is present, the coroutine ends by moving to the
 * next round or reviving the player, then calls StartZombieGen again, so rounds repeat. The query
 * methods filter the zombie list by team, death state, distance and health ratio.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AdvancedInspector;

/// <summary>
/// 좀비 생성매니져
/// </summary>
[AdvancedInspector]
public class ZombieSpawnManager : MonoSingletone<ZombieSpawnManager>
{
	[Inspect]
    public Transform RootPosition;

	[Inspect]
    public List<ZombieGenData> listGenDatas = new List<ZombieGenData>();
    public UnitZombieGenerate UtilZombie = new UnitZombieGenerate();

    /// <summary>
    /// Zombies register themselves through Add and leave through Remove; several methods first call
    /// Remove(null), which takes out only the first null entry it finds.
    /// </summary>
    private List<ZombieBase> listZombies = new List<ZombieBase>();
    public List<ZombieBase> clonedObjects { get { return listZombies; } }
    private List<GameObject> listObjects = new List<GameObject>();
    private List<DropItem> listDrops = new List<DropItem>();

    public List<Transform> SpawnList = new List<Transform>();
    public List<Transform> BossPositionList = new List<Transform>();

    private List<CollProjectile> m_kListProjectTiles = new List<CollProjectile>();


    // 좀비 마리수 Get정보
    public int ZombieCount 
    {
        get { return listZombies.Count; }
    }

    public bool IsUseDialogUI { get; set; }

    public bool isHaveDropItem
    {
        get
        {
            return listDrops.Count > 0;
        }
    }

    public Transform Player { get; set; }

    public Func<bool> IsClear { get; set; }
    public Func<bool> IsClearAll { get; set; }

    public bool IsPerforceSuccess { get; set; }
    public bool IsAllKillMonster { get; set; }

    public void Add(ZombieBase dataOne)
    {
        listZombies.Add(dataOne);
    }

    public void AddObject(GameObject objOne)
    {
        listObjects.Add(objOne);
    }

    public void AddDropItem(DropItem objOne)
    {
        listDrops.Add(objOne);
    }

    public ZombieGenData CurrentGenData { get; private set; }

    /// <summary>
    /// After the zombie is dropped from the list, its GameObject is passed to every remaining
    /// zombie's RemoveZombie through RemoveTarget.
    /// </summary>
    public void Remove(ZombieBase dataOne)
    {
        listZombies.Remove(dataOne);

        // 데이터에서 확실하게 지운다.
        RemoveTarget(dataOne.gameObject);
    }

    public void RemoveObject(GameObject dataOne)
    {
        listObjects.Remove(dataOne);
    }

    public void RemoveTarget(GameObject dataOne)
    {
        listZombies.Remove(null);
        foreach (var one in listZombies)
        {
            one.RemoveZombie(dataOne);
        }
    }

    public void RemoveDropItem(DropItem item)
    {
        listDrops.Remove(item);
    }

    public void ClearDropItem()
    {
        listDrops.Clear();
    }

    public void AllKill()
    {
        listZombies.Remove(null);
        foreach (var one in listZombies)
        {
            one.PerforceDie();
        }
    }

    public void TeamKill(int team)
    {
        listZombies.Remove(null);
        foreach (var one in listZombies)
        {
            if (one.Team == team)
                one.PerforceDie();
        }
    }

    /// <summary>
    /// With no spawn points this falls back to the player's position, so Player must be set by
    /// then; the int range excludes Count, so the index is always valid.
    /// </summary>
    public Vector3 GetOurSpawnPosition()
    {
        if (SpawnList.Count < 1)
        {
            return Player.transform.position;
        }
        return SpawnList[UnityEngine.Random.RandomRange(0, SpawnList.Count)].position;
    }

    public int GetTeamCount(int team)
    {
        return listZombies.FindAll(data => data.Team == team).Count;
    }

    /// <summary>
    /// The result is the number of GameObjects registered through AddObject, not the number of
    /// zombies.
    /// </summary>
    public int GetObjectCount()
    {
        listZombies.Remove(null);
        return listObjects.Count;
    }

    /// <summary>
    /// The zombie's Radius is taken off its centre distance, so its edge counts: at distance 5 with
    /// Radius 1 and length 4.5, 5 - 1 = 4 &lt; 4.5 and it is included.
    /// </summary>
    public List<ZombieBase> GetZombiles(Vector3 position, float length)
    {
        return listZombies.FindAll(data => (data.transform.position - position).magnitude - data.Radius < length);
    }

    // 해당하는 좀비정보
    public ZombieBase this[int index]
    {
        get 
        {
            if (listZombies.Count <= index)
            {
                return null;
            }
            return listZombies[index]; 
        }
    }

    /// <summary>
    /// Picks a random living member of the team; the distance sort does not bias the pick. If team
    /// 0 has no living members, the player is returned instead.
    /// </summary>
    public GameObject FindTeamOne(int Team, Vector3 center)
    {
        var listAny = listZombies.FindAll(data => data.Team == Team && data.IsDieState == false);
        if (listAny == null || listAny.Count < 1)
        {
            if (Team == 0)
                return Player.gameObject;
            else
                return null;
        }

        listAny.Sort((l, r) => { return (l.transform.position - center).magnitude.CompareTo((r.transform.position - center).magnitude); });

        return listAny.ElementAt(UnityEngine.Random.Range(0, listAny.Count)).gameObject;
    }

    /// <summary>
    /// Same filter and fallback as FindTeamOne, but returns the nearest living member.
    /// </summary>
    public GameObject FindTeamOneClose(int Team, Vector3 center)
    {
        var listAny = listZombies.FindAll(data => data.Team == Team && data.IsDieState == false);
        if (listAny == null || listAny.Count < 1)
        {
            if (Team == 0)
                return Player.gameObject;
            else
                return null;
        }

        listAny.Sort((l, r) => { return (l.transform.position - center).magnitude.CompareTo((r.transform.position - center).magnitude); });

        return listAny[0].gameObject;
    }

    /// <summary>
    /// Keeps only the entries that are still registered here; returns null, not an empty list, when
    /// the input is null or nothing survives.
    /// </summary>
    public List<ZombieBase> AdjustList(List<ZombieBase> listData)
    {
        if (listData == null)
        {
            return null;
        }
        List<ZombieBase> listResult = new List<ZombieBase>();
        foreach (var one in listData)
        {
            var target = one; 
            if (listZombies.Find(data => data == target) != null)
            {
                listResult.Add(target);
            }
        }
        if (listResult.Count < 1)
        {
            return null;
        }
        return listResult;
    }

    /// <summary>
    /// Returns null rather than an empty list, so callers must check for null.
    /// </summary>
    public List<ZombieBase> FindTeam(int Team, Vector3 center, float Length)
    {
        var listAny = listZombies.FindAll(data => data.Team == Team && data.IsDieState == false && (data.transform.position - center).magnitude < Length);
        if (listAny == null || listAny.Count < 1)
        {
            return null;
        }
        return listAny;
    }

    /// <summary>
    /// HealthRatio is compared with &lt;=, so a ratio of 1 takes in full-health members.
    /// </summary>
    public List<ZombieBase> FindTeamHp(int Team, Vector3 center, float Length, float ratio)
    {
        var listAny = listZombies.FindAll(data => data.Team == Team && data.IsDieState == false && data.HealthRatio <= ratio && (data.transform.position - center).magnitude < Length);
        if (listAny == null || listAny.Count < 1)
        {
            return null;
        }
        return listAny;
    }

    public void PlayLockZombies()
    {
        foreach (var one in listZombies)
        {
            one.IsStartPause = false;
        }
    }

    /// <summary>
    /// In an endless dungeon the index argument is ignored. A boss round uses the last entry. Any
    /// other round uses round - round/5 - 1 modulo Count - 1, so it never reaches the last entry:
    /// for round 7 with 4 entries, 7 - 1 - 1 = 5, and 5 % 3 = 2.
    /// </summary>
    public void StartZombieGen(int index)
    {
        if (null != AEndlessDungeon.R())
        {
            if (AEndlessDungeon.R().RoundData.Type == EndlessDungeonTable.MonsterType.Boss)
            {
                index = listGenDatas[listGenDatas.Count - 1].index;
            }
            else 
            {
                int round = AEndlessDungeon.R().Round;
                int droupTen = round / 5;
                int minus = round - droupTen - 1;
                int listbuf = listGenDatas.Count - 1;
                index = listGenDatas[minus % listbuf].index;
            }
        }

        // The result is matched on the entry's index field, not its list position; with no match
        // nothing spawns and CurrentGenData stays null.
        CurrentGenData = listGenDatas.Find(data => data.index == index);
        if (CurrentGenData == null)
        {
            return;
        }

        foreach (var one in CurrentGenData.listZombieGen)
        {
            one.Preparing();
        }
        StartCoroutine(ProcessZombeGen(CurrentGenData));
    }

    /// <summary>
    /// Reads CurrentGenData, so it needs a successful StartZombieGen first.
    /// </summary>
    public void CheckDestroyObject(GameObject objTarget)
    {        
        RemoveTarget(objTarget);

        foreach (var one in CurrentGenData.listZombieGen)
        {
            one.CheckRemoveObject(objTarget.transform);
        }
    }

    IEnumerator ProcessZombeGen(ZombieGenData data)
    {
        // A fresh UnitZombieGenerate replaces the public one at the start of every run.
        UtilZombie = new UnitZombieGenerate();
        yield return new WaitForSeconds(1f);
        foreach (var dataone in data.listZombieGen)
        {
            yield return StartCoroutine(dataone.GenerateObject(this));
        }

        // Revival takes the place of advancing: when Revival is set, the player is revived and the
        // flag cleared, and the round number stays the same.
        if (null != AEndlessDungeon.R())
        {
            if (!AEndlessDungeon.R().Revival)
                AEndlessDungeon.R().NextRound();
            else
            {
                PlayerDamageSingle.Instance.Revival();
                AEndlessDungeon.R().Revival = false;
            }

            // The 0 passed here is replaced by the endless-dungeon index logic in StartZombieGen.
            StartZombieGen(0);
        }
    }

    /// <summary>
    /// One selectable spawn plan; StartZombieGen finds it by index, and its listZombieGen steps run
    /// in list order. ToString gives text such as "[3] description".
    /// </summary>
    [Serializable]
    [Expandable]
    public class ZombieGenData
    {
        [Inspect]
        public int index = 0;

        [Inspect]
        public string description;

        [Inspect]
        [CreateDerived]
        public List<BaseZombieGenerate> listZombieGen;

        public override string ToString()
        {
            return string.Format("[{0}] {1}", index, description);
        }
    }

    /// <summary>
    /// Returns the registry list itself, not a copy, so changes callers make to it change the
    /// registry.
    /// </summary>
    public List<CollProjectile> GetProjectTileList()
    {
        return m_kListProjectTiles;
    }

    // 각각의 Projectile이 등록한다.
    public void AddProejctTileObject(CollProjectile kCom)
    {
        m_kListProjectTiles.Add(kCom);
    }

    public void DelProejctTileObject(CollProjectile kCom)
    {
        m_kListProjectTiles.Remove(kCom);
    }

    /// <summary>
    /// Like GetProjectTileList, these hand out the internal lists themselves.
    /// </summary>
    public List<DropItem> GetDropItemList() { return listDrops; }
    public List<ZombieBase> GetZombieList() {  return listZombies; }

}
