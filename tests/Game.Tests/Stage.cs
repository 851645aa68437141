using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the engine stand-in anew for a test: an empty save folder (or the last one), and a scene built by the test
// or one of the game's own scenes.
static class Stage
{
    // The servers' stand-ins keep their data in a folder of this test run's own, not in the one this machine shares.
    static Stage()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_DATA", Path.Combine(Path.GetTempPath(), "game-tests", "servers-" + Guid.NewGuid().ToString("N")));
    }

    // bPrefabs: the game's own prefabs (guns, platform) registered first, as the Player does; the test's scene is 0.
    public static void Load(Action build, bool bPrefabs = false)
    {
        Reset();
        if (bPrefabs) Scenes.Register();
        EngineHost.RegisterScene(0, "Test", build);
        EngineHost.LoadScene(0);
    }

    // A new start of the program: the engine, and the platform SDK's singletons, which live as long as the process.
    static void Reset(bool bKeepSave = false)
    {
        EngineHost.Reset();
        foreach (Type t in new[] { typeof(GardeVio.Client), typeof(GardeVio.BillingClient), typeof(GardeVio.Facebook) })
            t.GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        GardeVio.Client.loginUserInfo = new GardeVio.Entity.UserInfo();
        if (!bKeepSave) Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    }

    // The game's own scenes and prefabs as the Player registers them, with the servers' stand-ins; loads one scene.
    public static void Game(int scene, bool bKeepSave = false)
    {
        Program.StartServers();
        Reset(bKeepSave);
        Scenes.Register();
        EngineHost.LoadScene(scene);
    }

    // A guest's first login from the intro: the lobby, with the tutorial's first step on screen.
    public static void Login()
    {
        Game(0);
        EngineHost.Seconds(3f);
        Tap("IntroMain/BtnGuest");
        EngineHost.Seconds(3f);
    }

    // The login, the tutorial skipped, and the sale popup it opens closed (unless bSale): the lobby's main page.
    // stConfig: the platform's config file as the intro reads it.
    public static PlayInformation Lobby(string stConfig = null, bool bSale = false)
    {
        Platform(stConfig == null ? null : "{\"Config\":" + stConfig + "}");
        try { Login(); }
        finally { Platform(null); }
        Tap("m_kBtn_Skip");
        Tap("LobbyMain/PageEventNotice/btnOK");
        if (!bSale) Back();
        return PlayInformation.Instance;
    }

    // The platform stand-in's own data (its game.json); null: its defaults.
    public static void Platform(string stJson)
    {
        Program.StartServers();
        string stFile = PlatformServer.Server.DataFile("game.json");
        if (stJson == null) File.Delete(stFile);
        else File.WriteAllText(stFile, stJson);
    }

    public static void Tap(string path)
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, path);
        EngineHost.Tap(go);
        EngineHost.Frames(2);
    }

    public static void Back()
    {
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frames(2);
    }

    public static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    public static void NoErrors()
    {
        Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
    }

    // The player's fire button pressed at a point (the camera turned to it).
    public static void Fire(Vector3 vtAt)
    {
        Camera.main.transform.LookAt(vtAt);
        GameObject goFire = MonoSingletone<FpsUiProcess>.Instance.btnFire.gameObject;
        goFire.SendMessage("OnPress", true);
        goFire.SendMessage("OnPress", false);
    }

    public static Vector3 Part(ZombieBase kZombie, HitPoint.eHitPoint eHit)
    {
        return System.Linq.Enumerable.First(kZombie.GetComponentsInChildren<HitPoint>(), h => h.typeHit == eHit).transform.position;
    }

    // The shots a gunner fires in the given time: the projectiles that start by it (five an attack).
    public static int Shots(ZombieBase kGunner, float fSeconds)
    {
        System.Collections.Generic.HashSet<TargetProjectile> setShot = new System.Collections.Generic.HashSet<TargetProjectile>();
        for (float fEnd = Time.time + fSeconds; Time.time < fEnd && kGunner; EngineHost.Step())
        {
            foreach (TargetProjectile kShot in UnityEngine.Object.FindObjectsOfType<TargetProjectile>())
                if (Vector3.Distance(kShot.transform.position, kGunner.transform.position) < 2f) setShot.Add(kShot);
        }
        return setShot.Count;
    }

    public static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target);
    }
}
