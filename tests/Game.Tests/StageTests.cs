using System.Linq;
using UnityEngine;
using Xunit;

// The stage scene started as PlayMain's direct start does (a new player with the pistol, stage 100 of MapTable).
public class StageTests
{
    const int PistolDamage = 20;    // WeaponTableAbility: gun 1, level 0

    static ZombieScript NearZombie()
    {
        Stage.Game(2);
        EngineHost.Seconds(6f);     // the three zombies of stage 100 walk up to the player
        Assert.Empty(EngineHost.Errors);
        return ZombieSpawnManager.Instance.GetZombieList().Cast<ZombieScript>().OrderBy(z => z.transform.position.magnitude).First();
    }

    // The player aims at a body part of the zombie and presses the fire button; returns the health it took.
    static int Shoot(ZombieBase kZombie, HitPoint.eHitPoint eHit)
    {
        int iHealth = kZombie.Health;
        Camera.main.transform.LookAt(kZombie.GetComponentsInChildren<HitPoint>().First(h => h.typeHit == eHit).transform.position);
        GameObject goFire = MonoSingletone<FpsUiProcess>.Instance.btnFire.gameObject;
        goFire.SendMessage("OnPress", true);
        goFire.SendMessage("OnPress", false);
        EngineHost.Seconds(0.4f);
        return iHealth - kZombie.Health;
    }

    [Fact]
    public void ShotsTakeTheTablesRatioByBodyPartAndAKillCountsInTheStageRecord()
    {
        ZombieScript kZombie = NearZombie();
        Assert.Equal(100, kZombie.OriginalHealth);
        Assert.Contains(Shoot(kZombie, HitPoint.eHitPoint.UpperBody), new[] { PistolDamage, PistolDamage * 2 });   // x1 (critical x2)
        Assert.Contains(Shoot(kZombie, HitPoint.eHitPoint.Head), new[] { PistolDamage * 2, PistolDamage * 4 });    // x2
        RecordGameData.RecordDataInterface kRecord = PlayInformation.Instance.StageRecord;
        Assert.Equal(1, kRecord[HitPoint.eHitPoint.UpperBody]);
        Assert.Equal(1, kRecord[HitPoint.eHitPoint.Head]);

        while (!kZombie.IsDieState) Shoot(kZombie, HitPoint.eHitPoint.Head);
        Assert.Equal(1, kRecord.kill);
        Assert.Equal(kZombie.GiveGold, kRecord.gold);
        EngineHost.Seconds(1.5f);
        Assert.DoesNotContain(kZombie, ZombieSpawnManager.Instance.GetZombieList());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AnEmptiedClipReloadsFromTheNextClip()
    {
        Stage.Game(2);
        GameObject goFire = MonoSingletone<FpsUiProcess>.Instance.btnFire.gameObject;
        EngineHost.Tap(goFire);     // as the stage loads: every new object's Start runs before the tap
        Assert.Empty(EngineHost.Errors);
        EngineHost.Seconds(1f);
        WeaponScript kGun = WeaponManager.Instance.SelectedWeapon;
        int iClip = kGun.machineGun.bulletsPerClip, iClips = kGun.machineGun.clips;
        goFire.SendMessage("OnPress", true);
        while (kGun.machineGun.bulletsLeft > 0) EngineHost.Step();
        goFire.SendMessage("OnPress", false);
        EngineHost.Seconds(0.2f);
        Assert.Equal("0/" + iClips, UiCommission.Find("LabelBulletCount").GetComponent<UILabel>().text);

        EngineHost.Seconds(1.5f);   // the pistol's reload time 1.2 s
        Assert.Equal(iClip, kGun.machineGun.bulletsLeft);
        Assert.Equal(iClips - 1, kGun.machineGun.clips);
        Assert.Equal(iClip + "/" + (iClips - 1), UiCommission.Find("LabelBulletCount").GetComponent<UILabel>().text);
    }

    [Fact]
    public void AClearedStageOpensTheResultAndPaysItsRewardAndAShotGoldDropOnce()
    {
        Stage.Game(2);      // the direct start: stage 100, a new player's language from the device
        PlayInformation kInfo = PlayInformation.Instance;
        int iGold = kInfo.gold, iXp = kInfo.xp;
        EngineHost.Seconds(1f);
        GameObject goGold = (GameObject)Object.Instantiate(Resources.Load("DropItem/Gold"), new Vector3(2f, 0.3f, 5f), Quaternion.identity);
        goGold.GetComponentInChildren<DropItem>().value = 70;
        Stage.Fire(goGold.transform.position);
        EngineHost.Step();
        Assert.False(goGold);
        Assert.Equal(70, kInfo.StageRecord.gold);
        EngineHost.Seconds(5f);
        Assert.Equal(100, kInfo.currentmap);
        Assert.Equal("[ffffff]Clear the stage", Stage.Text("PlayMain/FpsUiProcess/rewardList0/labelDesc"));
        ZombieBase kZombie;
        while ((kZombie = ZombieSpawnManager.Instance.GetZombieList().FirstOrDefault(z => !z.IsDieState)) != null) Shoot(kZombie, HitPoint.eHitPoint.Head);
        EngineHost.Seconds(5f);

        GameResult kResult = UISingletone<GameResult>.Instance;
        Assert.True(kResult.IsShow && kResult.bisSuccess);
        Assert.Equal(3, kInfo.StageRecord.kill);
        int iReward = kInfo.StageRecord.gold;   // MapTable 100's RewardGold, three zombies' GiveGold, the drop, the missions' gold
        Assert.InRange(iReward, 100 + 3 * 50 + 70, int.MaxValue);
        Assert.Equal(3, kInfo.GetValue(TableIndex.Instance.tableAchievements[2001], AchievementsTable.Type.Day));   // "Kill 50 zombies today"
        Assert.Equal(iGold + iReward, kInfo.gold);
        Assert.Equal(iXp + kInfo.StageRecord.xp, kInfo.xp);
        Assert.True(kInfo.IsClearedStage(0, 100));

        EngineHost.Seconds(5f);
        Assert.Equal(iGold + iReward, kInfo.gold);
        kInfo.Load();               // the saved data holds it too
        Assert.Equal(iGold + iReward, kInfo.gold);
        Assert.Empty(EngineHost.Errors);
    }

    // The last zombies die with the player (as in a bomb toad's blast): only the failure shows, paid once. The stage's
    // line has hidden itself: the first back key is still its OK, the next leaves the failure for the lobby.
    [Fact]
    public void ThePlayersDeathShowsOnlyTheFailureStopsTheGunsAndTheBackKeyLeaves()
    {
        Stage.Game(2);
        PlayInformation kInfo = PlayInformation.Instance;
        EngineHost.Seconds(3f);
        for (int i = 0; i < 60 && PlayerDamageSingle.Instance.HealthRatio > 0f; ++i) EngineHost.Seconds(1f);
        Assert.Equal(0f, PlayerDamageSingle.Instance.HealthRatio);
        Assert.False(WeaponManager.Instance.IsFireEnable);
        Assert.False(UISingletone<GameResult>.Instance.IsShow);
        ZombieSpawnManager.Instance.GetZombieList().FindAll(z => !z.IsDieState).ForEach(z => z.GetDamage(HitPoint.eHitPoint.Head, new DamageInfo { Damage = 10000, Team = -1 }));

        EngineHost.Seconds(5.5f);
        GameResult kResult = UISingletone<GameResult>.Instance;
        Assert.True(kResult.IsShow);
        Assert.False(kResult.bisSuccess);
        Assert.True(Stage.Field<GameObject>(kResult, "ObjMissionFail").activeSelf);
        Assert.False(kInfo.IsClearedStage(0, 100));
        Assert.Equal(3, kInfo.GetValue(TableIndex.Instance.tableAchievements[2001], AchievementsTable.Type.Day));   // the kills counted once
        Assert.Empty(EngineHost.Errors);

        Stage.Back();
        EngineHost.Seconds(0.2f);
        Stage.Back();
        EngineHost.Seconds(1f);
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void PauseStopsTimeContinueResumesItAndGivingUpReturnsToTheLobby()
    {
        Stage.Game(2);
        EngineHost.Seconds(4f);
        Stage.Tap("PlayMain/Dialog/btonOk");    // the stage's line read (until then the back key is its OK)
        EngineHost.Seconds(0.2f);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frames(2);
        Assert.True(UISingletone<GamePause>.Instance.IsShow);
        Assert.True(Time.timeScale < 0.01f);
        Vector3 vtZombie = ZombieSpawnManager.Instance[0].transform.position;
        EngineHost.Seconds(2f);
        Assert.InRange(Vector3.Distance(vtZombie, ZombieSpawnManager.Instance[0].transform.position), 0f, 0.01f);

        EngineHost.Tap(GameObject.Find("PlayMain/GamePause/btnContinue"));
        EngineHost.Step();
        Assert.False(UISingletone<GamePause>.Instance.IsShow);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Seconds(0.5f);
        Assert.InRange(Vector3.Distance(vtZombie, ZombieSpawnManager.Instance[0].transform.position), 0.5f, 2f);
        Assert.Empty(EngineHost.Errors);

        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frames(2);
        EngineHost.Tap(GameObject.Find("PlayMain/GamePause/btnGiveup"));
        EngineHost.Frames(2);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AnActiveSkillHurtsTheZombiesNearAndCoolsDownOnItsButton()
    {
        Stage.Game(2);
        Assert.True(PlayInformation.Instance.IncSkill(SkillKind.A3));  // ring light: damage around, three times
        PlayInformation.Instance.Save();
        Stage.Game(2, true);
        EngineHost.Seconds(6f);
        BtnSkill kButton = MonoSingletone<FpsUiProcess>.Instance.btnSkills[0];
        Assert.True(kButton.gameObject.activeSelf && kButton.Collider.enabled);
        Assert.Equal("SK_Title_A3".Convert(), kButton.labelSkillName.text);    // the title's text, as the lobby names it
        int iHealth = ZombieSpawnManager.Instance.GetZombieList().Sum(z => z.Health);

        EngineHost.Tap(kButton.gameObject);
        EngineHost.Seconds(1.5f);
        Assert.True(ZombieSpawnManager.Instance.GetZombieList().Sum(z => z.Health) < iHealth);
        Assert.False(kButton.Collider.enabled);
        for (int i = 0; i < 120 && !kButton.Collider.enabled; ++i) EngineHost.Seconds(1f);
        Assert.True(kButton.Collider.enabled);
        Assert.Empty(EngineHost.Errors);
    }
}
