using UnityEngine;

/// <summary>
/// The game's video ads and interstitials. No ad network is in this build, so no ad can be shown: the ads
/// stay off whatever the session's status says, and the game takes its "no ad" paths.
/// </summary>
public class GolfVideoAds : Manager<GolfVideoAds>
{
    public class VideoAdsConfig
    {
        public ProgressivePrizeConfig progressivePrizeConfig = new ProgressivePrizeConfig();
    }

    public class ProgressivePrizeConfig
    {
        public bool IsEnabled { get; private set; }
    }

    readonly VideoAdsConfig config = new VideoAdsConfig();

    public bool VideoAdsAreEnabled { get; private set; }

    public bool InterstitialsAreEnalbed { get; private set; }

    public bool JustInterstitialsAreEnabled
    {
        get { return InterstitialsAreEnalbed && !VideoAdsAreEnabled; }
    }

    /// <summary>Progressive rewards watched in a row (each one an ad watched).</summary>
    public int ProgressiveVideoAdsProgress { get; private set; }

    public VideoAdsConfig GetVideoAdsConfig()
    {
        return config;
    }

    public void OnDataFromSessionStateReceived(golf.video_ads_response status)
    {
        ProgressiveVideoAdsProgress = 0;
    }

    public void SetTargetedAdsConsentState(bool adConsentIsGiven)
    {
        Debug.Log("[VideoAds] targeted ads consent " + (adConsentIsGiven ? "given" : "refused"));
    }
}
