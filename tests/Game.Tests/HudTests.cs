using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Stage;

// The stage's spawners, a zombie's debuffs, HP bar and damage numbers, the HUD, and the allied gunner and tanker,
// from the stage scene started as PlayMain's direct start does (stage 100: three zombies from z = 15).
public class HudTests
{
    static ZombieSpawnManager Spawn { get { return ZombieSpawnManager.Instance; } }

    static float Walked(ZombieBase kZombie, float fSeconds)
    {
        Vector3 vtFrom = kZombie.transform.position;
        EngineHost.Seconds(fSeconds);
        return Vector3.Distance(vtFrom, kZombie.transform.position);
    }

    // Stage 100's spawners replaced by the given ones before they start.
    static void Gen(params BaseZombieGenerate[] arGen)
    {
        Spawn.StopAllCoroutines();
        Spawn.listGenDatas[0].listZombieGen = arGen.ToList();
        Spawn.StartZombieGen(100);
    }

    // The set spawner makes its enabled entries of this difficulty at once, holds them two seconds, then lets them go.
    [Fact]
    public void TheSetSpawnerMakesItsEntriesAtOnceAndLetsThemGoAfterTwoSeconds()
    {
        Stage.Game(2);
        SetZombieGenerate kSet = new SetZombieGenerate();
        List<Transform> listPoint = Enumerable.Range(0, 3).Select(i => GameObject.Find("ZombieSpawnManager/SpawnPoint" + i).transform).ToList();
        kSet.stageList.Add(new SetZombieGenerate.SpawnStageData { zombieIndex = 1, zombePosition = listPoint[0] });
        kSet.stageList.Add(new SetZombieGenerate.SpawnStageData { zombieIndex = 1, zombePosition = listPoint[1], Enable = false });
        kSet.stageList.Add(new SetZombieGenerate.SpawnStageData { zombieIndex = 1, zombePosition = listPoint[1], diffcult = BaseZombieGenerate.ZomveDiffcult.Hell });
        kSet.stageList.Add(new SetZombieGenerate.SpawnStageData { zombieIndex = 2, zombePosition = listPoint[2], isOurTeam = true });
        Gen(new UnitZombieGenerate(), kSet);
        EngineHost.Seconds(1.2f);
        Assert.Equal(0, Spawn.ZombieCount);     // the unit spawner's half second
        EngineHost.Seconds(0.5f);
        Assert.Equal(2, Spawn.ZombieCount);
        ZombieBase kEnemy = Spawn[0], kOurs = Spawn[1];
        Assert.Equal((int)Team.eEnemey, kEnemy.Team);
        Assert.Same(PlayerDamageSingle.Instance.gameObject, kEnemy.Target);
        Assert.Equal((int)Team.eYourTeam, kOurs.Team);
        Assert.Equal(0f, Walked(kEnemy, 1.5f));
        Assert.InRange(Walked(kEnemy, 1f), 1f, 5f);
        Assert.Empty(EngineHost.Errors);
    }

    // A generator that a scene holds makes a zombie of its list at one of its points every few seconds, going for the
    // player, until its count is made, and counts those left.
    [Fact]
    public void TheZombieGeneratorMakesItsCountOfZombiesForThePlayer()
    {
        Stage.Game(2);
        Gen();
        GameObject go = new GameObject("ZombieGenerator");
        go.SetActive(false);
        ZombieGenerator kGen = go.AddComponent<ZombieGenerator>();
        kGen.zombies.Add(Resources.Load<GameObject>("Monsters/Prefabs/Zombie").GetComponent<ZombieScript>());
        kGen.spawnPosition.Add(GameObject.Find("ZombieSpawnManager/SpawnPoint0"));
        kGen.zombieParent = new GameObject("Zombies");
        kGen.Player = PlayerDamageSingle.Instance.gameObject;
        kGen.fTimeStart = kGen.fTimeEnd = 1f;
        kGen.Count = 2;
        go.SetActive(true);
        EngineHost.Seconds(3.5f);
        Assert.Equal(2, kGen.RemainCont);
        ZombieScript[] arZombie = kGen.zombieParent.GetComponentsInChildren<ZombieScript>();
        Assert.Equal(2, arZombie.Length);
        Assert.All(arZombie, z => Assert.Same(kGen.Player, z.Target));
        EngineHost.Seconds(3f);
        Assert.Equal(2, kGen.zombieParent.transform.childCount);
        Assert.Empty(EngineHost.Errors);
    }

    // The time spawner makes its entries one by one after their delays and starts the stage's clock.
    [Fact]
    public void TheTimeSpawnerMakesItsEntriesAfterTheirDelaysAndStartsTheStageClock()
    {
        Stage.Game(2);
        GameTopTime kTime = UISingletone<GameTopTime>.Instance;
        EngineHost.Seconds(1.2f);
        Assert.Equal(1, Spawn.ZombieCount);
        EngineHost.Seconds(1f);
        Assert.Equal(2, Spawn.ZombieCount);
        EngineHost.Seconds(1f);
        Assert.Equal(3, Spawn.ZombieCount);
        EngineHost.Seconds(4f);
        Assert.Equal("00:05", kTime.TimeString);
    }

    // A boss's baby spawner calls zombies of its group at the given points for the given time, all going for the player.
    [Fact]
    public void TheBabySpawnerCallsItsGroupAtThePointsForItsTime()
    {
        Stage.Game(2);
        Gen();
        ZombieBabySpawn kBaby = new GameObject("Boss").AddComponent<ZombieBabySpawn>();
        kBaby.genList.Add(new ZombieBabySpawn.ZombieGroup { zombieList = new List<int> { 1, 2 } });
        Transform kPoint = GameObject.Find("ZombieSpawnManager/SpawnPoint2").transform;
        kBaby.SpawnStart(0, new List<Transform> { kPoint }, 3f);
        EngineHost.Seconds(3.2f);
        int iCount = Spawn.ZombieCount;
        Assert.InRange(iCount, 2, 6);
        Assert.All(Spawn.GetZombieList(), z => Assert.Same(PlayerDamageSingle.Instance.gameObject, z.Target));
        EngineHost.Seconds(3f);
        Assert.Equal(iCount, Spawn.ZombieCount);
        Assert.Empty(EngineHost.Errors);
    }

    // A slowing bullet makes the zombie walk slower for two seconds; then it walks as fast as before.
    [Fact]
    public void ASlowingBulletSlowsTheZombieForTwoSeconds()
    {
        Stage.Game(2);
        EngineHost.Seconds(2f);
        ZombieBase kZombie = Spawn[0];
        float fWalk = Walked(kZombie, 0.5f);
        Assert.True(fWalk > 0.5f);
        PlayerAbility.Instance[Ability.Kind.SlowBullet].AddAbilityElement(Ability.AbilityElement.Operate.add, 0.5f, 1);
        PlayerAbility.Instance[Ability.Kind.SlowBullet].Calc();
        Fire(Part(kZombie, HitPoint.eHitPoint.UpperBody));
        EngineHost.Seconds(0.7f);       // it staggers 0.5 s
        Assert.InRange(Walked(kZombie, 0.5f), fWalk * 0.4f, fWalk * 0.6f);
        EngineHost.Seconds(1f);
        Assert.InRange(Walked(kZombie, 0.5f), fWalk * 0.9f, fWalk * 1.1f);
        Assert.Empty(EngineHost.Errors);
    }

    // A hit shows the zombie's HP bar at its health for a second, and its damage number when the option is on.
    [Theory]
    [InlineData(1)]
    [InlineData(0)]
    public void AHitShowsTheHpBarAndTheDamageNumberWhenTheOptionIsOn(int iShowDamage)
    {
        Stage.Game(2);
        PlayInformation.Instance.IsShowDamage = iShowDamage;
        EngineHost.Seconds(5f);
        ZombieBase kZombie = Spawn[0];
        Fire(Part(kZombie, HitPoint.eHitPoint.Head));
        EngineHost.Step();
        int iTaken = kZombie.OriginalHealth - kZombie.Health;
        HpProcess kBar = kZombie.LinkHpProcess;
        Assert.True(kBar.IsEnabled);
        Assert.Equal((float)kZombie.Health / kZombie.OriginalHealth, Stage.Field<UISprite>(kBar, "spriteForward").fillAmount);

        DamageUi kNumber = Object.FindObjectsOfType<DamageUi>().Single(d => d.IsEnabled);
        Assert.True(Stage.Field<UISprite>(kNumber, "spriteHeadShot").enabled);
        IEnumerable<UISprite> listDigit = Stage.Field<List<UISprite>>(kNumber, "spriteDamage").Where(s => s.enabled);
        Assert.Equal(iShowDamage == 1 ? iTaken.ToString() : "", string.Concat(listDigit.Reverse().Select(s => s.spriteName)));

        EngineHost.Seconds(1.1f);
        Assert.False(kBar.IsEnabled || kNumber.IsEnabled);
        Assert.Null(kZombie.LinkHpProcess);
        Assert.Empty(EngineHost.Errors);
    }

    // An ice bomb dropped by the zombies turns to the player; shot, it freezes the zombies around it for its value.
    [Fact]
    public void AnIceBombFacesThePlayerAndFreezesTheZombiesAroundItWhenShot()
    {
        Stage.Game(2);
        EngineHost.Seconds(3f);
        GameObject goItem = (GameObject)Object.Instantiate(Resources.Load("DropItem/IceBomb"), new Vector3(1.5f, 0.3f, 6f), Quaternion.identity);
        goItem.GetComponentInChildren<DropItem>().value = 2;
        EngineHost.Step();
        Assert.True(Vector3.Dot(goItem.transform.forward, (Camera.main.transform.position - goItem.transform.position).normalized) > 0.99f);
        ZombieBase kZombie = Spawn.GetZombieList().OrderBy(z => Vector3.Distance(z.transform.position, goItem.transform.position)).First();
        Assert.InRange(Vector3.Distance(kZombie.transform.position, goItem.transform.position), 0f, 6f);
        Fire(goItem.transform.position);
        EngineHost.Step();
        Assert.False(goItem);
        Assert.Equal(0f, Walked(kZombie, 1.5f));
        Assert.True(Walked(kZombie, 1f) > 1f);
        Assert.Empty(EngineHost.Errors);
    }

    // A bomb toad that dies bursts (Effect/explosion), hurting the zombies and the player near it.
    [Fact]
    public void ABombToadBurstsAtItsDeathHurtingWhatIsNear()
    {
        Stage.Game(2);
        EngineHost.Seconds(6f);     // the three zombies of stage 100 walk up to the player
        PlayerDamageSingle.Instance.ResetHp(100000);
        ZombieBase kNear = Spawn[0];
        ZombieBase kToad = Spawn.UtilZombie.Create(4, kNear.transform, null, Spawn.RootPosition);
        Spawn.Add(kToad);
        EngineHost.Step();
        int iHealth = kNear.Health;
        float fHealth = PlayerDamageSingle.Instance.HealthRatio;
        kToad.GetDamage(HitPoint.eHitPoint.Head, new DamageInfo { Damage = 1000, Team = -1 });
        EngineHost.Seconds(1f);
        Assert.True(kToad.IsDieState);
        Assert.Equal(iHealth - 60, kNear.Health);       // MonsterTable 4's burst: 60 within 5
        Assert.True(PlayerDamageSingle.Instance.HealthRatio < fHealth);
        Assert.Empty(EngineHost.Errors);
    }

    // A progress bar over a thing of the stage keeps turning to the player.
    [Fact]
    public void AProgressBarTurnsToThePlayer()
    {
        Stage.Game(2);
        ProgressBarObject kBar = Stage.Add<ProgressBarObject>("ProgressBar");
        kBar.transform.position = new Vector3(5f, 1f, 10f);
        EngineHost.Seconds(0.2f);
        Assert.True(Vector3.Dot(kBar.transform.forward, (PlayerDamageSingle.Instance.transform.position - kBar.transform.position).normalized) > 0.99f);
        Assert.Empty(EngineHost.Errors);
    }

    // Holding the fire button shoots until it is let go; the crosshair opens with each shot and closes again.
    [Fact]
    public void HoldingFireShootsUntilLetGoAndTheCrosshairOpensAndCloses()
    {
        Stage.Game(2);
        EngineHost.Seconds(1f);
        WeaponScript kGun = WeaponManager.Instance.SelectedWeapon;
        Transform kRight = UiCrosshair.GInstance.spriteRight.transform;
        float fRest = kRight.localPosition.x;
        int iBullets = kGun.machineGun.bulletsLeft;
        GameObject goFire = MonoSingletone<FpsUiProcess>.Instance.btnFire.gameObject;
        goFire.SendMessage("OnPress", true);
        EngineHost.Step();
        Assert.True(kRight.localPosition.x > fRest);
        EngineHost.Seconds(1f);
        Assert.InRange(iBullets - kGun.machineGun.bulletsLeft, 3, iBullets - 1);
        goFire.SendMessage("OnPress", false);
        iBullets = kGun.machineGun.bulletsLeft;
        EngineHost.Seconds(1f);
        Assert.Equal(iBullets, kGun.machineGun.bulletsLeft);
        Assert.Equal(fRest, kRight.localPosition.x);
    }

    // An auto-target sight sets its box; a shot goes to the zombie part in it, and the dot marks it for half a second.
    [Fact]
    public void AnAutoTargetSightShootsTheZombieInItsBoxAndMarksIt()
    {
        Stage.Game(2);
        EngineHost.Seconds(4f);
        WeaponManager.Instance.SelectedWeapon.sight = WeaponScript.sightType.AUTO_TARGET_CROSSHAIR;
        EngineHost.Step();
        UiCrosshair kCross = UiCrosshair.GInstance;
        AUICrossHairAuto kAuto = kCross.m_kCrosshairAuto;
        Assert.False(kCross.rootCrosshair.gameObject.activeSelf);
        Assert.Equal(WeaponManager.Instance.SelectedWeapon.m_kPosCrossHairLU, kAuto.m_kSprLU.transform.localPosition);

        ZombieBase kZombie = Spawn[0];
        Fire(Part(kZombie, HitPoint.eHitPoint.UpperBody) + Camera.main.transform.right * 0.4f);
        EngineHost.Step();
        Assert.True(kZombie.Health < kZombie.OriginalHealth);
        Assert.True(kAuto.m_kSprDot.transform.localPosition.x < -5f);
        EngineHost.Seconds(0.6f);
        Assert.Equal(Vector3.zero, kAuto.m_kSprDot.transform.localPosition);
        Assert.Empty(EngineHost.Errors);
    }

    // The health gauge follows the player's health; the enemies left and a found medal show on the HUD.
    [Fact]
    public void TheHudShowsThePlayersHealthTheEnemiesLeftAndAFoundMedal()
    {
        Stage.Game(2);
        EngineHost.Seconds(4f);
        GameHealth kHealth = UISingletone<GameHealth>.Instance;
        string stMax = Stage.Field<UILabel>(kHealth, "labelHealth").text.Split(" / ")[1];
        Assert.Equal(stMax + " / " + stMax, Stage.Field<UILabel>(kHealth, "labelHealth").text);
        Assert.Equal("Enemy:3/3", UiCommission.Find("LabelRemainCount").GetComponent<UILabel>().text);
        for (int i = 0; i < 300 && PlayerDamageSingle.Instance.HealthRatio == 1f; ++i) EngineHost.Step();
        EngineHost.Seconds(0.2f);
        int iHealth = Mathf.RoundToInt(PlayerDamageSingle.Instance.HealthRatio * int.Parse(stMax));
        Assert.Equal(iHealth + " / " + stMax, Stage.Field<UILabel>(kHealth, "labelHealth").text);
        Assert.InRange(Stage.Field<UISprite>(kHealth, "spriteGauge").fillAmount * int.Parse(stMax), iHealth, iHealth + 1);

        PlayInformation.Instance.DropItemLabel(1);
        GameMessage kMessage = UISingletone<GameMessage>.Instance;
        Assert.True(kMessage.IsShow);
        Assert.Equal("+1", kMessage.Text);
        EngineHost.Seconds(1.1f);
        Assert.False(kMessage.IsShow);
        Assert.Empty(EngineHost.Errors);
    }

    // A drag on the touch area turns the view by the finger's move times the sensitivity's ratio, to the zombie on
    // the left, which the fire button then shoots dead; the lifted finger ends the drag.
    [Fact]
    public void ADragOnTheTouchAreaTurnsTheViewToASideZombieThatIsShotDead()
    {
        Stage.Game(2);
        EngineHost.Seconds(3f);
        PlayerDamageSingle.Instance.ResetHp(1000);
        ZombieBase kLeft = Spawn.GetZombieList().Single(z => z.transform.position.x < -1f);
        FPSMouseInputValue kInput = FPSMouseInputValue.Instance;
        EngineHost.Drag(GameObject.Find("PlayMain/InGameTouch"), new Vector2(-55f, 0f));
        Assert.Equal(-55f * kInput.deltaRatio, FPScontroller.Instance.transform.eulerAngles.y - 360f, 3);
        Assert.False(kInput.isDrag);
        Assert.Equal(Vector3.zero, kInput.deltaMouse);
        for (int i = 0; i < 12 && !kLeft.IsDieState; ++i)
        {
            Tap("PlayMain/FpsUiProcess/btnFire");
            EngineHost.Seconds(0.3f);
        }
        Assert.True(kLeft.IsDieState);
        NoErrors();
    }

    // The A0 skill calls a gunner of the player's side by the player; it shoots the zombies again and again and leaves
    // after its time.
    [Fact]
    public void TheAllyGunnerShootsTheZombiesAndLeavesAfterItsTime()
    {
        Stage.Game(2);
        Assert.True(PlayInformation.Instance.IncSkill(SkillKind.A0));
        PlayInformation.Instance.Save();
        Stage.Game(2, true);
        EngineHost.Seconds(3f);
        EngineHost.Tap(MonoSingletone<FpsUiProcess>.Instance.btnSkills[0].gameObject);
        EngineHost.Step();
        ZombieGunAttacker kAlly = (ZombieGunAttacker)Spawn.GetZombieList().Single(z => z.Team == (int)Team.eYourTeam);
        Assert.InRange(Vector3.Distance(kAlly.transform.position, PlayerDamageSingle.Instance.transform.position), 1f, 3f);
        PlayerDamageSingle.Instance.ResetHp(100000);
        EngineHost.Seconds(1f);
        int iHealth = Spawn.GetZombieList().Where(z => z != kAlly).Sum(z => z.Health);
        Assert.True(Shots(kAlly, 8f) >= 15);
        Assert.True(Spawn.GetZombieList().Where(z => z != kAlly).Sum(z => z.Health) < iHealth);
        Assert.Empty(EngineHost.Errors);
        for (int i = 0; i < 20 && kAlly; ++i) EngineHost.Seconds(1f);
        Assert.False(kAlly);
        Assert.Empty(EngineHost.Errors);
    }

    // A tanker of the player's side goes to the nearest zombie and draws the zombies around it off the player.
    [Fact]
    public void TheAllyTankerDrawsTheZombiesOffThePlayer()
    {
        Stage.Game(2);
        TimeZombieGenerate kTime = Spawn.listGenDatas[0].listZombieGen.OfType<TimeZombieGenerate>().First();
        kTime.spawnList.Add(new TimeZombieGenerate.SpawnData { zombieIndex = 7, isOurTeam = true, zombePosition = Camera.main.transform });
        EngineHost.Seconds(6f);
        ZombieBase kTanker = Spawn.GetZombieList().Single(z => z is ZombieGunTanker);
        for (int i = 0; i < 10 && !Spawn.GetZombieList().Any(z => z.Target == kTanker.gameObject); ++i) EngineHost.Seconds(1f);
        Assert.Contains(Spawn.GetZombieList(), z => z.Target == kTanker.gameObject);
        EngineHost.Seconds(3f);
        Assert.True(kTanker.Health < kTanker.OriginalHealth);
        Assert.Empty(EngineHost.Errors);
    }
}
