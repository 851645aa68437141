// Stand-in of the Unity engine's static services: Time on a fixed step, Application with its scenes and the device's
// locale, Resources over the data files that ship with the game and the prefabs the host registers, PlayerPrefs kept in
// a file, Input fed by the host, Screen, Debug, and the attributes and asset types the game's files use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            time += deltaTime;
            realtimeSinceStartup += step;
            frameCount++;
        }
        internal static void Reset() { time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f; timeScale = 1f; frameCount = 0; }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { English = 10, German = 15, Indonesian = 20, Korean = 23, Russian = 30, Spanish = 34, Unknown = 42 }

    public static class Application
    {
        // The device's data folder: it always exists, as the player's.
        static string ms_stPersistent = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string persistentDataPath { get { Directory.CreateDirectory(ms_stPersistent); return ms_stPersistent; } set { ms_stPersistent = value; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        // The device's language is this machine's: the current culture, which follows LANG (English under the C locale).
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentCulture;
                SystemLanguage e;
                if (c.Name == "") return SystemLanguage.English;
                return Enum.TryParse((c.IsNeutralCulture ? c : c.Parent).EnglishName, out e) ? e : SystemLanguage.Unknown;
            }
        }
        // Its locale's language (ko) or country (KR) code, as Java's Locale answers them; empty under the C locale.
        internal static string Locale(bool bCountry)
        {
            CultureInfo c = CultureInfo.CurrentCulture;
            if (c.Name == "") return "";
            return bCountry ? (c.IsNeutralCulture ? "" : new RegionInfo(c.Name).TwoLetterISORegionName) : c.TwoLetterISOLanguageName;
        }
        public static string version { get; set; } = "1.0.0";
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(int index) { Engine.RequestLoad(index); }
        public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name)); }
        public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(index); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(Engine.SceneIndex(name)); }
        public static void Quit() { EngineHost.QuitRequested = true; }
        public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string path) { name = Path.GetFileNameWithoutExtension(path); bytes = File.ReadAllBytes(path); }
        public byte[] bytes { get; private set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    public static class Resources
    {
        // The folders that hold the game's Resources data files (the build copies them beside the assemblies).
        public static readonly List<string> Roots = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };
        static readonly string[] ms_arrExtensions = { ".txt", ".xml", ".csv", ".bytes", ".json" };
        static readonly Dictionary<string, Object> ms_dicBlanks = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            Object found = Engine.Prefab(path);
            if (found == null)
                foreach (string root in Roots)
                {
                    string file = ms_arrExtensions.Select(e => Path.Combine(root, path + e)).FirstOrDefault(File.Exists);
                    if (file != null) { found = new TextAsset(file); break; }
                }
            if (found != null) return type.IsInstanceOfType(found) ? found : null;
            if (type == typeof(TextAsset) || type.IsAbstract && type != typeof(Object)) return null;
            string key = type.FullName + ":" + path;
            if (!ms_dicBlanks.TryGetValue(key, out found) || !found)
            {
                found = type == typeof(Object) || type == typeof(GameObject) ? Engine.Blank(Path.GetFileName(path)) : (Object)Activator.CreateInstance(type, true);
                found.name = Path.GetFileName(path);
                ms_dicBlanks[key] = found;
            }
            return found;
        }

        public static Object[] LoadAll(string path)
        {
            var list = new List<Object>();
            foreach (string key in Engine.ms_dicPrefabBuilders.Keys.ToArray())
                if (key.StartsWith(path.TrimEnd('/') + "/")) list.Add(Engine.Prefab(key));
            foreach (string root in Roots)
                if (Directory.Exists(Path.Combine(root, path)))
                    foreach (string file in Directory.GetFiles(Path.Combine(root, path)).OrderBy(f => f)) list.Add(new TextAsset(file));
            return list.ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load<T>(path), isDone = true }; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> ms_dicValues;
        static string ms_stFile;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (ms_dicValues == null || file != ms_stFile)
                {
                    ms_stFile = file;
                    ms_dicValues = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
                }
                return ms_dicValues;
            }
        }
        internal static void Reload() { ms_dicValues = null; }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { JsonElement e; return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { JsonElement e; return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { JsonElement e; return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ms_stFile ?? Path.Combine(Application.persistentDataPath, "x")));
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
        }
    }

    public enum KeyCode
    {
        None = 0, Escape = 27, Minus = 45, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        C = 99, I = 105, O = 111, P = 112, Q = 113, U = 117, V = 118, X = 120, Y = 121, Z = 122, F1 = 282, F2, F3, F4,
        Mouse0 = 323, Mouse1, Mouse2
    }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> ms_setDown = new HashSet<KeyCode>(), ms_setUp = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> ms_dicQueued = new Dictionary<KeyCode, int>(), ms_dicHeld = new Dictionary<KeyCode, int>();
        static readonly List<Touch> ms_listTouches = new List<Touch>();
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return ms_listTouches.Count; } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= ms_listTouches.Count) throw new ArgumentException("Index out of bounds.");
            return ms_listTouches[index];
        }
        // Touch 0 at a point, moved by delta since the last frame; null: the finger is lifted.
        internal static void SetTouch(Vector2? position, Vector2 delta)
        {
            ms_listTouches.Clear();
            if (position.HasValue) ms_listTouches.Add(new Touch { position = position.Value, deltaPosition = delta });
        }
        // A key goes down next frame, is held for the given frames, then goes up.
        internal static void Press(KeyCode key, int frames) { ms_dicQueued[key] = Math.Max(1, frames); }
        internal static void NextFrame()
        {
            ms_setUp.Clear();
            foreach (KeyCode k in ms_dicHeld.Keys.ToList()) if (--ms_dicHeld[k] <= 0) { ms_dicHeld.Remove(k); ms_setUp.Add(k); }
            ms_setDown.Clear();
            foreach (var kv in ms_dicQueued) { ms_setDown.Add(kv.Key); ms_dicHeld[kv.Key] = kv.Value; }
            ms_dicQueued.Clear();
        }
        internal static void Reset() { ms_dicQueued.Clear(); ms_dicHeld.Clear(); ms_setDown.Clear(); ms_setUp.Clear(); ms_listTouches.Clear(); }
        public static bool GetKeyDown(KeyCode key) { return ms_setDown.Contains(key); }
        public static bool GetKey(KeyCode key) { return ms_dicHeld.ContainsKey(key); }
        public static bool GetKeyUp(KeyCode key) { return ms_setUp.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static bool lockCursor { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "Stand-in"; } }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        static void Write(string level, object message) { EngineHost.Log?.WriteLine(level + message); }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }
}
