/*
 * Spawns monsters one after another on delays, as a coroutine run for ZombieSpawnManager. Normally
 * it walks spawnList once, waiting each entry's tiemDelay; inside an endless dungeon it spawns the
 * round's MonsterCount instead, cycling through the list, waiting the round's DelayTime, and
 * picking random entries on boss rounds. After spawning it can wait until no monsters remain,
 * clears the manager's forced-success and kill-all flags, and pauses briefly. Preparing must run
 * first for prefab entries, and CheckRemoveObject drops targets that disappear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine;

[ExpandableAttribute(true)]
public class TimeZombieGenerate : BaseZombieGenerate
{
	/// <summary>
	/// When true, GenerateObject does not finish until the manager reports no team 1 monsters and
	/// no objects.
	/// </summary>
	[Inspect]
	public bool isWaitZombieRemain = true;

	[Inspect]
	public List<SpawnData> spawnList = new List<SpawnData>();

    [System.Serializable]
		[ExpandableAttribute]
		public class SpawnData
		{
			[Inspect(1)]
			public bool isTable = true;

			[Inspect("IsTable", 2)]
			public int zombieIndex = 0;

			/// <summary>
			/// Seconds waited before this entry spawns, counted from the previous spawn.
			/// </summary>
			[Inspect(2)]
			public float tiemDelay = 0;

			[Inspect("IsNotTable", 3)]
			[Restrict("GetZombieList")]
			public string ZombieList
			{
				get { return zombieName; }
				set { zombieName = value; }
			}

			public string zombieName;

			[Inspect(4)]
			public Transform zombePosition = null;

			[Inspect(5)]
			public bool IsTargetPosition = false;

			[Inspect(6)]
			public bool isBoss = false;

			[Inspect(6)]
			public bool isOurTeam = false;

			[Inspect("IsTargetPlayer", 6)]
			public Transform TargetPosition = null;

			[Inspect("IsBoss", 7)]
			public List<Transform> bossPositions = null;

			[Inspect(8)]
			public BaseZombieGenerate.ZomveDiffcult diffcult = BaseZombieGenerate.ZomveDiffcult.Always;


			// ------------------------------------------------------------------------
			private List<string> GetZombieList()
			{
				List<string> avName = new List<string>();
				UnityEngine.Object[] avList = Resources.LoadAll(@"Monsters/Prefabs");

				foreach (var item in avList)
				{
					avName.Add( item.name);
				}

				return avName;
			}

			public ZombieBase zombieCharacter { get; set;}
			public bool IsTargetPlayer()
			{
				bool isTemp = true;
				return IsTargetPosition == isTemp;
			}
			public bool IsTable()
			{
				bool isTemp = true;
				return isTable == isTemp;
			}
			public bool IsNotTable()
			{
				return isTable == false ;
			}
			public bool IsBoss()
			{
				bool isTemp = true;
				return isBoss == isTemp;
			}

			public override string ToString ()
			{
				// Returns empty unless both a resolved prefab and a spawn point are present.
				if (zombieCharacter != null && zombePosition != null)
				{
					return string.Format("Time:{0}:{1})", zombieCharacter.name, zombePosition.name);
				}
				return string.Empty;
			}
		}

    /// <summary>
    /// Entries aimed at the removed object stop targeting it, so later spawns fall back to the
    /// player or to no target.
    /// </summary>
    public override void CheckRemoveObject(Transform objTarget)
    {
        foreach (var one in spawnList)
        {
            if (one.TargetPosition == objTarget)
            {
                one.TargetPosition = null;
                one.IsTargetPosition = false;
            }

        }
    }

	public override IEnumerator GenerateObject(ZombieSpawnManager manager)
	{
		// The timer UI is optional and is started only when an instance exists.
		if (null != UISingletone<GameTopTime>.Instance)	UISingletone<GameTopTime>.Instance.StartTimer();
		MonoSingletone<ZombieSpawnManager>.Instance.ClearDropItem();

        bool bEndlessDungeon = null != AEndlessDungeon.R();
        int iGenCount = spawnList.Count;
        if (true == bEndlessDungeon)
        {
            // Example: MonsterCount 7 with 3 entries spawns entries 0,1,2,0,1,2,0 through i %
            // Count, so spawnList must not be empty.
            iGenCount = AEndlessDungeon.R().RoundData.MonsterCount;
        }

		for (var i = 0 ; i < iGenCount ; i++)
		{
			// Stops spawning early once the manager flags forced success; the flag is cleared
			// further down.
			if (manager.IsPerforceSuccess)		break;

			SpawnData itemone = spawnList[i % spawnList.Count];

            // 무한 던전
            if (true == bEndlessDungeon)
            {
                // 딜레이...
                yield return new WaitForSeconds(AEndlessDungeon.R().RoundData.DelayTime);

                // 보스는 리스트에 있는 것중 아무거나 일단...
                if (EndlessDungeonTable.MonsterType.Boss == AEndlessDungeon.R().RoundData.Type)
                {
                    // Boss rounds replace the cycled entry with a random one; the int Range
                    // excludes Count, so the index stays valid.
                    int iIndex = UnityEngine.Random.Range(0, spawnList.Count);
                    itemone = spawnList[iIndex];
                }
            }
            else
            {
                yield return new WaitForSeconds(itemone.tiemDelay);
            }

            // null 난이도 저장되어 pass
            if (itemone.diffcult != ZomveDiffcult.Always && MonoSingletone<PlayInformation>.Instance.Diffculty != (int)itemone.diffcult)
                continue;

			// A prefab entry that Preparing could not load reaches Create with zombieCharacter
			// unset.
			var zombieOne = itemone.isTable ? Create(itemone.zombieIndex, itemone.zombePosition, null, manager.RootPosition) : Create(itemone.zombieCharacter, itemone.zombePosition, null, manager.RootPosition);

            if (true == itemone.IsTargetPosition)
            {
                // TargetPosition must be set whenever IsTargetPosition is true, because
                // .gameObject is read before the null check.
                zombieOne.Target = itemone.TargetPosition.gameObject;

                if (null != zombieOne.Target)
                {
                    var kCom = zombieOne.Target.GetComponent<PlayerDamageBarrel>();
                    if (null != kCom)
                    {
                        kCom.m_bIsEnemyTargeted = true;
                    }
                }
            }
            else
            {
                zombieOne.Target = itemone.isOurTeam ? null : manager.Player.gameObject;
            }
			// Unlike the all-at-once generator, spawns are neither paused nor held here; each one
			// joins the manager as soon as it is created.
			zombieOne.Positions = itemone.bossPositions;
            zombieOne.Team = itemone.isOurTeam ? (int)Team.eYourTeam : (int)Team.eEnemey;
			manager.Add(zombieOne);
		}


		// A kill-all request raised during spawning is applied once spawning ends.
		if (true == manager.IsAllKillMonster)
		{
			manager.AllKill();
		}


		// Polls every 0.1 s until both counts reach zero; in an endless dungeon, a revival kills
		// everything and ends the wait.
		while (true == isWaitZombieRemain)
        {
            int iCount1 = manager.GetTeamCount(1);
            int iCount2 = manager.GetObjectCount();
		    if (0 >= iCount1 && 0 >= iCount2) break;
            
            if (true == bEndlessDungeon && AEndlessDungeon.R().Revival)
            {
                manager.AllKill(); 
                break; 
            }

			yield return new WaitForSeconds(0.1f);
		}

		// Cleared here so that a later run starts with both flags false.
		manager.IsPerforceSuccess = false;
		manager.IsAllKillMonster = false;

        if (null != AEndlessDungeon.R())
        {
            // Waits 3 s when drop items exist, otherwise 0.5 s, before the coroutine ends.
            if (MonoSingletone<ZombieSpawnManager>.Instance.isHaveDropItem)
		    {
			    yield return new WaitForSeconds(3f);
		    }
		    else
		    {
			    yield return new WaitForSeconds(0.5f);
		    }

        }
        else
        {
            if (MonoSingletone<ZombieSpawnManager>.Instance.isHaveDropItem)
		    {
			    yield return new WaitForSeconds(3f);
		    }
		    else
		    {
			    yield return new WaitForSeconds(0.5f);
		    }
        }
	}


    /// <summary>
    /// Resolves prefab-based entries once; table entries and blank names are skipped, and a failed
    /// load leaves zombieCharacter unchanged.
    /// </summary>
    public override void Preparing()
    {
		foreach (var one in spawnList)
		{
			string strName = one.zombieName;
			// Table DATA 그대로 사용
			if ( true == one.isTable || true == string.IsNullOrEmpty(one.zombieName))	continue;

			var objZombie = MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Monsters/Prefabs/" + strName);
			if (null == objZombie)	continue;
			one.zombieCharacter = objZombie.GetComponent<ZombieBase>();
		}
    }


	public override string ToString ()
	{
		return "시간차좀비생성 ";
	}
}
