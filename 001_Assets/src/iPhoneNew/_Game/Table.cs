using UnityEngine;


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
	
	public Config.ConfigData Config { get { return tableConfig.Data; } }
}
