using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The privacy policy to accept; in its ad consent variations the player accepts it allowing or refusing
/// targeted ads. As the targeted ads popup (before a video ad) its buttons give or refuse that consent.
/// The GDPR manager keeps the answer and closes the popup.
/// </summary>
public class UIPrivacyPolicyPopup : UIPopup
{
    public enum PrivacyPolicyType
    {
        AdConsentJustInterstitials,
        AdConsentWithRewards,
        JustPrivacyPolicy,
        TargetedAds
    }

    [SerializeField]
    private Text tfTitle;
    [SerializeField]
    private Text tfDescription;
    [SerializeField]
    private Button btAccept;
    [SerializeField]
    private Button btAllowAds;
    [SerializeField]
    private Button btRefuseAds;
    [SerializeField]
    private Button btPrivacyPolicyLink;

    private PrivacyPolicyType type;

    protected override void Awake()
    {
        base.Awake();
        btAccept.onClick.AddListener(OnBtAcceptRelease);
        btAllowAds.onClick.AddListener(OnBtAllowAdsRelease);
        btRefuseAds.onClick.AddListener(OnBtRefuseAdsRelease);
        btPrivacyPolicyLink.onClick.AddListener(OnBtPrivacyPolicyLinkRelease);
    }

    public void Setup(PrivacyPolicyType type)
    {
        this.type = type;
        bool asksAdConsent = type != PrivacyPolicyType.JustPrivacyPolicy;
        btAccept.gameObject.SetActive(!asksAdConsent);
        btAllowAds.gameObject.SetActive(asksAdConsent);
        btRefuseAds.gameObject.SetActive(asksAdConsent);
        btPrivacyPolicyLink.gameObject.SetActive(type != PrivacyPolicyType.TargetedAds);

        LocalizationManager texts = LocalizationManager.Instance;
        tfTitle.text = texts.GetLocaleString(type == PrivacyPolicyType.TargetedAds ? "gdpr_targeted_ads_title" : "gdpr_privacy_policy_title");
        switch (type)
        {
            case PrivacyPolicyType.AdConsentJustInterstitials:
                tfDescription.text = texts.GetLocaleString("gdpr_ad_consent_interstitials_desc");
                break;
            case PrivacyPolicyType.AdConsentWithRewards:
                tfDescription.text = texts.GetLocaleString("gdpr_ad_consent_rewards_desc");
                break;
            case PrivacyPolicyType.TargetedAds:
                tfDescription.text = texts.GetLocaleString("gdpr_targeted_ads_desc");
                break;
            default:
                tfDescription.text = texts.GetLocaleString("gdpr_privacy_policy_desc");
                break;
        }
    }

    public void DismissPanel()
    {
        UIManager.Instance.Hide(this);
    }

    public override void OnBackButton()
    {
    }

    public void OnBtAcceptRelease()
    {
        GolfGDPR.Instance.AcceptPrivacyPolicy(false);
    }

    public void OnBtAllowAdsRelease()
    {
        AnswerAdConsent(true);
    }

    public void OnBtRefuseAdsRelease()
    {
        AnswerAdConsent(false);
    }

    public void OnBtPrivacyPolicyLinkRelease()
    {
        GolfGDPR.Instance.OpenLinkToPrivacyPolicy();
    }

    private void AnswerAdConsent(bool adConsentIsGiven)
    {
        if (type == PrivacyPolicyType.TargetedAds)
        {
            GolfGDPR.Instance.TargetedAdsPopupChoice(false, adConsentIsGiven);
        }
        else
        {
            GolfGDPR.Instance.AcceptPrivacyPolicy(adConsentIsGiven);
        }
    }
}
