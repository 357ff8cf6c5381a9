using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player that, without the targeted ads consent, the video ad cannot be shown.
/// </summary>
public class UITargetAdsNegativePopup : UIPopup
{
    [SerializeField]
    private Text tfDescription;
    [SerializeField]
    private Button btOk;

    protected override void Awake()
    {
        base.Awake();
        btOk.onClick.AddListener(OnBackButton);
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        tfDescription.text = LocalizationManager.Instance.GetLocaleString("gdpr_ad_cannot_be_shown_desc");
    }
}
