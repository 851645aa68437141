/*
 * Spawns a fixed group of monsters all at once, then holds them still before letting them move.
 * Each SpawnStageData entry uses either a table index or a prefab name from Monsters/Prefabs, and
 * Preparing must run before GenerateObject so prefab entries have zombieCharacter set.
 * GenerateObject is a coroutine: it creates every enabled entry that matches the current
 * difficulty, sets its target and team, registers it with the manager, waits two seconds, then
 * starts navigation. CheckRemoveObject clears entries aimed at a target that was removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine;

[ExpandableAttribute(true)]
public class SetZombieGenerate : BaseZombieGenerate
{
	[Inspect]
	public List<SpawnStageData> stageList = new List<SpawnStageData>();


	[System.Serializable]
		[ExpandableAttribute]
		public class SpawnStageData
		{
			[Inspect(1)]
			public bool Enable = true;

			[Inspect(2)]
			public bool isTable = true;

			[Inspect("IsTable", 2)]
			public int zombieIndex = 0;

			public string zombieName;

			/// <summary>
			/// Reads and writes zombieName, which Preparing uses to build the prefab path.
			/// </summary>
			[Inspect("IsNotTable", 3)]
			[Restrict("GetZombieList")]
			public string ZombieList
			{
				get
				{
					return zombieName;
				}
				set
				{
					zombieName = value;
				}
			}

			[Inspect(4)]
			public Transform zombePosition = null;

			[Inspect(5)]
			public bool IsTargetPosition = false;

			[Inspect(6)]
			public bool isBoss = false;

			[Inspect(7)]
			public bool isOurTeam = false;

			[Inspect("IsBoss", 8)]
			public List<Transform> bossPositions = null;

			[Inspect("IsTargetPlayer", 6)]
			public Transform TargetPosition = null;

			[Inspect(9)]
			public BaseZombieGenerate.ZomveDiffcult diffcult = BaseZombieGenerate.ZomveDiffcult.Always;

			// ------------------------------------------------------------------------
			// static로 처리하면 연결 리스트가 공통으로 처리되어 문제가 된다
			// ------------------------------------------------------------------------
			private List<string> GetZombieList()
			{
				List<string> avName = new List<string>();
				// Each call loads every asset in the folder just to read the names.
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
				// 소환 위치가 존재 하지 않는것
				if (zombePosition == null)
				{
					// Example output: O[name]:NotPosition for an enabled entry with no spawn
					// point.
					return string.Format("{2}[{0}]:{1}", zombieName,"NotPosition", Enable ? "O" : "X");
				}
				else
				{
					return string.Format("{2}[{0}]:{1}", zombieName, zombePosition.name, Enable ? "O" : "X" );
				}
			}
		}

    /// <summary>
    /// Entries aimed at the removed object lose that target, so the next spawn falls back to the
    /// player or to no target.
    /// </summary>
    public override void CheckRemoveObject(Transform objTarget)
    {
        foreach (var one in stageList)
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
	    MonoSingletone<ZombieSpawnManager>.Instance.ClearDropItem();

		// 한번에 생성된 몬스터 리스트 
		List<ZombieBase> zoambies = new List<ZombieBase>();

		foreach (var itemone in stageList)
		{
			// 사용하지 않는 항목은 pass
			if (false == itemone.Enable)	continue;

            // 난이도가 맞지 않으면 pass
            if (itemone.diffcult != ZomveDiffcult.Always && MonoSingletone<PlayInformation>.Instance.Diffculty != (int)itemone.diffcult)
                continue;


            // Table entries are built from zombieIndex, others from the component Preparing found;
            // a prefab that Preparing could not load leaves zombieCharacter unset.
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
                // Allied spawns get no target; enemies chase the player.
                zombieOne.Target = itemone.isOurTeam ? null : manager.Player.gameObject;
            }
            zombieOne.Team = (int)Team.eEnemey;
            zombieOne.Team = itemone.isOurTeam ? (int)Team.eYourTeam : (int)Team.eEnemey;

			// 생성 직후에는 멈춘 상태로 대기
			zombieOne.NavigationPlay(false);
			// The group is created paused with navigation off so that every monster appears first
			// and all start moving together after the wait.
			zombieOne.IsStartPause = true;
			// Boss path points are passed on as they are, and are null when unset.
			zombieOne.Positions = itemone.bossPositions;
			manager.Add(zombieOne);
			zoambies.Add(zombieOne);
		}


		// 잠시 대기 후 이동 시작
		yield return new WaitForSeconds(2f);

		foreach (var zombieOne in zoambies)
		{
			// Only the monsters created in this call are released here, after which the manager's
			// PlayLockZombies runs.
			zombieOne.NavigationPlay(true);
		}
		manager.PlayLockZombies();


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

    /// <summary>
    /// Resolves prefab-based entries once; table entries and blank names are skipped, and a prefab
    /// that fails to load leaves zombieCharacter unchanged.
    /// </summary>
    public override void Preparing()
    {
		foreach (var one in stageList)
		{
			string strName = one.zombieName;
			// Table DATA 그대로 사용하는 Data는 pass
			if ( true == one.isTable || true == string.IsNullOrEmpty(one.zombieName))	continue;

			var objZombie = MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Monsters/Prefabs/" + strName);
			if (null == objZombie)	continue;
			one.zombieCharacter = objZombie.GetComponent<ZombieBase>();
		}
    }

	public override string ToString ()
	{
		return "즉시생성 ";
	}
}
