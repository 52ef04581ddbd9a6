// Stand-in for Unity's engine: the player loop (messages in Unity's order, coroutines, destroy, level loads); host API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each Step moves time by the fixed FrameTime rather than by real elapsed time as in Unity.
    /// </summary>
    public static class EngineLoop
    {
        public static float FrameTime = 1f / 30f;
        public static event Action OnFrame;
        public static Action<string> LevelLoader;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        internal static int hold, passId;
        static bool inFrame;
        static string pendingLevel;

        public static void Reset()
        {
            // The old scene is torn down as at quit (OnDisable, OnDestroy), so nothing stays subscribed to static events.
            foreach (var g in objects.ToArray()) if (g.transform._parent == null && !g.isAsset) DestroyNow(g);
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.comps) { c.destroyed = true; (c as MonoBehaviour)?.cos.Clear(); }
            }
            objects.Clear(); behaviours.Clear(); routines.Clear(); pendingStart.Clear(); doomed.Clear();
            pendingLevel = null; hold = 0;
            Time.Reset(); Input.Reset(); Resources.Reset(); PlayerPrefs.Reset(); Physics.Reset(); Application.Reset();
        }

        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds - 1e-4f;
            do Step(); while (Time.unscaledTime < end);
        }

        public static void Step()
        {
            inFrame = true;
            try
            {
                Input.NextFrame();
                Time.Advance(FrameTime);
                RunStarts();
                float dt = Time.deltaTime;
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
                {
                    Time.fixedTime += Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    Each("FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                }
                Time.deltaTime = dt;
                RunStarts();
                Each("Update");
                Resume(false);
                OnFrame?.Invoke();
                Each("LateUpdate");
                // Called once per frame here; Unity calls OnGUI several times a frame, once per
                // GUI event such as layout and repaint.
                Each("OnGUI");
                Resume(true);
                foreach (var d in doomed.ToArray())
                    if (d.Value <= Time.time) { doomed.Remove(d); DestroyNow(d.Key); }
            }
            finally { inFrame = false; }
            while (pendingLevel != null) { var l = pendingLevel; pendingLevel = null; Load(l); }
        }

        // As a script starts (after Awake), Unity sends it OnApplicationPause(false), then Start.
        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var now = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in now)
                    if (!b.destroyed && b.isOn && !b.started) { b.started = true; Call(b, "OnApplicationPause", false); Call(b, "Start"); }
            }
        }

        static void Each(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.isOn && b.started && !b.destroyed) Call(b, message);
        }

        internal static void SendToAll(string message, object arg, bool enabledOnly)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.awoken && (!enabledOnly || b.isOn)) Call(b, message, arg);
        }

        internal static void LoadLevel(string name)
        {
            if (inFrame) pendingLevel = name;
            else Load(name);
        }

        static void Load(string name)
        {
            foreach (var g in objects.ToArray())
                if (g.transform._parent == null && !g.ddol && !g.isAsset) DestroyNow(g);
            Application.loadedLevelName = name;
            bool was = inFrame;
            inFrame = true;
            hold++;
            try { LevelLoader?.Invoke(name); }
            finally { hold--; }
            try { foreach (var g in objects.ToArray()) if (g.transform._parent == null) Refresh(g); }
            finally { inFrame = was; }
        }

        // Activation: Awake (once, when first active), OnEnable/OnDisable on change, Start queued; coroutines stop when inactive.
        internal static void Refresh(GameObject g)
        {
            if (hold > 0 || g == null) return;
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb) Sync(mb);
            foreach (var k in g.transform.kids.ToArray()) Refresh(k.go);
        }

        internal static void Sync(MonoBehaviour b)
        {
            if (hold > 0 || b.destroyed || b.dying || b.go == null) return;
            bool act = b.go.activeInHierarchy;
            if (act && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.destroyed || b.dying) return;
                act = b.go.activeInHierarchy;
            }
            bool on = act && b.enabled;
            if (on != b.isOn)
            {
                b.isOn = on;
                Call(b, on ? "OnEnable" : "OnDisable");
                if (b.isOn && !b.started) pendingStart.Add(b);
            }
            if (!act) b.StopAllCoroutines();
        }

        internal static void Doom(Object o, float t)
        {
            if (Object.Alive(o)) doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }

        /// <summary>
        /// A Transform passed here destroys its whole object, where Unity refuses and logs an
        /// error.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o) || o.dying) return;
            o.dying = true;
            if (o is GameObject g)
            {
                foreach (var c in g.comps.ToArray()) if (!(c is Transform)) Kill(c);
                foreach (var k in g.transform.kids.ToArray()) DestroyNow(k.go);
                g.transform._parent?.kids.Remove(g.transform);
                objects.Remove(g);
                g.transform.destroyed = true;
            }
            else if (o is Transform t) { o.dying = false; DestroyNow(t.go); return; }
            else if (o is Component c) { Kill(c); c.go?.comps.Remove(c); }
            o.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.dying = true;
            if (c is MonoBehaviour b)
            {
                if (b.isOn) { b.isOn = false; Call(b, "OnDisable"); }
                b.StopAllCoroutines();
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        // Messages: found by name on the most derived type that declares them, private ones too.
        internal static MethodInfo[] Methods(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var r)) return r;
            r = Array.Empty<MethodInfo>();
            for (var x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
            {
                var ms = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToArray();
                if (ms.Length > 0) { r = ms; break; }
            }
            return methods[(t, name)] = r;
        }

        internal static MethodInfo Pick(MethodInfo[] ms, object arg)
        {
            if (ms.Length <= 1) return ms.FirstOrDefault();
            Func<MethodInfo, int> score = m =>
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) return arg == null ? 3 : 1;
                return ps[0].ParameterType.IsInstanceOfType(arg) ? 4 : arg is IConvertible && Convertible(ps[0].ParameterType) ? 2 : 0;
            };
            return ms.OrderByDescending(score).FirstOrDefault();
        }
        static bool Convertible(Type t) => t.IsPrimitive || t.IsEnum;

        internal static object[] Args(MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            if (ps.Length == 0) return null;
            var t = ps[0].ParameterType;
            if (arg == null || t.IsInstanceOfType(arg)) return new[] { arg ?? (t.IsValueType ? Activator.CreateInstance(t) : null) };
            if (t.IsEnum) return new[] { Enum.ToObject(t, Convert.ToInt64(arg)) };
            if (arg is IConvertible && t.IsPrimitive) return new[] { Convert.ChangeType(arg, t) };
            return new object[] { t.IsValueType ? Activator.CreateInstance(t) : null };
        }

        internal static bool Call(MonoBehaviour b, string name, object arg = null)
        {
            var m = Pick(Methods(b.GetType(), name), arg);
            if (m == null) return false;
            try
            {
                if (m.Invoke(b, Args(m, arg)) is IEnumerator e) StartRoutine(b, e, null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            return true;
        }

        internal static bool Deliver(GameObject g, string name, object arg)
        {
            if (!g.activeInHierarchy) return false;
            bool got = false;
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) got |= Call(mb, name, arg);
            return got;
        }

        // Coroutines: run to the first yield at once; resumed after Update (null, WaitForSeconds), at the end of
        // the frame (WaitForEndOfFrame), or when the coroutine they wait on ends.
        internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator e, string method)
        {
            if (!b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            if (e == null) return null;
            var co = new Coroutine { owner = b, routine = e, method = method };
            b.cos.Add(co);
            routines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); more = false; }
            if (co.done) return;
            if (!more) { Finish(co); return; }
            var y = co.wait = co.routine.Current;
            routines.Remove(co); routines.Add(co); // resumed in the order they yielded, as in Unity
            co.frame = Time.frameCount;
            co.pass = passId;
            if (y is WaitForSeconds w) co.until = Time.time + w.s;
            var inner = y as Coroutine ?? (y is IEnumerator ie ? StartRoutine(co.owner, ie, null) : null);
            if (inner != null && !inner.done) { co.inner = inner; inner.outer = co; }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.cos.Remove(co);
            var o = co.outer;
            if (o != null && !o.done && o.inner == co) { o.inner = null; Advance(o); }
        }

        static void Resume(bool endOfFrame)
        {
            passId++;
            foreach (var co in routines.ToArray())
            {
                if (co.done || co.inner != null) continue;
                // Any other yielded value, such as WaitForFixedUpdate or an AsyncOperation,
                // resumes after the next Update as null would, where Unity waits for the fixed
                // step or the operation's end.
                bool ready = co.wait is WaitForEndOfFrame
                    ? endOfFrame && co.pass < passId
                    : !endOfFrame && co.frame < Time.frameCount
                      && (!(co.wait is WaitForSeconds) || Time.time + 1e-5f >= co.until);
                if (ready) Advance(co);
            }
            routines.RemoveAll(c => c.done);
        }
    }
}
