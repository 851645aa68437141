// Stand-in of the Unity engine (UnityEngine.Object): names, instantiating a GameObject's whole hierarchy, deferred
// destroy, DontDestroyOnLoad, FindObject(s)OfType and Unity's "destroyed equals null" comparison.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int ms_iNextId = 1;
        int m_iId = ms_iNextId++;
        internal bool m_bDestroyed;
        string m_stName = "";

        // A component's name is its GameObject's, as in Unity.
        public string name
        {
            get { Component c = this as Component; return c != null && c.m_kGameObject != null ? c.m_kGameObject.name : m_stName; }
            set { Component c = this as Component; if (c != null && c.m_kGameObject != null) c.m_kGameObject.name = value; else m_stName = value ?? ""; }
        }

        public int GetInstanceID() { return m_iId; }
        public override int GetHashCode() { return m_iId; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_bDestroyed); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_bDestroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(b, null)) return !Alive(a);
            if (ReferenceEquals(a, null)) return !Alive(b);
            return false;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation, null); }
        public static Object Instantiate(Object original, Transform parent) { return Engine.Instantiate(original, null, null, parent); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Instantiate(original, position, rotation, null); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (Alive(obj)) Engine.DestroyLater(obj, t); }
        public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (Alive(obj)) Engine.DestroyNow(obj); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_bKeep = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.Live().Where(c => type.IsInstanceOfType(c)).ToList();
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; ++i) arr.SetValue(found[i], i);
            return (Object[])arr;
        }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
    }

}
