// The start: does the engine's part for the game's scripts. It registers the scenes and prefabs, loads scene 0,
// runs the frame loop, and takes a player's taps and keys as typed lines:
//   tap <path>     tap the object at that path (as GameObject.Find takes it, e.g. IntroMain/BtnGuest)
//   drag <path> <dx> <dy>  press the object, move the finger that many pixels (y up) over a few frames, lift it
//   key <KeyCode>  press a key (e.g. key Escape)
//   send <object> <method> <argument>  a device message, as the plug-ins' UnitySendMessage delivers it
//                  (e.g. send AJavaPlugin JavaCallBack push_param|gold|100)
//   wait <seconds> let the game run
//   show           print what the screen shows: the active labels' texts
//   quit
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    static int Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 0 ? args[0] : System.IO.Path.Combine(Environment.CurrentDirectory, "save");
        if (Environment.GetEnvironmentVariable("PLAYER_LOG") != null) EngineHost.Log = Console.Error;
        StartServers();
        Scenes.Register();
        EngineHost.LoadScene(args.Length > 1 ? int.Parse(args[1]) : 0);
        EngineHost.Seconds(1f);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "tap":
                    GameObject go = Find(arg);
                    if (go == null) Console.WriteLine("no active object at " + arg);
                    else EngineHost.Tap(go);
                    EngineHost.Frames(2);
                    break;
                case "drag":
                    string[] arDrag = arg.Split(' ');
                    GameObject goDrag = arDrag.Length < 3 ? null : Find(string.Join(" ", arDrag.Take(arDrag.Length - 2)));
                    float fDx, fDy;
                    if (goDrag == null) Console.WriteLine("no active object at " + arg);
                    else if (!Number(arDrag[arDrag.Length - 2], out fDx) || !Number(arDrag[arDrag.Length - 1], out fDy)) Console.WriteLine("drag <path> <dx> <dy>");
                    else EngineHost.Drag(goDrag, new Vector2(fDx, fDy));
                    EngineHost.Frames(2);
                    break;
                case "key":
                    KeyCode kcKey;
                    if (Enum.TryParse(arg, out kcKey)) EngineHost.PressKey(kcKey);
                    else Console.WriteLine("key <KeyCode>");
                    EngineHost.Frames(2);
                    break;
                case "send":
                    Send(arg);
                    EngineHost.Frames(2);
                    break;
                case "wait":
                    float fWait;
                    if (Number(arg, out fWait)) EngineHost.Seconds(fWait);
                    else Console.WriteLine("wait <seconds>");
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    return 0;
                case "":
                    break;
                default:
                    Console.WriteLine("tap <path> | drag <path> <dx> <dy> | key <KeyCode> | send <object> <method> <argument> | wait <seconds> | show | quit");
                    break;
            }
        }
        return 0;
    }

    // The game's servers, stand-ins on this machine, each unless GAME_SERVER_HOST or RANKING_SERVER_HOST already points at one.
    public static void StartServers()
    {
        if (Environment.GetEnvironmentVariable("GAME_SERVER_HOST") == null)
            Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:" + PlatformServer.Server.Start(0));
        if (Environment.GetEnvironmentVariable("RANKING_SERVER_HOST") != null) return;
        Environment.SetEnvironmentVariable("RANKING_SERVER_HOST", "127.0.0.1");
        RankingServer.Server.Start(RankingServer.Server.DefaultPort);
    }

    // A device message: "<object> <method> <argument>", delivered as the plug-ins' UnitySendMessage does.
    public static void Send(string stMessage)
    {
        string[] arr = stMessage.Split(new[] { ' ' }, 3);
        GameObject go = Find(arr[0]);
        if (go == null || arr.Length < 2) Console.WriteLine("no active object at " + arr[0]);
        else go.SendMessage(arr[1], arr.Length > 2 ? arr[2] : "");
    }

    // A typed number, read as float.Parse reads it in the invariant culture.
    static bool Number(string st, out float f)
    {
        return float.TryParse(st, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out f);
    }

    static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go != null) return go;
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => PathOf(g.transform).EndsWith("/" + path) || g.name == path);
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevel + " (" + Application.loadedLevelName + ")");
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            if (!string.IsNullOrEmpty(label.text)) Console.WriteLine("  " + PathOf(label.transform) + ": " + label.text.Replace("\n", " / "));
    }
}
