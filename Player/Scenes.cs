// The scenes and prefabs that Unity's editor holds for the game: each is the short list of objects and game classes
// that it holds; values a scene would tune stay at their defaults unless a job cannot run without one. The engine's
// loading gives their unset widget references blank placeholders. Scenes: 0 intro, 1 lobby, 2 and 3 the first and
// second areas' stages, 9 the infinite mode (StageStart loads MapTable's GroupIndex + 1, or 9).
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene(0, "Intro", Intro);
        EngineHost.RegisterScene(1, "Lobby", Lobby);
        EngineHost.RegisterScene(2, "Stage", Stage);
        EngineHost.RegisterScene(3, "Stage2", Stage);
        EngineHost.RegisterScene(9, "Infinite", Stage);
        EngineHost.RegisterPrefab("SystemPrefab/@obsanor_platform", () => Root<AObsanorPlatform>("@obsanor_platform").gameObject);
        EngineHost.RegisterPrefab("SystemPrefab/PlayerAbility", () => Root<PlayerAbility>("PlayerAbility").gameObject);
        Gun("Pistol_Glock", WeaponScript.WeaponType.Pistol);
        Gun("Rifle_M4A1", WeaponScript.WeaponType.Rifle);
        Gun("MachineGun_M249", WeaponScript.WeaponType.MachineGun);
        Gun("ShotGun_SPAS12", WeaponScript.WeaponType.ShotGun);
        Gun("Sniper_M82", WeaponScript.WeaponType.Sniper);
        Gun("RPG_RPG7", WeaponScript.WeaponType.RPG);
        Gun("Rifle_AK47Gold", WeaponScript.WeaponType.Rifle);
        Prefabs();
        LobbyPrefabs();
    }

    // The objects every scene starts from: the platform face first (the SDK runs its requests on the first
    // MonoBehaviour it finds, and this one stays across scenes), the tables, and the device face.
    static void Common()
    {
        if (AObsanorPlatform.R() == null) Object.Instantiate(Resources.Load("SystemPrefab/@obsanor_platform"));
        Root<TableIndex>("TableIndex");
        if (AJavaPlugin.R() == null) Root<AJavaPlugin>("AJavaPlugin");
    }

    static void Gun(string stPrefab, WeaponScript.WeaponType eType)
    {
        EngineHost.RegisterPrefab("Guns/" + stPrefab, () =>
        {
            WeaponScript kGun = Root<WeaponScript>(stPrefab);
            kGun.WeaponKind = eType;
            return kGun.gameObject;
        });
    }

    public static T Root<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    public static T Child<T>(Component parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return typeof(T) == typeof(Transform) ? go.GetComponent<T>() : go.AddComponent<T>();
    }
}
