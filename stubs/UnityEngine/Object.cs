// Stand-in for Unity's engine: UnityEngine.Object (identity, destroyed-object equality, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id;
        internal bool destroyed, dying;
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }
        public int GetInstanceID() => id != 0 ? id : (id = ++nextId);
        public override int GetHashCode() => GetInstanceID();
        public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return !Alive(b);
            if ((object)b == null) return !Alive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0f) => EngineLoop.Doom(obj, t);
        public static void DestroyObject(Object obj, float t = 0f) => EngineLoop.Doom(obj, t);
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        /// <summary>
        /// Marks the root of the target's hierarchy, so passing a child keeps its whole root alive,
        /// whereas Unity applies DontDestroyOnLoad only to root objects and warns when given a
        /// child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.ddol = true;
        }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        // The array's runtime type is type[], so `as X[]` works as in Unity.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in EngineLoop.objects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.comps) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            var arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }

        public static Object Instantiate(Object original) => Clone(original, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, default, default);

        static Object Clone(Object original, bool place, Vector3 pos, Quaternion rot)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)New(original.GetType());
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            EngineLoop.hold++;
            GameObject root;
            try
            {
                root = CopyTree(srcGo, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Transform st)
                    {
                        var dt = (Transform)pair.Value;
                        dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
                    }
                    if (pair.Key is Behaviour sb) ((Behaviour)pair.Value).on = sb.on;
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                }
                root.name = srcGo.name + "(Clone)";
                root.transform.position = place ? pos : srcGo.transform.position;
                root.transform.rotation = place ? rot : srcGo.transform.rotation;
            }
            finally { EngineLoop.hold--; }
            EngineLoop.Refresh(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.self = src.self;
            if (src.transform.GetType() != typeof(Transform)) go.AddComponent(src.transform.GetType());
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var n = (Component)New(c.GetType());
                go.Attach(n);
                map[c] = n;
            }
            foreach (var child in src.transform.kids.ToArray())
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        internal static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static readonly HashSet<Type> core = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        // Engine-declared fields are copied whole; the game's as Unity serializes them (public or [SerializeField]).
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0, bool engineAll = false)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (core.Contains(t)) continue;
                bool engine = engineAll || t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        || f.FieldType == typeof(object) || f.FieldType.IsInterface)) continue;
                    if (CopyValue(f.GetValue(src), map, engine, depth, out var v)) f.SetValue(dst, v);
                }
            }
        }

        internal static bool CopyValue(object v, Dictionary<object, object> map, bool engine, int depth, out object result)
        {
            result = v;
            if (v == null || v is string) return true;
            if (v is Delegate d && engine)
            {
                if (d.Target is Object dt && map.TryGetValue(dt, out var to)) result = Delegate.CreateDelegate(d.GetType(), to, d.Method);
                return true;
            }
            if (v is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is decimal) return true;
            if (depth > 10) return false;
            if (v is Array a)
            {
                if (a.Rank != 1) return engine;
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    if (!CopyValue(a.GetValue(i), map, engine, depth + 1, out var e)) return false;
                    na.SetValue(e, i);
                }
                result = na;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v)
                {
                    if (!CopyValue(item, map, engine, depth + 1, out var e)) return false;
                    nl.Add(e);
                }
                result = nl;
                return true;
            }
            bool sys = t.Namespace != null && t.Namespace.StartsWith("System"), eng = t.Assembly == typeof(Object).Assembly;
            if (engine)
            {
                if (sys && v is ICollection) try { result = Activator.CreateInstance(t, v); } catch (MissingMethodException) { }
                if (sys || t.IsValueType || !eng) return true;
            }
            else if (eng && t.IsValueType) return true;
            else if (!eng && (sys || v is Delegate || !t.IsDefined(typeof(SerializableAttribute), false))) return false;
            var copy = New(t);
            CopyFields(v, copy, map, depth + 1, engine || eng);
            result = copy;
            return true;
        }
    }
}
