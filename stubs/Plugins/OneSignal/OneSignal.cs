// Stand-in for the OneSignal push plug-in: no push service on this machine; the init is recorded, no notification arrives.
using System.Collections.Generic;
using UnityEngine;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    public static string appId;
    public static NotificationReceived handler;

    public static void Init(string appId, string googleProjectNumber, NotificationReceived notificationHandler, bool autoRegister)
    {
        OneSignal.appId = appId;
        handler = notificationHandler;
        Debug.Log("[OneSignal] push init for " + appId);
    }
}
