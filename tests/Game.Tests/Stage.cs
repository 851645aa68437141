using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the engine stand-in anew for a test: an empty save folder (or the last one), and a scene built by the test
// or one of the game's own scenes.
static class Stage
{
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

    public static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target);
    }
}
