// Stand-in of the Unity engine's runtime: the frame loop a host drives, messages found by name, scenes the host
// registers, Instantiate that clones a hierarchy, and Unity's deserialising of a loaded scene or prefab (a null
// serialized reference to an engine or plug-in widget gets a blank placeholder child named after the field; one to a
// game class points at the scene's one object of that class; arrays and lists are empty, as they are on a component
// added at run time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Marks a plug-in stand-in's component as a widget that a scene's null reference gets a placeholder of.
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class StandInAttribute : Attribute { }

    // What the host (the Player, a test) does in the engine's place.
    public static class EngineHost
    {
        public static float FrameTime = 1f / 30f;
        public static TextWriter Log;
        public static readonly List<Exception> Errors = new List<Exception>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;

        public static void RegisterScene(int index, string name, Action build) { Engine.ms_dicScenes[index] = Tuple.Create(name, build); }
        public static void RegisterPrefab(string path, Func<GameObject> build) { Engine.ms_dicPrefabBuilders[path] = build; Engine.ms_dicPrefabs.Remove(path); }
        public static void LoadScene(int index) { Engine.Load(index); }
        // The building scene's baked NavMesh: its walkable ground (x, z). An agent's destination off it takes its nearest point.
        public static void SetNavMesh(Rect walkable) { Engine.ms_kNavMesh = walkable; }

        public static void Step() { Engine.Step(); }
        public static void Frames(int count) { for (int i = 0; i < count; ++i) Engine.Step(); }
        public static void Seconds(float seconds) { Frames(Mathf.CeilToInt(seconds / FrameTime)); }

        // A player's tap on a widget: NGUI's camera sends it OnPress(true), OnPress(false), then OnClick.
        public static void Tap(GameObject go)
        {
            Engine.StartNew();
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        }
        public static void PressKey(KeyCode key, int frames = 1) { Input.Press(key, frames); }

        // A player's drag on a widget: NGUI sends it OnPress(true), then OnDrag with each frame's move while the engine
        // reports touch 0 moving that far from the screen's middle over some frames, then OnPress(false) (no OnClick:
        // the finger moved).
        public static void Drag(GameObject go, Vector2 delta, int frames = 5)
        {
            Engine.StartNew();
            Vector2 at = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f), step = delta / frames;
            Input.SetTouch(at, Vector2.zero);
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            Step();
            for (int i = 0; i < frames; ++i)
            {
                at += step;
                Input.SetTouch(at, step);
                go.SendMessage("OnDrag", step, SendMessageOptions.DontRequireReceiver);
                Step();
            }
            Input.SetTouch(null, Vector2.zero);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            Step();
        }

        // A player's press of an OnGUI button by its text, and a move of an OnGUI slider (by its order in what OnGUI
        // draws, from 0): the next frame's OnGUI answers them.
        public static void PressGUIButton(string text) { GUILayout.ms_setPressed.Add(text); }
        public static void SetGUISlider(int index, float value) { GUILayout.ms_dicSliders[index] = value; }

        // Destroys every object, forgets the scenes, prefabs and time: a new start of the engine.
        public static void Reset()
        {
            foreach (GameObject go in Engine.ms_listObjects.ToArray()) if (go.transform.parent == null) Engine.DestroyNow(go);
            Engine.ms_listObjects.Clear();
            Engine.ms_setTicking.Clear();
            Engine.ms_listDestroy.Clear();
            Engine.ms_dicScenes.Clear();
            Engine.ms_dicPrefabBuilders.Clear();
            Engine.ms_dicPrefabs.Clear();
            Engine.ms_iPendingLoad = -1;
            Errors.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
            Time.Reset();
            Random.Reset();
            Input.Reset();
            GUILayout.EndPass();
            PlayerPrefs.Reload();
        }
    }

    internal static class Engine
    {
        internal class Invocation { public string m_stMethod; public float m_fTime; public float m_fRepeat; }

        internal static readonly List<GameObject> ms_listObjects = new List<GameObject>();
        internal static readonly HashSet<MonoBehaviour> ms_setTicking = new HashSet<MonoBehaviour>();
        internal static readonly List<Tuple<Object, float>> ms_listDestroy = new List<Tuple<Object, float>>();
        internal static readonly Dictionary<int, Tuple<string, Action>> ms_dicScenes = new Dictionary<int, Tuple<string, Action>>();
        internal static readonly Dictionary<string, Func<GameObject>> ms_dicPrefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, GameObject> ms_dicPrefabs = new Dictionary<string, GameObject>();
        internal static bool ms_bBuildingAsset;
        static int ms_iDefer;
        static readonly List<Component> ms_listPending = new List<Component>();
        internal static int ms_iPendingLoad = -1;
        internal static Rect? ms_kNavMesh;   // null: the agents walk anywhere
        internal static bool ms_bInFrame;   // within Step; between steps the host's taps and calls are the next frame's
        internal static AsyncOperation ms_kLoadOperation;
        static readonly Dictionary<string, MethodInfo> ms_dicMethods = new Dictionary<string, MethodInfo>();

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            EngineHost.Errors.Add(e);
            Debug.LogException(e);
        }

        internal static IEnumerable<Component> Live()
        {
            return ms_listObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_listComponents).Where(c => !c.m_bDestroyed).ToList();
        }

        // ---- messages ----
        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (ms_dicMethods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            ms_dicMethods[key] = m;
            return m;
        }

        internal static object Invoke(Component c, string name, object arg)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            return m.Invoke(c, args);
        }

        // Calls a message by name; returns whether the component has it. An IEnumerator result runs as a coroutine.
        internal static bool Call(Component c, string name, object arg, bool bWithArg)
        {
            if (Find(c.GetType(), name) == null) return false;
            try
            {
                object r = Invoke(c, name, arg);
                if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
            }
            catch (Exception e) { Report(e); }
            return true;
        }

        // ---- activation ----
        internal static void Added(Component c)
        {
            if (ms_iDefer > 0) { ms_listPending.Add(c); return; }
            Deserialize(c, false);
            if (c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.m_bDestroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.m_bAwoken)
            {
                mb.m_bAwoken = true;
                Call(mb, "Awake", null, false);
            }
            if (mb.enabled && !mb.m_bDestroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null, false);
        }

        internal static void Activate(GameObject go)
        {
            if (ms_iDefer > 0) return;
            foreach (Component c in go.GetComponentsInChildren(typeof(MonoBehaviour), false)) Wake(c);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(false))
            {
                if (mb.m_bAwoken && mb.enabled) Call(mb, "OnDisable", null, false);
                mb.StopAllCoroutines();
            }
        }

        // ---- destroying ----
        internal static void DestroyLater(Object obj, float t) { ms_listDestroy.Add(Tuple.Create(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_bDestroyed) return;
            GameObject go = obj as GameObject;
            if (go == null && obj is Transform) go = ((Transform)obj).gameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true).Reverse())
                {
                    GameObject g = t.gameObject;
                    foreach (Component c in g.m_listComponents.ToArray()) Kill(c);
                    g.m_bDestroyed = true;
                    ms_listObjects.Remove(g);
                }
                if (go.transform.m_kParent != null) go.transform.m_kParent.m_listChildren.Remove(go.transform);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null && mb.m_bAwoken && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null, false);
                Kill(comp);
                comp.gameObject.m_listComponents.Remove(comp);
                return;
            }
            obj.m_bDestroyed = true;
        }

        static void Kill(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
                if (mb.m_bAwoken) Call(mb, "OnDestroy", null, false);
            }
            c.m_bDestroyed = true;
        }

        // ---- scenes ----
        internal static AsyncOperation RequestLoad(int index)
        {
            ms_iPendingLoad = index;
            return ms_kLoadOperation = new AsyncOperation();
        }

        internal static int SceneIndex(string name)
        {
            foreach (var kv in ms_dicScenes) if (kv.Value.Item1 == name) return kv.Key;
            throw new ArgumentException("Scene '" + name + "' is not registered");
        }

        internal static void Load(int index)
        {
            Tuple<string, Action> scene;
            if (!ms_dicScenes.TryGetValue(index, out scene)) throw new ArgumentException("Scene " + index + " is not registered");
            foreach (GameObject go in ms_listObjects.ToArray())
                if (!go.m_bDestroyed && go.transform.parent == null && !go.m_bKeep) DestroyNow(go);
            ms_listDestroy.RemoveAll(d => d.Item1.m_bDestroyed);
            ms_kNavMesh = null;
            Application.loadedLevel = index;
            Application.loadedLevelName = scene.Item1;
            Build(() => { scene.Item2(); return null; });
        }

        // Builds objects as a scene or a prefab holds them: no message until all exist and their references are set.
        static GameObject Build(Func<GameObject> build)
        {
            ms_iDefer++;
            int iFirst = ms_listPending.Count;
            GameObject result;
            try
            {
                result = build();
                for (int i = iFirst; i < ms_listPending.Count; ++i) Deserialize(ms_listPending[i], true);
            }
            finally { ms_iDefer--; }
            Component[] added = ms_listPending.Skip(iFirst).ToArray();
            ms_listPending.RemoveRange(iFirst, ms_listPending.Count - iFirst);
            if (ms_iDefer > 0) { ms_listPending.AddRange(added); return result; }
            foreach (Component c in added) if (c.gameObject != null && c.gameObject.activeInHierarchy) Wake(c);
            return result;
        }

        internal static GameObject Prefab(string path)
        {
            GameObject go;
            if (ms_dicPrefabs.TryGetValue(path, out go)) return go;
            Func<GameObject> build;
            if (!ms_dicPrefabBuilders.TryGetValue(path, out build)) return null;
            bool bWas = ms_bBuildingAsset;
            ms_bBuildingAsset = true;
            try { go = Build(build); }
            finally { ms_bBuildingAsset = bWas; }
            return ms_dicPrefabs[path] = go;
        }

        internal static GameObject Blank(string name)
        {
            bool bWas = ms_bBuildingAsset;
            ms_bBuildingAsset = true;
            try { return new GameObject(name); }
            finally { ms_bBuildingAsset = bWas; }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return Serializable(f.FieldType);
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t) && !t.IsAbstract;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (Serialized(f)) yield return f;
        }

        // A component added at run time (not bRefs) gets only its empty strings, arrays, lists and plain classes.
        static void Deserialize(Component c, bool bRefs)
        {
            if (!(c is MonoBehaviour) || c.GetType().IsDefined(typeof(StandInAttribute), true)) return;
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                object v = f.GetValue(c);
                if (v != null && !(v is Object && !((Object)v))) continue;
                Type t = f.FieldType;
                object filled = null;
                if (!bRefs && typeof(Object).IsAssignableFrom(t)) continue;
                if (t == typeof(GameObject)) filled = Child(c, f.Name).gameObject;
                else if (t == typeof(Transform)) filled = Child(c, f.Name);
                else if (typeof(Component).IsAssignableFrom(t))
                {
                    if (t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(StandInAttribute), true))
                    {
                        if (!t.IsAbstract) filled = Child(c, f.Name).gameObject.AddComponent(t);
                    }
                    else
                    {
                        var found = ms_listObjects.Where(g => !g.m_bDestroyed && !g.m_bAsset).SelectMany(g => g.m_listComponents).Where(x => t.IsInstanceOfType(x)).Take(2).ToList();
                        if (found.Count == 1) filled = found[0];
                    }
                }
                else if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly && !t.IsAbstract && t != typeof(Object))
                    ((Object)(filled = Activator.CreateInstance(t, true))).name = f.Name;
                else if (t == typeof(string)) filled = "";
                else if (t.IsArray) filled = Array.CreateInstance(t.GetElementType(), 0);
                else if (!typeof(Object).IsAssignableFrom(t) && !t.IsValueType && t.GetConstructor(Type.EmptyTypes) != null) filled = Activator.CreateInstance(t);
                if (filled != null) f.SetValue(c, filled);
            }
        }

        static Transform Child(Component c, string name)
        {
            Transform t = new GameObject(name).transform;
            t.m_kParent = c.transform;
            c.transform.m_listChildren.Add(t);
            return t;
        }

        // ---- instantiate ----
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                Object copy = (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<Tuple<Component, Component>>();
            GameObject clone = Build(() =>
            {
                GameObject root = CloneTree(go, map, pairs);
                foreach (var p in pairs) CopyFields(p.Item1, p.Item2, map);
                root.name = go.name + "(Clone)";
                if (parent != null) { root.transform.m_kParent = parent; parent.m_listChildren.Add(root.transform); }
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
                return root;
            });
            return map[original];
        }

        static GameObject CloneTree(GameObject go, Dictionary<Object, Object> map, List<Tuple<Component, Component>> pairs)
        {
            var clone = new GameObject(go.name) { layer = go.layer, tag = go.tag };
            clone.m_bActive = go.m_bActive;
            map[go] = clone;
            Transform t = go.transform, ct = clone.transform;
            map[t] = ct;
            ct.localPosition = t.localPosition; ct.localRotation = t.localRotation; ct.localScale = t.localScale;
            foreach (Component c in go.m_listComponents.Skip(1))
            {
                if (c.m_bDestroyed) continue;
                Component cc = clone.AddInternal((Component)Activator.CreateInstance(c.GetType(), true));
                map[c] = cc;
                pairs.Add(Tuple.Create(c, cc));
                if (!clone.m_bAsset) Added(cc);
            }
            foreach (Transform child in t.m_listChildren.ToArray())
            {
                if (child.m_bDestroyed) continue;
                GameObject cg = CloneTree(child.gameObject, map, pairs);
                cg.transform.m_kParent = ct;
                ct.m_listChildren.Add(cg.transform);
            }
            return clone;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool bEngine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (bEngine ? !f.IsStatic && !f.IsInitOnly : Serialized(f)) f.SetValue(to, CloneValue(f.GetValue(from), map));
            }
            if (from is Behaviour) ((Behaviour)to).m_bEnabled = ((Behaviour)from).m_bEnabled;
        }

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            Object o = v as Object;
            if (o != null) { Object r; return map.TryGetValue(o, out r) ? r : o; }
            Type t = v.GetType();
            if (t.IsArray)
            {
                Array src = (Array)v, dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; ++i) dst.SetValue(CloneValue(src.GetValue(i), map), i);
                return dst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) dst.Add(CloneValue(x, map));
                return dst;
            }
            if (t.Assembly == typeof(Object).Assembly || !Serializable(t)) return v;
            object copy = Activator.CreateInstance(t, true);
            for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (Serialized(f)) f.SetValue(copy, CloneValue(f.GetValue(v), map));
            return copy;
        }

        // ---- the frame ----
        static List<MonoBehaviour> Running()
        {
            return ms_listObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_listComponents).OfType<MonoBehaviour>()
                .Where(mb => mb.m_bAwoken && mb.enabled && !mb.m_bDestroyed).ToList();
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in Running())
                if (!mb.m_bDestroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, message, null, false);
        }

        static void Tick(bool bEndOfFrame)
        {
            foreach (MonoBehaviour mb in ms_setTicking.ToArray())
            {
                if (mb.m_bDestroyed) { ms_setTicking.Remove(mb); continue; }
                // An inactive object's coroutines wait (Unity stopped them); its Invokes still run, as in Unity.
                if (mb.gameObject == null || mb.gameObject.activeInHierarchy)
                    foreach (Coroutine co in mb.m_listCoroutines.ToArray()) if (co.Ready(bEndOfFrame)) co.Step();
                mb.m_listCoroutines.RemoveAll(co => co.m_bDone);
                if (bEndOfFrame) continue;
                foreach (Invocation inv in mb.m_listInvokes.ToArray())
                {
                    if (inv.m_fTime > Time.time || !mb.m_listInvokes.Contains(inv)) continue;
                    if (inv.m_fRepeat > 0f) inv.m_fTime += inv.m_fRepeat; else mb.m_listInvokes.Remove(inv);
                    Call(mb, inv.m_stMethod, null, false);
                }
                if (mb.m_listCoroutines.Count == 0 && mb.m_listInvokes.Count == 0) ms_setTicking.Remove(mb);
            }
        }

        // Every new object's Start runs before the frame's input and Updates (and the host's taps and drags).
        internal static void StartNew()
        {
            foreach (MonoBehaviour mb in Running())
                if (!mb.m_bStarted && !mb.m_bDestroyed) { mb.m_bStarted = true; Call(mb, "Start", null, false); }
        }

        internal static void Step()
        {
            ms_bInFrame = true;
            Time.Advance(EngineHost.FrameTime);
            Input.NextFrame();
            Each("FixedUpdate");
            StartNew();
            Each("Update");
            foreach (NavMeshAgent agent in Live().OfType<NavMeshAgent>()) agent.Step(Time.deltaTime);
            Tick(false);
            Each("LateUpdate");
            Each("OnGUI");
            GUILayout.EndPass();
            Tick(true);
            foreach (var d in ms_listDestroy.ToArray())
                if (d.Item2 <= Time.time) { ms_listDestroy.Remove(d); DestroyNow(d.Item1); }
            if (ms_iPendingLoad >= 0 && ms_kLoadOperation.allowSceneActivation)
            {
                int index = ms_iPendingLoad;
                AsyncOperation op = ms_kLoadOperation;
                ms_iPendingLoad = -1;
                Load(index);
                op.isDone = true;
            }
            ms_bInFrame = false;
        }
    }
}
