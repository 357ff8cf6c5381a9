/*
 * Builds the step, context and click result strings for one privacy_policy_consent event. Each On
 * method overwrites the fields for one consent interaction. Impression methods leave ClickResult
 * as it was, so it is empty only because the owner clears the object after every post. For the
 * policy popup, the context depends on whether GolfGDPR uses the ad consent variation.
 */
using UnityEngine;

namespace GolfAnalyticsUtils.EventsData
{
    public class PrivacyPolicyData
    {
        public PrivacyPolicyData()
        {
            Clear();
        }

        public string Step { get; private set; }
        public string Context { get; private set; }
        public string ClickResult { get; private set; }

        bool IsCustomizedWithAdConsent
        {
            // False when no GolfGDPR instance exists, which selects the privacy_policy_update
            // context.
            get { return (GolfGDPR.Instance != null) && GolfGDPR.Instance.ShouldUseVariationPolicyWithAdConsent; }
        }

        public void Clear()
        {
            Step = string.Empty;
            Context = string.Empty;
            ClickResult = string.Empty;
        }

        public void OnPrivacyPolicyLink()
        {
            Step = "click";
            Context = IsCustomizedWithAdConsent ? "privacy_policy_with_ad_consent" : "privacy_policy_update";
            ClickResult = "privacy_policy";
        }

        public void OnPrivacyPolicySeen()
        {
            Step = "impression";
            Context = IsCustomizedWithAdConsent ? "privacy_policy_with_ad_consent" : "privacy_policy_update";
        }

        public void OnPrivacyPolicyAdPermission(bool adConsentIsGiven)
        {
            Step = "click";
            Context = IsCustomizedWithAdConsent ? "privacy_policy_with_ad_consent" : "privacy_policy_update";
            ClickResult = adConsentIsGiven ? "gave_ad_permission" : "denied_ad_permission";
        }

        public void OnGdprOptionsTargetedAdsAllowed()
        {
            // The settings path uses a fixed context and always records that permission was given.
            Step = "click";
            Context = "settings";
            ClickResult = "gave_ad_permission";
        }

        public void OnUserSawTargetedAdsPopup(bool isRevokingConsent)
        {
            Step = "impression";
            // The revoking flag selects the settings popup context; otherwise the video ad context
            // is used.
            Context = isRevokingConsent ? "settings_popup" : "video_ad";
        }

        public void OnAdConsentPopupChoice(bool isRevokingConsent, bool adConsentIsGiven)
        {
            Step = "click";
            Context = isRevokingConsent ? "settings_popup" : "video_ad";
            ClickResult = adConsentIsGiven ? "gave_ad_permission" : "denied_ad_permission";
        }
    }
}
