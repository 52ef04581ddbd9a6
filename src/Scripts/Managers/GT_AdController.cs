using UnityEngine;

// The game's ad wrapper over Heyzap: starts the SDK once and asks for the ads of a placement ahead of showing them.
public class GT_AdController
{
    private static GT_AdController _instance;

    public static GT_AdController Instance
    {
        get
        {
            if (_instance == null)
            {
                Heyzap.HeyzapAds.start("HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
                _instance = new GT_AdController();
            }
            return _instance;
        }
    }

    public void PreloadIncentivizedEnergyAd()
    {
        Preload("incentivized", "energy");
    }

    public void PreloadIncentivizedBonusCashAd()
    {
        Preload("incentivized", "bonus_cash");
    }

    public void PreloadGameSummaryAd()
    {
        Preload("interstitial", "game_summary");
    }

    // Heyzap fetches the placement's ad, which shows later when available.
    private void Preload(string adType, string placement)
    {
        Debug.Log("[Ads] preload " + adType + " ad for " + placement + " (publisher " + Heyzap.HeyzapAds.publisherId + ")");
        if (adType == "incentivized")
            Heyzap.HZIncentivizedAd.Fetch(placement);
        else
            Heyzap.HZInterstitialAd.Fetch(placement);
    }
}
