using System.IO;
using UnityEngine;
using Xunit;

public class TableTests
{
    static TableIndex Tables()
    {
        Stage.Load(() => Scenes.Root<TableIndex>("TableIndex"), true);
        return TableIndex.GInstance;
    }

    // DropItemTable has no holder: made the way TableIndex makes the others.
    static DropItemTable DropItems(string stName)
    {
        DropItemTable kTable = ScriptableObject.CreateInstance<DropItemTable>();
        kTable.LoadXml(Application.dataPath + "/Resources/Table/" + stName);
        return kTable;
    }

    [Fact]
    public void EachTableLoadsFromItsShippedFileAndAnswersAJobsLookup()
    {
        TableIndex k = Tables();
        Assert.Equal(5, k.Config.MaxEnergy);
        Assert.Equal(100, k.tableMonster[1].Health);
        Assert.Equal(WeaponScript.WeaponType.Sniper, k.tableWeapon[5].kindWeapon);
        Assert.Equal(1000, k.tableSkill[SkillKind.P0].listSkill[1].price);
        Assert.Equal(2, k.tableArmor[ArmorKind.I0].listArmor[1].requireValue);
        Assert.Equal(101, k.tableMap[100].NextIndex);
        Assert.Equal(3, k.tableAchievements.GetAchievementIndexList(AchievementsTable.Type.Day).Count);
        Assert.Equal("icon_partobject0", k.tableRandomAbility.GetIconAbility(Ability.Kind.FixDamage));
        Assert.NotNull(k.tableShop[70001]);
        Assert.Equal(2, k.tableRewardStar[1].NextStep);
        Assert.Equal(100, k.tableEndlessDungeon[1].HP);
        Assert.Equal(5, k.tableEndlessDungeonReward[0].MinCount);
        Assert.Equal(DropItemTable.Type.Gold, DropItems("DropItemTable.xml")[5].Type);

        k.tableString.LanguageType = eLanguageType.English;
        Assert.Equal("Network error. Please try again.", k.tableString["UIL_Network_Error"]);
        k.tableString.LanguageType = eLanguageType.Korea;
        Assert.Equal("네트워크 오류입니다. 다시 시도해 주세요.", k.tableString["UIL_Network_Error"]);
    }

    [Fact]
    public void LevelsOneToTenAreReportedFromTheirThresholdsTheTopLevelIncluded()
    {
        LevelTable k = Tables().tableLevel;
        int iPrev, iNext;
        Assert.Equal(1, k.GetLevelExperience(99, out iPrev, out iNext));
        Assert.Equal(100, iNext);
        Assert.Equal(2, k.GetLevel(100));
        Assert.Equal(10, k.GetLevelExperience(3200, out iPrev, out iNext));
        Assert.Equal(3200, iPrev);
        Assert.Equal(10, k.GetLevelExperience(int.MaxValue, out iPrev, out iNext));
        Assert.Equal(int.MaxValue, iNext);
    }

    [Fact]
    public void AWrongOrMissingKeyIsHandledAsEachTableHandlesIt()
    {
        TableIndex k = Tables();
        Assert.Null(k.tableWeapon[999]);
        Assert.Null(k.tableMap[0]);
        Assert.Null(k.tableMonster[0]);
        Assert.Null(k.tableLevel[0]);
        Assert.Null(k.tableShop[1]);
        Assert.Null(k.tableRandomAbility[k.tableRandomAbility.Count]);
        Assert.Null(k.tableSkill[SkillKind.AM]);
        Assert.Equal("Empty", k.tableString["NO_SUCH_KEY"]);
        k.tableString.Init();
        Assert.Equal("NO_SUCH_KEY", "NO_SUCH_KEY".Convert());

        // a missing file: DropItemTable swallows it and has no rows to answer; the others throw
        Assert.Throws<System.NullReferenceException>(() => DropItems("NoFile.xml")[1]);
        Assert.Throws<FileNotFoundException>(() => ScriptableObject.CreateInstance<MapTable>().LoadXml("NoFile.xml"));
    }
}
