// Stand-in for Unity's engine: Animator (keeps its parameters and the state last played), legacy Animation (plays a clip
// by name at its speed, sending the clip's events to its object), audio holders.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Animator enters states only through Play, never running its controller or any
    /// StateMachineBehaviour callback, unlike Unity.
    /// </summary>
    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal int hash; internal float start, rate;
        public int fullPathHash => hash;
        /// <summary>
        /// Counts seconds since Play times the speed set then, as if every state were one second
        /// long; Unity divides by the state's length.
        /// </summary>
        public float normalizedTime => hash == 0 ? 0f : (Time.time - start) * rate;
        public bool IsName(string name) => hash != 0 && (Animator.StringToHash(name) == hash || Animator.StringToHash("Base Layer." + name) == hash);
        /// <summary>
        /// True only when the tag equals the state's name; Unity checks the tag given to the state.
        /// </summary>
        public bool IsTag(string tag) => hash != 0 && Animator.StringToHash(tag) == hash;
    }

    public struct AnimatorTransitionInfo
    {
        public int nameHash, fullPathHash, userNameHash;
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> pars = new Dictionary<int, object>();
        readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        public float speed = 1f;
        public bool applyRootMotion;
        public RuntimeAnimatorController runtimeAnimatorController;

        public static int StringToHash(string name)
        {
            uint c = 0xFFFFFFFF;
            foreach (char ch in name)
            {
                c ^= (byte)ch;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? (c >> 1) ^ 0xEDB88320 : c >> 1;
            }
            return (int)~c;
        }

        T Get<T>(int id) => pars.TryGetValue(id, out object v) && v is T t ? t : default(T);
        public void SetFloat(string name, float v) => pars[StringToHash(name)] = v;
        public void SetFloat(int id, float v) => pars[id] = v;
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public float GetFloat(int id) => Get<float>(id);
        public void SetBool(string name, bool v) => pars[StringToHash(name)] = v;
        public void SetBool(int id, bool v) => pars[id] = v;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);
        public void SetInteger(string name, int v) => pars[StringToHash(name)] = v;
        public void SetInteger(int id, int v) => pars[id] = v;
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public int GetInteger(int id) => Get<int>(id);
        /// <summary>
        /// Stays set until ResetTrigger, as no transition consumes it here, unlike Unity.
        /// </summary>
        public void SetTrigger(string name) => pars[StringToHash(name)] = true;
        public void SetTrigger(int id) => pars[id] = true;
        public void ResetTrigger(string name) => pars[StringToHash(name)] = false;
        public void ResetTrigger(int id) => pars[id] = false;

        public void SetLayerWeight(int layer, float w) => weights[layer] = w;

        public void Play(string state, int layer = -1, float normalizedTime = 0f) => Play(StringToHash(state), layer, normalizedTime);
        public void Play(int stateHash, int layer = -1, float normalizedTime = 0f) =>
            states[layer < 0 ? 0 : layer] = new AnimatorStateInfo { hash = stateHash, start = Time.time - normalizedTime / (speed == 0f ? 1f : speed), rate = speed };
        /// <summary>
        /// Switches at once; Unity blends over the duration.
        /// </summary>
        public void CrossFade(string state, float duration, int layer = -1) => Play(state, layer);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => states.TryGetValue(layer, out AnimatorStateInfo s) ? s : default(AnimatorStateInfo);
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) => default(AnimatorStateInfo);
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layer) => default(AnimatorTransitionInfo);
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    // A clip is art: here its length and its events only.
    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> _events = new List<AnimationEvent>();
        public float length { get; set; }
        public AnimationEvent[] events => _events.ToArray();
        public void AddEvent(AnimationEvent evt) => _events.Add(evt);
    }

    public class AnimationState
    {
        public string name;
        public float time, speed = 1f, length = 1f;
        public bool enabled;
        public AnimationClip clip;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> clips = new Dictionary<string, AnimationState>();
        /// <summary>
        /// An unknown name creates a clipless state here; Unity returns null.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                if (!clips.TryGetValue(name, out AnimationState s)) clips[name] = s = new AnimationState { name = name };
                return s;
            }
        }
        bool sampling;
        public void AddClip(AnimationClip clip, string newName) => clips[newName] = new AnimationState { name = newName, clip = clip, length = clip.length };
        public bool Play() => Play("Default");
        /// <summary>
        /// Returns true even with no clip, where Unity returns false.
        /// </summary>
        public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
        {
            Stop();
            AnimationState s = this[name];
            s.enabled = true;
            if (s.clip != null && !sampling) { sampling = true; EngineLoop.OnFrame += Sample; }
            return true;
        }

        // Each frame while active, a playing clip moves on at its speed; the events it passes go to the object; at its end it stops.
        void Sample()
        {
            if (destroyed) { EngineLoop.OnFrame -= Sample; return; }
            if (!enabled || !gameObject.activeInHierarchy) return;
            bool playing = false;
            foreach (AnimationState s in new List<AnimationState>(clips.Values))
            {
                if (!s.enabled || s.clip == null) continue;
                float from = s.time;
                s.time += Time.deltaTime * s.speed;
                bool end = s.time >= s.length;
                foreach (AnimationEvent e in s.clip.events)
                    if (s.enabled && e.time >= from && (e.time < s.time || end && e.time <= s.length)) gameObject.SendMessage(e.functionName);
                if (end) { s.enabled = false; s.time = 0f; }
                playing |= s.enabled;
            }
            if (!playing) { sampling = false; EngineLoop.OnFrame -= Sample; }
        }
        public void Stop() { foreach (var s in clips.Values) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { if (clips.TryGetValue(name, out AnimationState s)) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (var s in clips.Values) s.time = 0f; }
        public void Rewind(string name) => this[name].time = 0f;
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time, minDistance = 1f, maxDistance = 500f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop and time never moves; in Unity a finished clip stops by
        /// itself.
        /// </summary>
        public void Play() { isPlaying = true; time = 0f; }
        public void Stop() { isPlaying = false; time = 0f; }
    }

    public class AudioListener : Behaviour { }
}
