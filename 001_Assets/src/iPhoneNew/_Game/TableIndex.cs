/*
 * Holds one reference per game data table and builds any missing ones from XML files under
 * Resources/Table in the project data path. Init fills each field through Load, which returns an
 * assigned table unchanged, otherwise reuses a table cached by name in a static dictionary shared
 * by every instance, and otherwise creates the asset, reads its XML and builds its lookup. Config
 * is loaded first in Init.
 */
using UnityEngine;
using System.Collections.Generic;


// 게임설정 Table
public class TableIndex : MonoSingletone<TableIndex> {
	public MonsterTable tableMonster;
	public WeaponTable tableWeapon;
	public SkillTable tableSkill;
	public ArmorTable tableArmor;
	public MapTable tableMap;
	public LevelTable tableLevel;
	public StringTable tableString;
	public AchievementsTable tableAchievements;
	public RandomAbilityTable tableRandomAbility;
	public ShopTable tableShop;
	public RewardStarTable tableRewardStar;	
	public EndlessDungeonTable tableEndlessDungeon;		// 무한 던전 데이터
	public EndlessDungeonReward tableEndlessDungeonReward;		// 무한 던전 보상 데이터
	public Config tableConfig;	// 컨피그는 항상 제일 하단이어야 한다.
	
	/// <summary>
	/// Reads through tableConfig, so Init must have run or a table must be assigned first.
	/// </summary>
	public Config.ConfigData Config { get { return tableConfig.Data; } }

	// 에디터 임포트 대신 Resources/Table 의 XML 데이터에서 테이블을 만든다
	void Init()
	{
		tableConfig = Load(tableConfig, "Config");
		tableMonster = Load(tableMonster, "MonsterTable");
		tableWeapon = Load(tableWeapon, "WeaponTable");
		tableSkill = Load(tableSkill, "SkillTable");
		tableArmor = Load(tableArmor, "ArmorTable");
		tableMap = Load(tableMap, "MapTable");
		tableLevel = Load(tableLevel, "LevelTable");
		tableString = Load(tableString, "StringTable");
		tableAchievements = Load(tableAchievements, "AchievementsTable");
		tableRandomAbility = Load(tableRandomAbility, "RandomAbilityTable");
		tableShop = Load(tableShop, "ShopTable");
		tableRewardStar = Load(tableRewardStar, "RewardStarTable");
		tableEndlessDungeon = Load(tableEndlessDungeon, "EndlessDungeonTable");
		tableEndlessDungeonReward = Load(tableEndlessDungeonReward, "EndlessDungeonReward");
	}

	// 테이블 에셋은 하나 : 씬마다의 TableIndex 가 같은 테이블을 가리킨다
	static Dictionary<string, ScriptableObject> ms_dicTable = new Dictionary<string, ScriptableObject>();

	/// <summary>
	/// Example: stName WeaponTable reads WeaponTable.xml, then WeaponTableAbility.xml from the same
	/// folder.
	/// </summary>
	static T Load<T>(T table, string stName) where T : ScriptableObject, ILoadXml
	{
		// A table assigned in the inspector is returned as is and never enters the cache.
		if (table != null)
			return table;
		ScriptableObject kLoaded;
		if (ms_dicTable.TryGetValue(stName, out kLoaded))
			return kLoaded as T;
		string stPath = Application.dataPath + "/Resources/Table/" + stName;
		table = ScriptableObject.CreateInstance<T>();
		table.LoadXml(stPath + ".xml");
		// Only weapon, skill and armor tables have a second Ability file.
		if (table is WeaponTable) (table as WeaponTable).LoadXmlAbility(stPath + "Ability.xml");
		if (table is SkillTable) (table as SkillTable).LoadXmlAbility(stPath + "Ability.xml");
		if (table is ArmorTable) (table as ArmorTable).LoadXmlAbility(stPath + "Ability.xml");
		table.ToDictionary();
		// Cached only after ToDictionary, so later calls get a table that is already built.
		ms_dicTable[stName] = table;
		return table;
	}
}
