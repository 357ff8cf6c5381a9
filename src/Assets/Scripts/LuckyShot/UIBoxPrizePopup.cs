using UnityEngine;
using UnityEngine.UI;

/// <summary>The box a lucky shot won: its name, and a button that closes the popup to open the box.</summary>
public class UIBoxPrizePopup : UIPopup
{
    [SerializeField]
    private Text tfTitle;

    [SerializeField]
    private Text tfBoxName;

    [SerializeField]
    private Button btOpen;

    protected override void Awake()
    {
        base.Awake();
        btOpen.onClick.AddListener(OnOpen);
    }

    public void SetupPopup(BoxCategory category)
    {
        LocalizationManager localization = LocalizationManager.Instance;
        tfTitle.text = localization.GetLocaleString("prize_acquired_panel_title");
        tfBoxName.text = "1 " + localization.GetLocaleString(BoxNameTag(category));
    }

    private static string BoxNameTag(BoxCategory category)
    {
        switch (category)
        {
            case BoxCategory.common:
                return "chest_premium";
            case BoxCategory.timedCommon:
                return "timed_bag_timedcommon";
            case BoxCategory.premium:
                return "chest_champion";
            case BoxCategory.timedPremium:
                return "timed_bag_timedpremium";
            case BoxCategory.vip:
                return "chest_vip";
            case BoxCategory.timedVip:
                return "timed_bag_timedvip";
            default:
                return "box_title";
        }
    }

    private void OnOpen()
    {
        UIManager.Instance.Hide(this);
    }

    public override void OnBackButton()
    {
        OnOpen();
    }
}
