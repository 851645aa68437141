using Func = System.Func<string, string>;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using UnityEngine;
using Xunit;

public class PlayInformationTests
{
    // PlayMain's direct start: the tables, the platform, a user id and bLogin, then a new player's data.
    static PlayInformation Start()
    {
        Stage.Load(() =>
        {
            Scenes.Root<TableIndex>("TableIndex");
            Object.Instantiate(Resources.Load("SystemPrefab/@obsanor_platform"));
            Scenes.Root<PlayInformation>("PlayInformation");
        }, true);
        GardeVio.Client.loginUserInfo.UserID = "player";
        PlayInformation k = PlayInformation.GInstance;
        k.bLogin = true;
        k.ResetLoadData();
        k.Load();
        return k;
    }

    [Fact]
    public void AGunIsBoughtWithEnoughGoldOnly()
    {
        PlayInformation k = Start();
        Assert.Equal(5000, k.gold);
        Assert.True(k.BuyGun(2, true));
        Assert.True(k.HaveGun(2));
        Assert.Equal(2000, k.gold);

        Assert.False(k.BuyGun(4, true));
        Assert.False(k.HaveGun(4));
        Assert.Equal(2000, k.gold);
    }

    [Fact]
    public void StageXpCrossesALevelAndGivesItsReward()
    {
        PlayInformation k = Start();
        PlayStage(k, 101);
        Assert.Equal(1, k.level);
        Assert.False(k.CheckIsLevelup(true));

        PlayStage(k, 101);
        Assert.Equal(140, k.xp);
        Assert.Equal(2, k.level);
        Assert.True(k.CheckIsLevelup(true));
        Assert.Equal(10, k.ap);
        Assert.Equal(10, k.GetLevelBonusHP(k.level));
        Assert.Empty(EngineHost.Errors);
    }

    // A stage as the game runs it: FpsUiProcess resets the stage record, GameResult rewards and adds it up.
    static void PlayStage(PlayInformation k, int iMap)
    {
        k.ResetGameData(AchievementsTable.Type.Stage);
        k.ApplyMapReward(iMap);
        k.ApplyToCharacterData();
    }

    [Fact]
    public void SkillAndArmorUpgradeUpToTheirCapAndNotPast()
    {
        PlayInformation k = Start();
        k.BuyGoldCashCallBack(20000);
        k.IncArmor(ArmorKind.I0, 30);
        for (int i = 1; i <= 5; ++i)
        {
            Assert.True(k.IncSkill(SkillKind.P0));
            Assert.True(k.IncArmor(ArmorKind.I0));
        }
        int iGold = k.gold;
        Assert.False(k.IncSkill(SkillKind.P0));
        Assert.False(k.IncArmor(ArmorKind.I0));
        Assert.Equal(5, k[SkillKind.P0]);
        Assert.Equal(5, k.GetArmorLevel(ArmorKind.I0));
        Assert.Equal(iGold, k.gold);
        Assert.Equal(0, k.GetArmorCount(ArmorKind.I0));	// 2+4+6+8+10 parts used
    }

    [Fact]
    public void ClearingAStageOpensTheNext()
    {
        PlayInformation k = Start();
        Assert.Equal(0, k.GetLastClearedStageNum(0));
        k.ClearStage(100);
        Assert.True(k.IsClearedStage(0, 100));
        Assert.Equal(101, TableIndex.GInstance.tableMap[k.GetLastClearedStageNum(0)].NextIndex);
        Assert.False(k.IsClearedStage(1, 100));
        Assert.Equal(0, k.GetLastOpendMapGroup(1));
    }

    [Fact]
    public void AMissionFillsWithPlayAndItsRewardIsClaimedOnce()
    {
        PlayInformation k = Start();
        for (int i = 0; i < 10; ++i)
        {
            if (i == 5)
            {
                k.ApplyToCharacterData();
                k.CheckGlobalAchievement();
                Assert.False(k.IsRewardActive(3002));
                k.ResetGameData(AchievementsTable.Type.Stage);
            }
            k.WeaponKill(WeaponScript.WeaponType.Barrel, HitPoint.eHitPoint.UpperBody);
        }
        k.ApplyToCharacterData();
        k.CheckGlobalAchievement();
        Assert.True(k.IsRewardActive(3002));

        int iGold = k.gold;
        k.Reward(3002);
        k.Reward(3002);
        Assert.Equal(iGold + 1000, k.gold);
        Assert.True(k.IsClearAchievement(3002));
        k.CheckGlobalAchievement();
        Assert.False(k.IsRewardActive(3002));
    }

    [Fact]
    public void EnergyIsSpentOnAStageAndRechargesWithTime()
    {
        PlayInformation k = Start();
        k.MapStageBuffUse(100, false, false);
        k.Load();
        Assert.Equal(4, k.ap);
        Assert.False(k.MinusAp(5));

        EngineHost.Seconds(599f);
        Assert.Equal(4, k.ap);
        EngineHost.Seconds(2f);
        Assert.Equal(5, k.ap);
        EngineHost.Seconds(601f);
        Assert.Equal(5, k.ap);
    }

    [Fact]
    public void ASavedPlayerLoadsBackTheSame()
    {
        PlayInformation k = Start();
        k.BuyGun(2, true);
        k.MainWeapon(2);
        k.IncSkill(SkillKind.P0);
        k.ClearStage(100);
        PlayStage(k, 100);
        k.SfxVolume = 30;
        k.Save();
        string stSaved = Player(k);

        k.BuyGun(4, true);
        k.UsedGold(100);
        k.SfxVolume = 90;
        k.ClearStage(101);
        k.Load();
        Assert.Equal(stSaved, Player(k));
        Assert.Equal(30, k.SfxVolume);

        MemoryStream kStream = new MemoryStream();
        k.WriteSaveAllData(new BinaryWriter(kStream));
        k.ResetLoadData();
        kStream.Position = 0;
        k.RestoreSaveAllData(new BinaryReader(kStream));
        Assert.Equal(stSaved, Player(k));
    }

    // The file is always the encrypted one, and each record's check key must match its values and the key kept in
    // PlayerPrefs: a file edited (even with its key mended), cut short or plain is not taken, as if there were none.
    [Fact]
    public void AnEditedCutOrPlainSaveFileIsNotTaken()
    {
        PlayInformation k = Start();
        string stFresh = Player(k);
        string stPath = Application.persistentDataPath + "/player_enc.xml";
        Func[] arBad =
        {
            e => Encrypt(Edit(Decrypt(e), d =>
            {
                XmlElement x = (XmlElement)d.SelectSingleNode("//GameData/GameData");
                x.SetAttribute("KEY", (int.Parse(x.GetAttribute("KEY")) + 94999).ToString());
                x.SetAttribute("gold", "99999");
            })),
            e => Encrypt(Edit(Decrypt(e), d => d.SelectSingleNode("//GunList/Gun").AppendChild(d.CreateElement("Gun4")).InnerText = "4|0")),
            e => e.Substring(0, 100),
            e => Decrypt(e),
        };
        foreach (Func bad in arBad)
        {
            k.ClearStage(100);
            k.Save();
            k.Load();
            Assert.True(k.IsClearedStage(0, 100));
            File.WriteAllText(stPath, bad(File.ReadAllText(stPath)));
            k.Load();
            Assert.Equal(stFresh, Player(k));
        }
    }

    static string Edit(string stXml, System.Action<XmlDocument> edit)
    {
        XmlDocument kDoc = new XmlDocument();
        kDoc.LoadXml(stXml);
        edit(kDoc);
        return kDoc.OuterXml;
    }

    static string Encrypt(string stXml)
    {
        return GardeVio.Common.AES.Encrypt(stXml, "player", CipherMode.CBC);
    }

    static string Decrypt(string stFile)
    {
        return GardeVio.Common.AES.Decrypt(stFile, "player", CipherMode.CBC);
    }

    static string Player(PlayInformation k)
    {
        return string.Join(" ", k.gold, k.xp, k.level, k.ap, k.mainWeapon, k.subWeapon, k.HaveGun(2), k.HaveGun(4), k[SkillKind.P0],
            k.IsClearedStage(0, 100), k.IsClearedStage(0, 101), k.GetLastClearedStageNum(0));
    }
}
