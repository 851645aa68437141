using System.Linq;
using UnityEngine;
using Xunit;
using static Stage;

// Bosses, enemy gunners, their projectiles, the player's weapons and HUD and the story dialog, from
// the stage scene started as PlayMain's direct start does.
public class CombatTests
{
    // A boss stage of MapTable (104 Eaat, 201 the sentry, 202 Belzebub's caster, 203 Belzebub, 204 Aracrotos and a
    // tanker, 205 Sydonai) in its scene, as StageStart starts it, with its boss alone: the monster at the boss markers.
    static ZombieBase Boss(int iMap)
    {
        ZombieSpawnManager kSpawn = Play(iMap);
        foreach (TimeZombieGenerate kTime in kSpawn.listGenDatas.Single(d => d.index == iMap).listZombieGen.OfType<TimeZombieGenerate>())
            kTime.spawnList.RemoveAll(d => !d.isBoss);
        ZombieBase kBoss;
        while ((kBoss = kSpawn.GetZombieList().FirstOrDefault(z => z.Positions != null)) == null) EngineHost.Step();   // after the stage's dialog
        EngineHost.Seconds(1f);
        return kBoss;
    }

    static ZombieSpawnManager Play(int iMap)
    {
        Stage.Game(2);
        PlayInformation.Instance.CurrentMap(iMap);
        PlayInformation.Instance.GameStage(iMap);
        EngineHost.LoadScene(TableIndex.Instance.tableMap[iMap].GroupIndex + 1);
        return ZombieSpawnManager.Instance;
    }

    static void Fire(Vector3 vtAt)
    {
        Stage.Fire(vtAt);
        EngineHost.Seconds(0.4f);
    }

    [Theory]
    [InlineData(104)]   // Eaat: its markers, babies and projectile spawners
    [InlineData(201)]   // the sentry gunner: shoots from where it stands
    [InlineData(202)]   // Belzebub's caster: its spells
    [InlineData(203)]   // Belzebub
    [InlineData(204)]   // Aracrotos: lays its babies (the baby's prefab); a tanker comes with it (a set spawn)
    [InlineData(205)]   // Sydonai: comes down to its set marker first, calls zombies below 60 % and below 20 % of its health
    public void ABossSpawnsAtItsMarkersHurtsThePlayerAndDiesToItsShots(int iMap)
    {
        ZombieBase kBoss = Boss(iMap);
        Assert.Equal(ZombieSpawnManager.Instance.BossPositionList[0], kBoss.Positions[0]);
        PlayerDamageSingle.Instance.ResetHp(100000);   // the player lives on to shoot
        for (int i = 0; i < 40 && PlayerDamageSingle.Instance.HealthRatio == 1f; ++i) EngineHost.Seconds(1f);
        Assert.True(PlayerDamageSingle.Instance.HealthRatio < 1f);
        Assert.Empty(EngineHost.Errors);

        WeaponManager.Instance.IsFireEnable = true;
        kBoss.Health = kBoss.OriginalHealth / 10;       // its skills of low health, until it calls zombies (Sydonai) or a minute
        for (int i = 0; i < 60 && ZombieSpawnManager.Instance.ZombieCount == 1; ++i) EngineHost.Seconds(1f);
        Assert.Empty(EngineHost.Errors);
        kBoss.Health = 1;
        for (int i = 0; i < 60 && !kBoss.IsDieState; ++i) Fire(Part(kBoss, HitPoint.eHitPoint.UpperBody));   // through a spell's invincibility
        Assert.True(kBoss.IsDieState);
        EngineHost.Seconds(6f);
        Assert.DoesNotContain(kBoss, ZombieSpawnManager.Instance.GetZombieList());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ABossTakesShotsByBodyPartLessItsDefense()
    {
        ZombieBase kBoss = Boss(104);
        kBoss.StopAllCoroutines();
        kBoss.transform.position = new Vector3(0f, 0f, 5f);
        int iHealth = kBoss.Health;
        Fire(Part(kBoss, HitPoint.eHitPoint.Head));
        Assert.Contains(iHealth - kBoss.Health, new[] { 18, 36 });    // the pistol's 20 less Eaat's defense 0.1 (critical x2)
        Assert.Equal(1, PlayInformation.Instance.StageRecord[HitPoint.eHitPoint.Head]);
    }

    // The sentry's shot flies to the player and takes its damage there, once; then it is gone.
    [Fact]
    public void AGunnersShotHurtsThePlayerByItsDamageWhenItArrives()
    {
        ZombieBase kSentry = Boss(201);
        TargetProjectile kShot = null;
        for (int i = 0; i < 400 && kShot == null; ++i) { EngineHost.Step(); kShot = Object.FindObjectOfType<TargetProjectile>(); }
        Assert.Same(PlayerDamageSingle.Instance.gameObject, kShot.Target);
        float fHealth = PlayerDamageSingle.Instance.HealthRatio;
        EngineHost.Seconds(kShot.Length * 0.5f);
        Assert.Equal(fHealth, PlayerDamageSingle.Instance.HealthRatio);
        while (kShot) EngineHost.Step();
        Assert.True(PlayerDamageSingle.Instance.HealthRatio < fHealth);
    }

    // Stage 200's two gunners come within their range of the player and shoot it again and again.
    [Fact]
    public void TheEnemyGunnersShootThePlayerAgainAndAgain()
    {
        ZombieSpawnManager kSpawn = Play(200);
        PlayerDamageSingle.Instance.ResetHp(100000);
        EngineHost.Seconds(4f);
        ZombieGunAttacker[] arGunner = kSpawn.GetZombieList().OfType<ZombieGunAttacker>().ToArray();
        Assert.Equal(2, arGunner.Length);
        foreach (ZombieGunAttacker kGunner in arGunner) Assert.True(Shots(kGunner, 10f) >= 15);
        Assert.True(PlayerDamageSingle.Instance.HealthRatio < 1f);
        Assert.Empty(EngineHost.Errors);
    }

    // A shot that does not kill the sentry leaves it shooting.
    [Fact]
    public void TheSentryGoesOnShootingAfterAHitThatDoesNotKillIt()
    {
        ZombieBase kSentry = Boss(201);
        for (int i = 0; i < 10 && kSentry.Health == kSentry.OriginalHealth; ++i) Fire(Part(kSentry, HitPoint.eHitPoint.UpperBody));
        Assert.True(kSentry.Health < kSentry.OriginalHealth);
        Assert.True(Shots(kSentry, 10f) >= 6);
        Assert.Empty(EngineHost.Errors);
    }

    // Eaat's barrels land by the player without hurting it; a shot bursts one, even long after, hurting the monsters
    // around it.
    [Fact]
    public void ABarrelLandsHarmlesslyAndBurstsWhenShot()
    {
        ZombieBase kBoss = Boss(104);
        kBoss.StopAllCoroutines();      // it stands: no babies, no blows, only its barrels come
        EngineHost.Seconds(20f);
        CollProjectile kBarrel = ZombieSpawnManager.Instance.GetProjectTileList().First();
        Assert.Equal(1f, PlayerDamageSingle.Instance.HealthRatio);
        kBoss.transform.position = kBarrel.transform.position + Vector3.forward * 2f;
        int iHealth = kBoss.Health;
        for (int i = 0; i < 20 && kBarrel; ++i) Fire(kBarrel.transform.position);
        Assert.True(kBoss.Health < iHealth - 100);
        Assert.False(kBarrel);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheGunButtonSwitchesToTheSniperWhoseAimShowsTheScope()
    {
        Stage.Game(2);
        PlayInformation.Instance.BuyGun(5, false);  // WeaponTable 5: Sniper_M82
        PlayInformation.Instance.SubWeapon(5);
        PlayInformation.Instance.Save();
        Stage.Game(2, true);
        EngineHost.Seconds(1f);
        FpsUiProcess kUi = MonoSingletone<FpsUiProcess>.Instance;
        EngineHost.Tap(kUi.btnAim.gameObject);      // the pistol has no aim
        Assert.False(WeaponManager.Instance.SelectedWeapon.aimed);
        EngineHost.Tap(kUi.btnGunChange.gameObject);
        EngineHost.Seconds(1f);
        Assert.Equal(WeaponScript.WeaponType.Sniper, WeaponManager.Instance.SelectedWeapon.WeaponKind);

        EngineHost.Tap(kUi.btnAim.gameObject);
        EngineHost.Step();
        Assert.True(UISingletone<SniperAimUi>.Instance.AimSprites[0].sprite.enabled);
        Assert.Equal(15f, Camera.main.fieldOfView);
        EngineHost.Tap(kUi.btnAim.gameObject);
        EngineHost.Step();
        Assert.False(UISingletone<SniperAimUi>.Instance.AimSprites[0].sprite.enabled);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheBossStagesDialogTypesItsLineAndHides()
    {
        Stage.Game(2);
        ZombieSpawnManager.Instance.StopAllCoroutines();
        ZombieSpawnManager.Instance.StartZombieGen(104);
        EngineHost.Seconds(2f);
        Dialog kDialog = UISingletone<Dialog>.Instance;
        Assert.True(kDialog.gameObject.activeSelf);
        EngineHost.Seconds(2f);
        Assert.Equal("You will not leave this place alive.", Stage.Field<UILabel>(kDialog, "labelText").text);
        EngineHost.Seconds(6f);
        Assert.False(kDialog.IsShow);
        Assert.Empty(EngineHost.Errors);
    }
}
