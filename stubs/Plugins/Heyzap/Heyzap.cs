// Stand-in for the Heyzap ads plug-in: no ad network on this machine; the start is recorded, a fetch finds no ad available.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        public static string publisherId;

        public static void start(string publisherId, int options) { HeyzapAds.publisherId = publisherId; Debug.Log("[Heyzap] started for " + publisherId); }
        public static void ShowMediationTestSuite() { Debug.Log("[Heyzap] no ad network available"); }
        internal static void NoAd(string adType, string tag) { Debug.Log("[Heyzap] no " + adType + " ad available for " + tag); }
    }

    public static class HZInterstitialAd
    {
        public static void Fetch(string tag) { HeyzapAds.NoAd("interstitial", tag); }
    }

    public static class HZIncentivizedAd
    {
        public static void Fetch(string tag) { HeyzapAds.NoAd("incentivized", tag); }
    }
}
