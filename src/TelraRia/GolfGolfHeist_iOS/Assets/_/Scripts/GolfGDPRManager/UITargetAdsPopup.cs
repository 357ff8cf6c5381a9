using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks for the targeted ads consent: from the settings, whether to keep the consent given or revoke it.
/// The GDPR manager keeps the answer and closes the popup.
/// </summary>
public class UITargetAdsPopup : UIPopup
{
    [SerializeField]
    private Text tfDescription;
    [SerializeField]
    private Button btAllowAds;
    [SerializeField]
    private Button btRefuseAds;

    private bool isRevokingConsent;

    protected override void Awake()
    {
        base.Awake();
        btAllowAds.onClick.AddListener(OnBtAllowAdsRelease);
        btRefuseAds.onClick.AddListener(OnBtRefuseAdsRelease);
    }

    public void Setup(bool isRevokingConsent)
    {
        this.isRevokingConsent = isRevokingConsent;
        tfDescription.text = LocalizationManager.Instance.GetLocaleString(isRevokingConsent ? "gdpr_revoke_targeted_ads_desc" : "gdpr_targeted_ads_desc");
    }

    public void DismissPanel()
    {
        UIManager.Instance.Hide(this);
    }

    public void OnBtAllowAdsRelease()
    {
        GolfGDPR.Instance.TargetedAdsPopupChoice(isRevokingConsent, true);
    }

    public void OnBtRefuseAdsRelease()
    {
        GolfGDPR.Instance.TargetedAdsPopupChoice(isRevokingConsent, false);
    }
}
