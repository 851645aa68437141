// Stand-in of NGUI's internals (EventDelegate, BetterList, ByteReader, NGUITools, NGUIMath), written from the game's
// calls: event lists run their delegates (by delegate, or by target and method name with parameters), no rendering.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;
        [NonSerialized] object mValue;
        [NonSerialized] public Type expectedType = typeof(void);

        public Parameter() { }
        public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
        public Parameter(object val) { mValue = val; }

        public object value
        {
            get
            {
                if (mValue != null) return mValue;
                if (obj != null && !string.IsNullOrEmpty(this.field))
                {
                    const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                    PropertyInfo p = obj.GetType().GetProperty(this.field, f);
                    if (p != null) return p.GetValue(obj, null);
                    FieldInfo fi = obj.GetType().GetField(this.field, f);
                    if (fi != null) return fi.GetValue(obj);
                }
                return obj;
            }
            set { mValue = value; }
        }
    }

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] Parameter[] mParameters;
    public bool oneShot;
    [NonSerialized] Callback mCachedCallback;
    [NonSerialized] bool mRawDelegate;
    [NonSerialized] bool mCached;
    [NonSerialized] MethodInfo mMethod;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }
    public Parameter[] parameters { get { if (!mCached) Cache(); return mParameters; } }
    public bool isValid { get { return mRawDelegate ? mCachedCallback != null : mTarget != null && !string.IsNullOrEmpty(mMethodName); } }

    void Set(Callback call)
    {
        mCached = false; mMethod = null; mParameters = null;
        mTarget = call == null ? null : call.Target as MonoBehaviour;
        mRawDelegate = call != null && mTarget == null;
        mCachedCallback = mRawDelegate ? call : null;
        mMethodName = call == null || mRawDelegate ? null : call.Method.Name;
    }

    void Set(MonoBehaviour target, string methodName)
    {
        mTarget = target; mMethodName = methodName;
        mCached = false; mRawDelegate = false; mCachedCallback = null; mMethod = null; mParameters = null;
    }

    void Cache()
    {
        mCached = true;
        if (mRawDelegate || mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
        mMethod = null;
        for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
            mMethod = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
        if (mMethod == null) { Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType()); return; }
        ParameterInfo[] infos = mMethod.GetParameters();
        if (infos.Length == 0) { mCachedCallback = (Callback)mMethod.CreateDelegate(typeof(Callback), mTarget); mParameters = null; return; }
        mCachedCallback = null;
        if (mParameters == null || mParameters.Length != infos.Length)
        {
            mParameters = new Parameter[infos.Length];
            for (int i = 0; i < infos.Length; ++i) mParameters[i] = new Parameter();
        }
        for (int i = 0; i < infos.Length; ++i) mParameters[i].expectedType = infos[i].ParameterType;
    }

    public bool Execute()
    {
        if (!mCached) Cache();
        if (mCachedCallback != null) { mCachedCallback(); return true; }
        if (mMethod == null) return false;
        object[] args = null;
        if (mParameters != null && mParameters.Length > 0)
        {
            ParameterInfo[] infos = mMethod.GetParameters();
            args = new object[mParameters.Length];
            for (int i = 0; i < args.Length; ++i)
            {
                object v = mParameters[i] == null ? null : mParameters[i].value;
                Type pt = infos[i].ParameterType;
                if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
                args[i] = v;
            }
        }
        try { mMethod.Invoke(mTarget, args); }
        catch (TargetInvocationException e) when (e.InnerException != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        return true;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return !isValid;
        Callback call = obj as Callback;
        if (call != null)
            return call.Equals(mCachedCallback) || (mTarget == (call.Target as MonoBehaviour) && mMethodName == call.Method.Name);
        EventDelegate del = obj as EventDelegate;
        return del != null && mTarget == del.mTarget && mMethodName == del.mMethodName && mRawDelegate == del.mRawDelegate
            && (!mRawDelegate || Equals(mCachedCallback, del.mCachedCallback));
    }
    public override int GetHashCode() { return 0; }
    public override string ToString() { return mRawDelegate ? "[delegate]" : (mTarget == null ? "[none]" : mTarget.GetType() + "/" + mMethodName); }

    // Runs each delegate; as in NGUI an exception in one does not stop the others (it is recorded as the engine's).
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                try { del.Execute(); }
                catch (Exception e) { EngineHost.Errors.Add(e); Debug.LogException(e); }
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot) { list.RemoveAt(i); continue; }
            }
            ++i;
        }
    }


    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }
    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) { Debug.LogWarning("Attempting to add a callback to a list that's null"); return null; }
        foreach (EventDelegate del in list) if (del != null && del.Equals(callback)) return del;
        var ed = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(ed);
        return ed;
    }
    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }
    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (ev.mRawDelegate || ev.mTarget == null || string.IsNullOrEmpty(ev.mMethodName)) { Add(list, ev.mCachedCallback, oneShot); return; }
        if (list == null) { Debug.LogWarning("Attempting to add a callback to a list that's null"); return; }
        foreach (EventDelegate del in list) if (del != null && del.Equals(ev)) return;
        var copy = new EventDelegate(ev.mTarget, ev.mMethodName) { oneShot = oneShot };
        if (ev.mParameters != null && ev.mParameters.Length > 0) copy.mParameters = (Parameter[])ev.mParameters.Clone();
        list.Add(copy);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list != null) for (int i = 0; i < list.Count; ++i) if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
        return false;
    }
    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list != null) for (int i = 0; i < list.Count; ++i) if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
        return false;
    }
}

public class BetterList<T>
{
    public delegate int CompareFunc(T left, T right);

    public T[] buffer;
    public int size;

    public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, buffer == null ? 32 : Math.Max(buffer.Length << 1, 32));
        buffer[size++] = item;
    }
    public void Clear() { size = 0; }

    // Stable, as NGUI's own sort.
    public void Sort(CompareFunc comparer)
    {
        for (int i = 1; i < size; ++i)
        {
            T x = buffer[i];
            int j = i - 1;
            for (; j >= 0 && comparer(buffer[j], x) > 0; --j) buffer[j + 1] = buffer[j];
            buffer[j + 1] = x;
        }
    }
}

public class ByteReader
{
    readonly string[] mLines;
    int mLine;

    public ByteReader(byte[] bytes)
    {
        string text = bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        mLines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
    }
    public ByteReader(TextAsset asset) : this(asset == null ? null : asset.bytes) { }

    public bool canRead { get { return mLine < mLines.Length; } }

    string ReadLine(bool skipEmptyLines)
    {
        while (canRead)
        {
            string s = mLines[mLine++];
            if (!skipEmptyLines || s.Trim().Length > 0) return s;
        }
        return null;
    }

    // One CSV record (quoted fields may hold commas and line breaks); null at the end.
    public BetterList<string> ReadCSV()
    {
        var list = new BetterList<string>();
        string line = "";
        bool insideQuotes = false;
        int wordStart = 0;
        while (canRead)
        {
            if (insideQuotes)
            {
                string s = ReadLine(false);
                if (s == null) return null;
                line += "\n" + s.Replace("\\n", "\n");
            }
            else
            {
                line = ReadLine(true);
                if (line == null) return null;
                line = line.Replace("\\n", "\n");
                wordStart = 0;
            }
            for (int i = wordStart, imax = line.Length; i < imax; ++i)
            {
                char ch = line[i];
                if (ch == ',')
                {
                    if (!insideQuotes) { list.Add(line.Substring(wordStart, i - wordStart)); wordStart = i + 1; }
                }
                else if (ch == '"')
                {
                    if (insideQuotes)
                    {
                        if (i + 1 >= imax) { list.Add(line.Substring(wordStart, i - wordStart).Replace("\"\"", "\"")); return list; }
                        if (line[i + 1] != '"')
                        {
                            list.Add(line.Substring(wordStart, i - wordStart).Replace("\"\"", "\""));
                            insideQuotes = false;
                            if (line[i + 1] == ',') { ++i; wordStart = i + 1; }
                        }
                        else ++i;
                    }
                    else { wordStart = i + 1; insideQuotes = true; }
                }
            }
            if (wordStart < line.Length)
            {
                if (insideQuotes) continue;
                list.Add(line.Substring(wordStart, line.Length - wordStart));
            }
            return list;
        }
        return null;
    }
}

public static class NGUITools
{
    public static T FindInParents<T>(GameObject go) where T : Component { return go == null ? null : go.GetComponentInParent<T>(); }
    public static T FindInParents<T>(Transform trans) where T : Component { return trans == null ? null : trans.GetComponentInParent<T>(); }

    public static GameObject AddChild(GameObject parent) { return Attach(parent, new GameObject()); }
    public static GameObject AddChild(GameObject parent, GameObject prefab) { return Attach(parent, prefab == null ? null : (GameObject)UnityEngine.Object.Instantiate(prefab)); }
    static GameObject Attach(GameObject parent, GameObject go)
    {
        if (go == null || parent == null) return go;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
}

public static class NGUIMath
{
    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        if (width == 0 || height == 0) return rect;
        return new Rect(rect.x / width, 1f - (rect.y + rect.height) / height, rect.width / width, rect.height / height);
    }
}
