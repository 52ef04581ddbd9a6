// Stand-in for the analytics service's checkpoint call: checkpoints are logged.
using UnityEngine;

public static class Analytics
{
    public static void PassCheckpoint(string checkpoint) { Debug.Log("[Analytics] checkpoint " + checkpoint); }
    public static void PassCheckpoint(string checkpoint, double value) { Debug.Log("[Analytics] checkpoint " + checkpoint + " (" + value + ")"); }
}
