// Stand-in for Unity's engine: GameObject (components, activation, tags, Find, messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Tags and layers take any value, with no check that a tag is defined or a layer lies in 0 to
    /// 31, unlike Unity.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, isAsset, ddol;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(new Transform());
            EngineLoop.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => self;
        public bool activeInHierarchy
        {
            get
            {
                if (!self || destroyed) return false;
                var p = transform._parent;
                return p == null ? !isAsset : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            EngineLoop.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// RequireComponent attributes are not followed here, while Unity adds the required
        /// components too.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (type.IsAbstract) { Debug.LogError("AddComponent: cannot add abstract " + type.Name + " to " + name); return null; }
            var c = (Component)New(type);
            if (c is Transform t)
            {
                var old = transform;
                t.lp = old.lp; t.lr = old.lr; t.ls = old.ls;
                t.go = this;
                comps[0] = t;
                foreach (var k in old.kids) { k._parent = t; t.kids.Add(k); }
                if (old._parent != null) old._parent.kids[old._parent.kids.IndexOf(old)] = t;
                t._parent = old._parent;
                old.destroyed = true;
                return t;
            }
            Attach(c);
            if (c is MonoBehaviour mb) EngineLoop.Sync(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            var c = GetComponent(type);
            if (c != null) return c;
            foreach (var k in transform.kids)
                if ((c = k.gameObject.GetComponentInChildren(type, includeInactive)) != null) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(comps.OfType<T>());
            foreach (var k in transform.kids) k.gameObject.Collect(list, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t._parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Require(EngineLoop.Deliver(this, methodName, value), methodName, options);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool got = false;
            for (var t = transform; t != null; t = t._parent) got |= EngineLoop.Deliver(t.gameObject, methodName, value);
            Require(got, methodName, options);
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Require(Broadcast(methodName, value), methodName, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        bool Broadcast(string m, object v)
        {
            bool got = EngineLoop.Deliver(this, m, v);
            foreach (var k in transform.kids.ToArray()) got |= k.gameObject.Broadcast(m, v);
            return got;
        }
        static void Require(bool got, string m, SendMessageOptions o)
        {
            if (!got && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + m + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var go in EngineLoop.objects)
            {
                if (go.name != parts[0] || !go.activeInHierarchy || rooted && go.transform._parent != null) continue;
                var t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// An undefined tag gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineLoop.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }
}
