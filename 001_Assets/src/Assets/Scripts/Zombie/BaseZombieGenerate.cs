/*
 * Base for zombie spawn behaviours: subclasses supply the GenerateObject coroutine, removal checks
 * and preparation, and they share Create for making zombies. Create either clones a given zombie
 * or loads the prefab named by a monster table row. _Create then unpauses the zombie and assigns
 * its target and parent.
 */
using UnityEngine;
using System.Collections;
using AdvancedInspector;

[Expandable]
public abstract class BaseZombieGenerate : ComponentMonoBehaviour {
	public enum ZomveDiffcult
	{
        Normal,			//일반
		HardMode,		//노멀모드
		Hell,			//하드모드 
		Always,
	}		
	
	//특정 시점에서 오브젝트를 생성하도록 호출되는 부분 
	public abstract IEnumerator GenerateObject(ZombieSpawnManager manager);
	public abstract void CheckRemoveObject(Transform objTarget);
	public abstract void Preparing();
	
	#region 좀비생성
	private ZombieBase _Create(GameObject kObject, Transform target, Transform parent, int iZombieIndex) {
		ZombieBase Info = kObject.GetComponent<ZombieBase>();
        // The prefab overload passes -1, which skips the table data and keeps the prefab's own
        // values.
        if (iZombieIndex >= 0)
        {
			MonsterTable.Monster TableData = MonoSingletone<TableIndex>.Instance.tableMonster[iZombieIndex];
			Info.ApplyTableData(TableData);
        }

		Info.IsStartPause = false;
		if (target != null) {
			Info.Target = target.gameObject;
		}
        if (parent != null)
		    Info.transform.parent = parent;

		return Info;
	}

	public ZombieBase Create(ZombieBase baseCharacter, Transform position, Transform target, Transform parent) {
		GameObject kObject = Instantiate(baseCharacter.gameObject, position.position, position.rotation) as GameObject;
		
		ZombieBase Info = _Create(kObject, target, parent, -1);
		return Info;
	}

	public ZombieBase Create(int zombieIndex, Transform position, Transform target, Transform parent) {
        MonsterTable.Monster TableData = MonoSingletone<TableIndex>.Instance.tableMonster[zombieIndex];

		// The prefab path is "Monsters/Prefabs/" plus the row's prefabName.
		GameObject	prefabGameObject = MonoSingletone<PlayerAbility>.GInstance.GetPrefabObject("Monsters/Prefabs/"+TableData.prefabName);
		
		GameObject kObject = Instantiate(prefabGameObject, position.position, position.rotation) as GameObject;
		
		ZombieBase Info = _Create(kObject, target, parent, zombieIndex);	
		return Info;
	}		
	#endregion
}
