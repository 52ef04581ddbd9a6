// Stand-in for the LeanTween plug-in (LeanTween, LTDescr, LeanTweenPath): tweens advanced by the engine loop, with loops and ping-pong.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    enum LoopType { Once, Clamp, PingPong }

    public int id;
    internal GameObject go;
    internal float time, delay, passed;
    internal Func<Vector3> get;
    internal Action<Vector3, float> apply; // (start value, eased 0..1)
    Vector3 start;
    string ease = "linear";
    LoopType loopType = LoopType.Once;
    int loopCount;
    float direction = 1f;
    bool started, paused;
    Action onComplete;

    public LTDescr setLoopCount(int count) { loopType = LoopType.Clamp; loopCount = count; return this; }
    public LTDescr setLoopClamp() { loopType = LoopType.Clamp; if (loopCount == 0) loopCount = -1; return this; }
    public LTDescr setLoopPingPong() { loopType = LoopType.PingPong; if (loopCount == 0) loopCount = -1; return this; }
    // The ease by its LeanTweenType name (easeOutQuad, linear...), from any enum whose values carry those names.
    public LTDescr setEase(Enum easeType) { ease = easeType.ToString(); return this; }
    public LTDescr setDelay(float d) { delay = d; return this; }
    public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
    internal bool orientToPath;
    public LTDescr setOrientToPath(bool orient) { orientToPath = orient; return this; }
    public LTDescr pause() { paused = true; return this; }
    public LTDescr resume() { paused = false; return this; }
    public void reset() { passed = 0f; direction = 1f; if (started) apply(start, 0f); started = false; }

    // One frame; false once the tween is over (completed, or its object destroyed).
    internal bool Advance(float dt)
    {
        if (go == null) return false;
        if (paused) return true;
        if (delay > 0f) { delay -= dt; return true; }
        if (!started) { started = true; start = get(); }
        passed += dt * direction;
        float t = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        apply(start, DG.Tweening.Easing.Evaluate(ease, t));
        bool atEnd = direction > 0f ? t >= 1f : t <= 0f;
        if (!atEnd) return true;
        if (loopType == LoopType.Once || loopCount == 1)
        {
            if (onComplete != null) onComplete();
            return false;
        }
        if (loopCount > 1) loopCount--;
        if (loopType == LoopType.PingPong) { direction = -direction; passed = Mathf.Clamp(passed, 0f, time); }
        else passed = 0f;
        return true;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int lastId;

    static LTDescr Add(GameObject go, float time, Func<Vector3> get, Action<Vector3, float> apply)
    {
        var d = new LTDescr { id = ++lastId, go = go, time = time, get = get, apply = apply };
        tweens.Add(d);
        EngineLoop.OnFrame -= Update;
        EngineLoop.OnFrame += Update;
        return d;
    }

    static void Update()
    {
        foreach (var d in tweens.ToArray())
            if (!d.Advance(Time.deltaTime)) tweens.Remove(d);
    }

    static Vector3 Axis(Vector3 v, int axis, float value) { v[axis] = value; return v; }

    static LTDescr Tween(GameObject go, Func<Vector3> get, Action<Vector3> set, Vector3 to, float time)
    {
        return Add(go, time, get, (s, t) => set(Vector3.LerpUnclamped(s, to, t)));
    }

    static LTDescr TweenAxis(GameObject go, Func<Vector3> get, Action<Vector3> set, int axis, float to, float time)
    {
        return Add(go, time, get, (s, t) => set(Axis(get(), axis, Mathf.LerpUnclamped(s[axis], to, t))));
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) { var tr = go.transform; return Tween(go, () => tr.localPosition, v => tr.localPosition = v, to, time); }
    public static LTDescr moveLocalX(GameObject go, float to, float time) { return MoveLocalAxis(go, 0, to, time); }
    public static LTDescr moveLocalY(GameObject go, float to, float time) { return MoveLocalAxis(go, 1, to, time); }
    public static LTDescr moveLocalZ(GameObject go, float to, float time) { return MoveLocalAxis(go, 2, to, time); }
    static LTDescr MoveLocalAxis(GameObject go, int axis, float to, float time) { var tr = go.transform; return TweenAxis(go, () => tr.localPosition, v => tr.localPosition = v, axis, to, time); }

    public static LTDescr scale(GameObject go, Vector3 to, float time) { var tr = go.transform; return Tween(go, () => tr.localScale, v => tr.localScale = v, to, time); }
    public static LTDescr scaleX(GameObject go, float to, float time) { return ScaleAxis(go, 0, to, time); }
    public static LTDescr scaleY(GameObject go, float to, float time) { return ScaleAxis(go, 1, to, time); }
    public static LTDescr scaleZ(GameObject go, float to, float time) { return ScaleAxis(go, 2, to, time); }
    static LTDescr ScaleAxis(GameObject go, int axis, float to, float time) { var tr = go.transform; return TweenAxis(go, () => tr.localScale, v => tr.localScale = v, axis, to, time); }

    // To the given euler angles, each axis the short way round.
    public static LTDescr rotate(GameObject go, Vector3 to, float time)
    {
        var tr = go.transform;
        return Add(go, time, () => tr.eulerAngles, (s, t) => tr.eulerAngles = new Vector3(Mathf.LerpAngle(s.x, to.x, t), Mathf.LerpAngle(s.y, to.y, t), Mathf.LerpAngle(s.z, to.z, t)));
    }

    // By `add` degrees around a local axis.
    public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float add, float time)
    {
        var tr = go.transform;
        Quaternion start = tr.localRotation;
        return Add(go, time, () => { start = tr.localRotation; return Vector3.zero; }, (s, t) => tr.localRotation = start * Quaternion.AngleAxis(add * t, axis));
    }

    // Along a Catmull-Rom spline in local space; the first and last points only shape the ends.
    public static LTDescr moveSplineLocal(GameObject go, Vector3[] path, float time)
    {
        var tr = go.transform;
        LTDescr d = null;
        d = Add(go, time, () => tr.localPosition, (s, t) =>
        {
            Vector3 p = Spline(path, t);
            if (d.orientToPath) tr.LookAt(tr.parent != null ? tr.parent.TransformPoint(p) : p);
            tr.localPosition = p;
        });
        return d;
    }

    static Vector3 Spline(Vector3[] pts, float t)
    {
        int segments = pts.Length - 3;
        if (segments < 1) return pts[pts.Length / 2];
        // Each segment gets an equal share of t, so speed changes with segment length, unlike
        // LeanTween's real spline, which moves at constant speed; with six points there are three
        // segments, and t = 0.5 gives i = 1, u = 0.5.
        int i = Mathf.Min(Mathf.FloorToInt(t * segments), segments - 1);
        float u = t * segments - i;
        Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], e = pts[i + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + e) * (u * u * u) + (2f * a - 5f * b + 4f * c - e) * (u * u) + (-a + c) * u + 2f * b);
    }

    public static void cancel(GameObject go, int id) { tweens.RemoveAll(d => d.go == go && d.id == id); }
}

// The path drawn in the editor: its points in world space.
public class LeanTweenPath : MonoBehaviour
{
    public Vector3[] vec3 = new Vector3[0];
}
