// Stand-in for the Audio Toolkit plug-in (ClockStone): keeps what plays, the music and the volumes by category; no sound, plays are logged.
using System.Collections.Generic;
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;
    public static T Instance
    {
        get { if (_instance == null) _instance = FindObjectOfType<T>(); return _instance; }
    }
}

// Loops (ids with "Loop") and music play until stopped; other sounds for OneShotSeconds of unscaled time.
public class AudioController : SingletonMonoBehaviour<AudioController>
{
    const float OneShotSeconds = 2f;
    readonly Dictionary<string, float> _playingUntil = new Dictionary<string, float>();
    readonly Dictionary<string, float> _categoryVolume = new Dictionary<string, float>();
    string _music;
    bool _musicPaused;

    static float Now { get { return Time.unscaledTime; } }

    static AudioController Live(string call)
    {
        if (Instance == null) Debug.LogWarning("AudioController." + call + ": no AudioController in the scene");
        return Instance;
    }

    public static void Play(string id) { Play(id, 1f, 0f, 0f); }
    /// <summary>
    /// The parent and the position are ignored in this stub; the real toolkit attaches the sound to
    /// the parent or plays it at the position.
    /// </summary>
    public static void Play(string id, Transform parent) { Play(id, 1f, 0f, 0f); }
    public static void Play(string id, Transform parent, float volume) { Play(id, volume, 0f, 0f); }
    public static void Play(string id, Vector3 position) { Play(id, 1f, 0f, 0f); }
    public static void Play(string id, Vector3 position, Transform parent) { Play(id, 1f, 0f, 0f); }

    public static void Play(string id, float volume, float delay, float startTime)
    {
        var ac = Live("Play");
        if (ac == null) return;
        Debug.Log("[Audio] play " + id + (volume != 1f ? " volume " + volume : "") + (delay > 0f ? " delay " + delay : ""));
        // The start time is ignored, and the length comes from the id rather than from the clip:
        // an id containing Loop counts as playing until stopped, any other as playing for two
        // seconds after its delay, where the real toolkit takes looping and length from the audio
        // item.
        ac._playingUntil[id] = id.Contains("Loop") ? float.PositiveInfinity : Now + delay + OneShotSeconds;
    }

    public static void Stop(string id) { Stop(id, 0f); }

    public static void Stop(string id, float fadeOut)
    {
        var ac = Live("Stop");
        float until;
        if (ac == null || !ac._playingUntil.TryGetValue(id, out until)) return;
        Debug.Log("[Audio] stop " + id);
        ac._playingUntil[id] = Mathf.Min(until, Now + fadeOut);
    }

    public static bool IsPlaying(string id)
    {
        var ac = Live("IsPlaying");
        float until;
        return ac != null && ac._playingUntil.TryGetValue(id, out until) && Now < until && !(id == ac._music && ac._musicPaused);
    }

    public static void PlayMusic(string id)
    {
        var ac = Live("PlayMusic");
        if (ac == null) return;
        if (ac._music != null) ac._playingUntil.Remove(ac._music);
        Debug.Log("[Audio] music " + id);
        ac._music = id;
        ac._musicPaused = false;
        ac._playingUntil[id] = float.PositiveInfinity;
    }

    public static void StopMusic() { StopMusic(0f); }
    public static void StopMusic(float fadeOut) { var ac = Live("StopMusic"); if (ac != null && ac._music != null) Stop(ac._music, fadeOut); }

    /// <summary>
    /// Both fade times are ignored, so pausing and unpausing take effect at once, unlike the real
    /// toolkit, which fades.
    /// </summary>
    public static void PauseMusic(float fadeOut) { var ac = Live("PauseMusic"); if (ac != null) ac._musicPaused = true; }
    public static void UnpauseMusic(float fadeIn) { var ac = Live("UnpauseMusic"); if (ac != null) ac._musicPaused = false; }
    public static bool IsMusicPaused() { var ac = Live("IsMusicPaused"); return ac != null && ac._musicPaused && ac._music != null && Now < ac._playingUntil[ac._music]; }

    public static void SetCategoryVolume(string category, float volume)
    {
        var ac = Live("SetCategoryVolume");
        if (ac == null) return;
        Debug.Log("[Audio] volume " + category + " " + volume);
        ac._categoryVolume[category] = volume;
    }

    public static float GetCategoryVolume(string category)
    {
        var ac = Live("GetCategoryVolume");
        float v;
        return ac != null && ac._categoryVolume.TryGetValue(category, out v) ? v : 1f;
    }
}

// The toolkit's object pool: copies made here are deactivated and reused instead of destroyed.
public static class ObjectPoolController
{
    static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
    static readonly List<GameObject> idle = new List<GameObject>();

    /// <summary>
    /// Every prefab is pooled here; the real pool reuses only prefabs that carry a PoolableObject
    /// component.
    /// </summary>
    public static GameObject Instantiate(GameObject prefab)
    {
        idle.RemoveAll(g => g == null);
        GameObject go = idle.Find(g => prefabOf[g] == prefab);
        if (go != null) idle.Remove(go);
        else { go = Object.Instantiate(prefab); prefabOf[go] = prefab; }
        go.SetActive(true);
        return go;
    }

    public static void Preload(GameObject prefab)
    {
        Destroy(Instantiate(prefab));
    }

    public static void Destroy(GameObject go)
    {
        if (go == null) return;
        if (!prefabOf.ContainsKey(go)) { Object.Destroy(go); return; }
        go.SetActive(false);
        if (!idle.Contains(go)) idle.Add(go);
    }
}
