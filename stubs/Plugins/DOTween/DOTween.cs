// Stand-in for the DOTween plug-in (DG.Tweening, with DOTween Pro's DOTweenAnimation): tweens advanced by the engine loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only five eases exist in this stub; DOTween's Ease has many more.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, OutElastic }

    // Ease curves by name, shared with the LeanTween stand-in: [ease]In|Out|InOut + Quad, Cubic, Quart, Quint, Sine, Expo, Circ,
    // Back, Elastic, Bounce; anything else runs linear.
    internal static class Easing
    {
        internal static float Evaluate(string name, float t)
        {
            name = name.ToLowerInvariant();
            if (name.StartsWith("ease")) name = name.Substring(4);
            if (name.StartsWith("inout")) { name = name.Substring(5); return t < 0.5f ? In(name, 2f * t) / 2f : 1f - In(name, 2f - 2f * t) / 2f; }
            if (name.StartsWith("in")) return In(name.Substring(2), t);
            if (name.StartsWith("out")) return 1f - In(name.Substring(3), 1f - t);
            return t;
        }

        static float In(string curve, float t)
        {
            switch (curve)
            {
                case "quad": return t * t;
                case "cubic": return t * t * t;
                case "quart": return t * t * t * t;
                case "quint": return t * t * t * t * t;
                case "sine": return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case "expo": return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
                case "circ": return 1f - Mathf.Sqrt(1f - t * t);
                case "back": return 2.70158f * t * t * t - 1.70158f * t * t;
                case "elastic": return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((t * 10f - 10.75f) * (2f * Mathf.PI / 3f));
                case "bounce": return 1f - OutBounce(1f - t);
                default: return t;
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    public class Tween
    {
        internal object id;
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, paused, started, done, autoKill = true;
        internal Func<Vector3> get;
        internal Action<Vector3> set;
        internal Vector3 end, from, to;

        // One frame; false once the tween is finished and killed (or its target destroyed).
        internal bool Advance(float dt)
        {
            if (target == null) return false;
            if (paused || done) return true;
            elapsed += dt;
            if (elapsed < delay) return true;
            if (!started) { started = true; from = get(); to = relative ? from + end : end; }
            float t = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
            set(Vector3.LerpUnclamped(from, to, Easing.Evaluate(ease.ToString(), t)));
            done = t >= 1f;
            return !(done && autoKill);
        }

        internal void Restart(bool includeDelay)
        {
            if (started) set(from);
            started = done = paused = false;
            elapsed = includeDelay ? 0f : delay;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Only Vector3 values, and internal; the real DOTween.To is public and takes getter and
        /// setter delegates for many value types.
        /// </summary>
        internal static Tweener To(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            var t = new Tweener { target = target, get = get, set = set, end = end, duration = duration };
            tweens.Add(t);
            EngineLoop.OnFrame -= Update;
            EngineLoop.OnFrame += Update;
            return t;
        }

        static void Update()
        {
            foreach (var t in tweens.ToArray())
                if (!t.Advance(Time.deltaTime)) tweens.Remove(t);
        }

        static int ById(object id, Action<Tween> act)
        {
            var hit = tweens.FindAll(t => Equals(t.id, id) && t.target != null);
            hit.ForEach(act);
            return hit.Count;
        }

        public static int Pause(object id) { return ById(id, t => t.paused = true); }
        public static int Play(object id) { return ById(id, t => t.paused = false); }
        public static int Restart(object id, bool includeDelay = true) { return ById(id, t => t.Restart(includeDelay)); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween { t.autoKill = autoKill; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform tr, Vector3 end, float duration) { return DOTween.To(tr, () => tr.localScale, v => tr.localScale = v, end, duration); }
        public static Tweener DOScale(this Transform tr, float end, float duration) { return tr.DOScale(new Vector3(end, end, end), duration); }
        public static Tweener DOLocalMove(this Transform tr, Vector3 end, float duration) { return DOTween.To(tr, () => tr.localPosition, v => tr.localPosition = v, end, duration); }
        public static Tweener DOAnchorPos(this RectTransform tr, Vector2 end, float duration) { return DOTween.To(tr, () => tr.anchoredPosition, v => tr.anchoredPosition = v, end, duration); }
        public static Tweener DOSizeDelta(this RectTransform tr, Vector2 end, float duration) { return DOTween.To(tr, () => tr.sizeDelta, v => tr.sizeDelta = v, end, duration); }
        public static Tweener DOFade(this CanvasGroup g, float end, float duration) { return DOTween.To(g, () => new Vector3(g.alpha, 0f), v => g.alpha = v.x, new Vector3(end, 0f), duration); }
    }

    // DOTween Pro's inspector-made tween: set up on a scene object, created on Awake, kept after completing (so it can be restarted by id).
    public class DOTweenAnimation : MonoBehaviour
    {
        /// <summary>
        /// Only three animation types in this stub; the real component offers more, such as
        /// rotation and color.
        /// </summary>
        public enum AnimationType { LocalMove, Scale, Fade }
        public AnimationType animationType;
        public string id;
        public float duration = 1f, delay, endValueFloat;
        public Vector3 endValueV3;
        public Ease ease = Ease.OutQuad;
        public bool isRelative, autoPlay = true;

        void Awake()
        {
            Tweener t = animationType == AnimationType.LocalMove ? transform.DOLocalMove(endValueV3, duration)
                : animationType == AnimationType.Scale ? transform.DOScale(endValueV3, duration)
                : GetComponent<CanvasGroup>().DOFade(endValueFloat, duration);
            t.SetId(id).SetDelay(delay).SetEase(ease).SetRelative(isRelative).SetAutoKill(false).paused = !autoPlay;
        }

        public void DORestartById(string id) { DOTween.Restart(id); }
    }
}
