// Stand-in for the GDPR consent SDK: decides from the session's token and the configuration when the privacy policy and ad consent popups show, keeps the answers (PlayerPrefs) and writes what it would send to the log.
using System;
using UnityEngine;

public class GDPRManager : MonoBehaviour
{
    protected static GDPRManager instance;

    protected string endpointUrl = string.Empty;
    protected string endpointUrl_Production = Environment.GetEnvironmentVariable("GOLF_GDPR_URL") ?? "http://localhost/gdpr";
    protected string endpointUrl_Development = Environment.GetEnvironmentVariable("GOLF_GDPR_URL") ?? "http://localhost/gdpr";

    GDPRAnalytics analytics;
    GDPRUserInterface userInterface;
    GDPRGameInteractions gameInteractions;
    PrivacyPolicyParameters privacyPolicyParameters;
    AdConsentParameters adConsentParameters;

    string userId = string.Empty;
    string token = string.Empty;
    bool sessionPending;
    int adRequests;

    public static GDPRManager Instance
    {
        get { return instance; }
    }

    public bool ShouldUseVariationPolicyWithAdConsent
    {
        get
        {
            return privacyPolicyParameters != null && privacyPolicyParameters.variationPolicyWithAdConsentIsEnabled
                && gameInteractions != null && (gameInteractions.GetVideoAdsAreEnabled() || gameInteractions.GetInterstitialsAreEnabled());
        }
    }

    public bool PrivacyPolicyIsAccepted
    {
        get { return GetInt("accepted") == 1; }
    }

    public bool AdConsentIsGiven
    {
        get { return GetInt("ad_consent") == 1; }
    }

    protected void Awake()
    {
        instance = this;
    }

    public void SetImplementations(GDPRAnalytics analytics, GDPRUserInterface userInterface, GDPRGameInteractions gameInteractions)
    {
        this.analytics = analytics;
        this.userInterface = userInterface;
        this.gameInteractions = gameInteractions;
    }

    public void SetConfigurationParameters(PrivacyPolicyParameters privacyPolicyParameters, AdConsentParameters adConsentParameters)
    {
        this.privacyPolicyParameters = privacyPolicyParameters;
        this.adConsentParameters = adConsentParameters;
        EvaluateSession();
    }

    // A new session: with no token the user is not under GDPR and nothing shows.
    public void Initialize(string userId, string countryCode, string token)
    {
        this.userId = userId;
        this.token = token ?? string.Empty;
        adRequests = 0;
        Debug.Log("[GDPR] initialize user " + userId + " (" + countryCode + ") at " + endpointUrl + (this.token.Length > 0 ? " with token" : " without token"));
        if (this.token.Length == 0)
        {
            sessionPending = false;
            return;
        }
        if (PrivacyPolicyIsAccepted)
        {
            gameInteractions.UpdateTargetedAdsConsentChoice(AdConsentIsGiven);
        }
        SetInt("sessions", GetInt("sessions") + 1);
        sessionPending = true;
        EvaluateSession();
    }

    void EvaluateSession()
    {
        if (!sessionPending || privacyPolicyParameters == null)
        {
            return;
        }
        sessionPending = false;
        int timesShown = GetInt("times_shown");
        bool due = timesShown == 0 || GetInt("sessions") - GetInt("shown_at_session") >= privacyPolicyParameters.repetitionsSessionsInterval;
        if (PrivacyPolicyIsAccepted || !privacyPolicyParameters.isEnabled || timesShown >= privacyPolicyParameters.repetitionsMaxTimes || !due)
        {
            return;
        }
        SetInt("times_shown", timesShown + 1);
        SetInt("shown_at_session", GetInt("sessions"));
        userInterface.ShowPrivacyPolicyPopup();
        analytics.TrackUserSawPrivacyPolicyPopup();
    }

    // The privacy policy popup's accept button, with the ad consent it asked for (if any).
    public void AcceptPrivacyPolicy(bool adConsentIsGiven)
    {
        if (ShouldUseVariationPolicyWithAdConsent)
        {
            analytics.TrackPrivacyPolicyAdPermission(adConsentIsGiven);
        }
        SetInt("accepted", 1);
        SetConsent(adConsentIsGiven);
        userInterface.DismissPrivacyPolicyPopup();
        Send("privacy_policy_accepted", adConsentIsGiven);
    }

    // Before a video ad: answers whether it may play; without consent asks for it every repetitionsRequestsInterval requests.
    public bool RequestVideoAd()
    {
        if (AdConsentIsGiven || !ShouldUseVariationPolicyWithAdConsent)
        {
            return true;
        }
        adRequests++;
        if (adConsentParameters == null || adRequests % Math.Max(1, adConsentParameters.repetitionsRequestsInterval) == 0)
        {
            userInterface.ShowTargetedAdsPopup(false);
            analytics.TrackUserSawTargetedAdsPopup(false);
            return false;
        }
        return RefusalAllowsVideo();
    }

    // The targeted ads popup's buttons.
    public void TargetedAdsPopupChoice(bool isRevokingConsent, bool adConsentIsGiven)
    {
        analytics.TrackAdConsentPopupChoice(isRevokingConsent, adConsentIsGiven);
        SetConsent(adConsentIsGiven);
        userInterface.DismissTargetedAdsPopup();
        Send("targeted_ads_consent", adConsentIsGiven);
        if (!isRevokingConsent && !adConsentIsGiven)
        {
            RefusalAllowsVideo();
        }
    }

    bool RefusalAllowsVideo()
    {
        if (adConsentParameters != null && adConsentParameters.denialTakesToVideo)
        {
            return true;
        }
        userInterface.ShowAdCannotBeTriggeredPopup();
        return false;
    }

    void SetConsent(bool adConsentIsGiven)
    {
        SetInt("ad_consent", adConsentIsGiven ? 1 : 0);
        gameInteractions.UpdateTargetedAdsConsentChoice(adConsentIsGiven);
    }

    void Send(string what, bool adConsentIsGiven)
    {
        Debug.Log("[GDPR] send to " + endpointUrl + ": user " + userId + " " + what + " ad_consent=" + adConsentIsGiven);
    }

    int GetInt(string key)
    {
        return PlayerPrefs.GetInt("gdpr_" + Uri.EscapeDataString(token) + "_" + key, 0);
    }

    void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt("gdpr_" + Uri.EscapeDataString(token) + "_" + key, value);
        PlayerPrefs.Save();
    }
}
