// Stand-in for the Everyplay plug-in (game replays): this machine has no recorder or face camera; a recording starts and stops
// and keeps the metadata it is given, with no video.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
    public static readonly Dictionary<string, object> metadata = new Dictionary<string, object>();
    public static event Action<bool> FaceCamRecordingPermission;

    static bool recording;

    public static bool IsSupported() { return true; }
    public static bool IsRecording() { return recording; }
    public static void StartRecording() { recording = true; Debug.Log("[Everyplay] recording started (no video)"); }
    public static void StopRecording() { recording = false; Debug.Log("[Everyplay] recording stopped"); }
    public static void PlayLastRecording() { Debug.Log("[Everyplay] no video to play"); }
    public static void ShowWithPath(string path) { Debug.Log("[Everyplay] cannot show " + path); }
    public static void SetMetadata(string key, object value) { metadata[key] = value; }
    public static bool FaceCamIsVideoRecordingSupported() { return false; }
    public static bool FaceCamIsRecordingPermissionGranted() { return false; }
    public static bool FaceCamIsSessionRunning() { return false; }
    public static void FaceCamStartSession() { Debug.Log("[Everyplay] no face camera"); }
    public static void FaceCamStopSession() { }
    public static void FaceCamRequestRecordingPermission() { if (FaceCamRecordingPermission != null) FaceCamRecordingPermission(false); }
}
