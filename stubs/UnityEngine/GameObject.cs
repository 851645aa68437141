// Stand-in of the Unity engine (GameObject, Component, Behaviour): components, activation with Awake/OnEnable/
// OnDisable called as Unity calls them, Find, SendMessage/BroadcastMessage by method name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_listComponents = new List<Component>();
        internal bool m_bActive = true;
        internal bool m_bKeep;
        internal bool m_bAsset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_bAsset = Engine.ms_bBuildingAsset;
            AddInternal(new Transform());
            if (!m_bAsset) Engine.ms_listObjects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return (Transform)m_listComponents[0]; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return m_bActive; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_bDestroyed || m_bAsset) return false;
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.m_bActive) return false;
                return true;
            }
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (m_bActive == value) return;
            bool bWas = activeInHierarchy;
            if (!value && bWas) Engine.Deactivate(this);
            m_bActive = value;
            if (value && activeInHierarchy) Engine.Activate(this);
        }

        internal Component AddInternal(Component c)
        {
            c.m_kGameObject = this;
            m_listComponents.Add(c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            Component c = AddInternal((Component)Activator.CreateInstance(type, true));
            if (!m_bAsset) Engine.Added(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return m_listComponents.FirstOrDefault(c => !c.m_bDestroyed && type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return m_listComponents.FirstOrDefault(c => c.GetType().Name == type); }
        public Component[] GetComponents(Type type) { return m_listComponents.Where(c => !c.m_bDestroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponents<T>() { return m_listComponents.Where(c => !c.m_bDestroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return (Component)GetComponentsInChildren(type, false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.m_bAsset) return;
            list.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform.m_listChildren.ToArray()) Collect(child.gameObject, type, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool bFound = false;
            if (activeInHierarchy)
                foreach (Component c in m_listComponents.ToArray())
                    if (c is MonoBehaviour && !c.m_bDestroyed) bFound |= Engine.Call(c, methodName, value, true);
            if (!bFound && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            foreach (MonoBehaviour c in GetComponentsInChildren<MonoBehaviour>(false)) Engine.Call(c, methodName, parameter, true);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.ms_listObjects.ToArray())
            {
                if (go.m_bDestroyed || go.transform.parent != null) continue;
                Transform t = go.name == name ? go.transform : null;
                if (t == null && name.Contains("/") && name.StartsWith(go.name + "/")) t = go.transform.Find(name.Substring(go.name.Length + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            foreach (GameObject go in Engine.ms_listObjects.ToArray())
                if (!go.m_bDestroyed && go.name == name && go.activeInHierarchy && !name.Contains("/")) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_kGameObject;

        public GameObject gameObject { get { return m_kGameObject; } }
        public Transform transform { get { return m_kGameObject?.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string tag) { return gameObject.tag == tag; }

        public Component GetComponent(Type type) { return gameObject?.GetComponent(type); }
        public T GetComponent<T>() { return gameObject == null ? default(T) : gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessageUpwards(methodName, value, options); }
        public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { gameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, parameter, options); }
    }

    public class Behaviour : Component
    {
        internal bool m_bEnabled = true;
        public bool enabled
        {
            get { return m_bEnabled; }
            set
            {
                if (m_bEnabled == value) return;
                m_bEnabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && this is MonoBehaviour && ((MonoBehaviour)this).m_bAwoken)
                    Engine.Call(this, value ? "OnEnable" : "OnDisable", null, false);
            }
        }
        public bool isActiveAndEnabled { get { return m_bEnabled && gameObject != null && gameObject.activeInHierarchy; } }
    }
}
