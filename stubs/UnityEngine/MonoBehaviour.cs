// Stand-in for Unity's engine: MonoBehaviour (coroutines, print) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float s; public WaitForSeconds(float seconds) { s = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object wait;
        internal int frame, pass;
        internal float until;
        internal Coroutine inner, outer;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, isOn;
        internal readonly List<Coroutine> cos = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            if (!go.activeInHierarchy) return EngineLoop.StartRoutine(this, null, methodName);
            var m = EngineLoop.Pick(EngineLoop.Methods(GetType(), methodName), value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return EngineLoop.StartRoutine(this, (IEnumerator)m.Invoke(this, EngineLoop.Args(m, value)), methodName);
        }
        public void StopCoroutine(string methodName) => Stop(c => c.method == methodName);
        public void StopAllCoroutines() => Stop(c => true);
        void Stop(Predicate<Coroutine> which)
        {
            foreach (var c in cos.ToArray()) if (which(c)) c.done = true;
            cos.RemoveAll(c => c.done);
        }

        public static void print(object message) => Debug.Log(message);
    }
}
