// Stand-in for the Heyzap ads plug-in: no ad network on this machine; the start is recorded, no ad is available.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        public static string publisherId;

        public static void start(string publisherId, int options) { HeyzapAds.publisherId = publisherId; Debug.Log("[Heyzap] started for " + publisherId); }
        public static void ShowMediationTestSuite() { Debug.Log("[Heyzap] no ad network available"); }
    }
}
