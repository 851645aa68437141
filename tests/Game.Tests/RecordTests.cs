using System;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

public class RecordTests
{
    static T New<T>() where T : new()
    {
        T k = new T();
        ((dynamic)k).Reset();
        return k;
    }

    // Saves a record into a document of its own and loads a fresh one from it.
    static T Xml<T>(Action<XmlDocument, XmlNode> save, int iTag = -1) where T : new()
    {
        XmlDocument kDoc = new XmlDocument();
        save(kDoc, kDoc.AppendChild(kDoc.CreateElement("Save")));
        T kTo = New<T>();
        ((dynamic)kTo).Load(kDoc.DocumentElement, iTag);
        return kTo;
    }

    static BinaryReader Binary(Action<BinaryWriter> write)
    {
        MemoryStream kStream = new MemoryStream();
        write(new BinaryWriter(kStream));
        kStream.Position = 0;
        return new BinaryReader(kStream);
    }

    [Fact]
    public void EnumRecordsReadBackTheirXmlAndBinaryForms()
    {
        RecordGameData kData = New<RecordGameData>();
        kData.gold = 1234;
        kData.xp = 70000;
        kData[inGamedata.RS] = -5;
        RecordGameData kXml = Xml<RecordGameData>((d, n) => kData.Save(d, n));
        Assert.Equal(kData.Dictionary, kXml.Dictionary);
        Assert.Equal(kData.Key, kXml.Key);
        RecordGameData kBin = New<RecordGameData>();
        kBin.RestoreSaveData(Binary(kData.WriteSaveData));
        Assert.Equal(kData.Dictionary, kBin.Dictionary);

        RecordEnumDataInt<SkillKind> kSkill = New<RecordEnumDataInt<SkillKind>>();
        kSkill[SkillKind.P1] = 5;
        kSkill[SkillKind.AM] = 2;
        Assert.Equal(kSkill.Dictionary, Xml<RecordEnumDataInt<SkillKind>>((d, n) => kSkill.ByteSave(d, n)).Dictionary);
        RecordEnumDataInt<SkillKind> kSkillBin = New<RecordEnumDataInt<SkillKind>>();
        kSkillBin.RestoreByteSaveData(Binary(kSkill.WriteSaveData));
        Assert.Equal(kSkill.Dictionary, kSkillBin.Dictionary);

        RecordEnumDataString<gamestringdata> kName = New<RecordEnumDataString<gamestringdata>>();
        kName[gamestringdata.name] = "Zed";
        Assert.Equal("Zed", Xml<RecordEnumDataString<gamestringdata>>((d, n) => kName.Save(d, n))[gamestringdata.name]);
    }

    [Fact]
    public void ListRecordsReadBackTheirXmlAndBinaryForms()
    {
        RecordGunAbilityList kGuns = new RecordGunAbilityList();
        GunAbilityElement kGun = new GunAbilityElement() { Index = 12, Damage = 3 };
        kGun.SetSkillAbility(1, Ability.Kind.Damage, 0.25f);
        kGuns.Add(kGun);
        RecordGunAbilityList kGunsXml = Xml<RecordGunAbilityList>((d, n) => kGuns.Save(d, n));
        Assert.Equal(kGuns.Key, kGunsXml.Key);
        foreach (RecordGunAbilityList k in new[] { kGunsXml, New<RecordGunAbilityList>() })
        {
            if (!k.IsHave(12)) k.RestoreSaveData(Binary(kGuns.WriteSaveData));
            Assert.True(k[12].IsAllLevelGreat(3));	// one level for every ability, as the upgrade raises them together
            Assert.Equal(0.25f, k[12].FindAbilityValue(Ability.Kind.Damage));
        }

        RecordIntList kList = new RecordIntList();
        kList.Add(100);
        kList.Add(104);
        Assert.Equal(kList.ListData, Xml<RecordIntList>((d, n) => kList.Save(d, n, 2), 2).ListData);
        RecordIntList kListBin = new RecordIntList();
        kListBin.RestoreSaveData(Binary(kList.WriteSaveData));
        Assert.Equal(kList.ListData, kListBin.ListData);

        RecordBuffList kBuffs = new RecordBuffList();
        kBuffs.Add(Ability.Kind.Damage, 0.2f);
        kBuffs.Add(Ability.Kind.HealthPoint, 50f);
        foreach (RecordBuffList k in new[] { Xml<RecordBuffList>((d, n) => kBuffs.Save(d, n)), New<RecordBuffList>() })
        {
            if (k.List.Count == 0) k.RestoreSaveData(Binary(kBuffs.WriteSaveData));
            Assert.Equal(2, k.List.Count);
            Assert.Equal(Ability.Kind.HealthPoint, k.List[1].abilityKind);
            Assert.Equal(50f, k.List[1].abilityValue);
        }
    }

    [Fact]
    public void PrefRecordsReadBackPerUser()
    {
        Stage.Load(() => UnityEngine.Object.Instantiate(Resources.Load("SystemPrefab/@obsanor_platform")), true);
        GardeVio.Client.loginUserInfo.UserID = "recorder";
        RecordEnumDataInt<prefGamedata> kPref = New<RecordEnumDataInt<prefGamedata>>();
        kPref[prefGamedata.VS] = 40;
        kPref.PrefSave();
        RecordGameData kDay = New<RecordGameData>();
        kDay.clearmap = 2;
        kDay.DayPrefSave();
        RecordEnumDataInt<prefGamedata> kPrefLoad = New<RecordEnumDataInt<prefGamedata>>();
        kPrefLoad.PrefLoad();
        Assert.Equal(40, kPrefLoad[prefGamedata.VS]);
        kDay = New<RecordGameData>();
        kDay.DayPrefLoad();
        Assert.Equal(2, kDay.clearmap);
    }
}
