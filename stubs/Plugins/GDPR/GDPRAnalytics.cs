// Stand-in for the GDPR SDK: the moments a game tracks for it.
public interface GDPRAnalytics
{
    void TrackUserSawPrivacyPolicyPopup();

    void TrackPrivacyPolicyAdPermission(bool adConsentIsGiven);

    void TrackOptionsTargetedAdsAllowed();

    void TrackUserSawTargetedAdsPopup(bool isRevokingConsent);

    void TrackAdConsentPopupChoice(bool isRevokingConsent, bool adConsentIsGiven);
}
