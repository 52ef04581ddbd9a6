// Stand-in for the Everyplay plug-in (game replays): this machine has no recorder or face camera, so nothing records; metadata is kept.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
    public static readonly Dictionary<string, object> metadata = new Dictionary<string, object>();
    public static event Action<bool> FaceCamRecordingPermission;

    public static bool IsSupported() { return false; }
    public static bool IsRecording() { return false; }
    public static void StartRecording() { Debug.Log("[Everyplay] recording not supported"); }
    public static void StopRecording() { }
    public static void PlayLastRecording() { Debug.Log("[Everyplay] no recording to play"); }
    public static void ShowWithPath(string path) { Debug.Log("[Everyplay] cannot show " + path); }
    public static void SetMetadata(string key, object value) { metadata[key] = value; }
    public static bool FaceCamIsVideoRecordingSupported() { return false; }
    public static bool FaceCamIsRecordingPermissionGranted() { return false; }
    public static bool FaceCamIsSessionRunning() { return false; }
    public static void FaceCamStartSession() { Debug.Log("[Everyplay] no face camera"); }
    public static void FaceCamStopSession() { }
    public static void FaceCamRequestRecordingPermission() { if (FaceCamRecordingPermission != null) FaceCamRecordingPermission(false); }
}
