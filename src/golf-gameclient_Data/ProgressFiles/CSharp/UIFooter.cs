using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tab bar under the menus: shop, customize, home, friends and leaderboard; the current tab is selected.
/// </summary>
public class UIFooter : UIObject
{
    [SerializeField]
    private Button BtShop;

    [SerializeField]
    private Button BtCustomize;

    [SerializeField]
    private Button BtHome;

    [SerializeField]
    private Button BtFriends;

    [SerializeField]
    private Button BtLeaderboard;

    [SerializeField]
    private Text TfShop;

    [SerializeField]
    private Text TfCustomize;

    [SerializeField]
    private Text TfHome;

    [SerializeField]
    private Text TfFriends;

    [SerializeField]
    private Text TfLeaderboard;

    public override OffsetType BaseOffset
    {
        get { return OffsetType.Shared; }
    }

    protected override void Awake()
    {
        base.Awake();
        SetupTexts();
        BtShop.onClick.AddListener(() => UIManager.Instance.Show<UIShopPage>());
        BtHome.onClick.AddListener(() => { UIManager.Instance.Hide<UIShopPage>(); UIManager.Instance.Show<UIMain>(); });
        BtFriends.onClick.AddListener(() => { UISocialPage.SocialTab = UISocialPage.SocialTabs.Friends; UIManager.Instance.Show<UISocialPage>().ToggleBackButton(true); });
        BtCustomize.onClick.AddListener(() => { UIManager.Instance.Get<UICustomizationTabsPage>().openingTab = UICustomizationTabsPage.CustomizationTabs.Clubs; UIManager.Instance.Show<UICustomizationTabsPage>(); });
        BtLeaderboard.onClick.AddListener(() => UIManager.Instance.Show<UILeaderboardPage>());
    }

    /// <summary>The tab of the page shown: it stays pressed.</summary>
    public void SelectButton(FooterButtonIds id)
    {
        Button[] buttons = { BtShop, BtCustomize, BtHome, BtFriends, BtLeaderboard };
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = i != (int)id;
        }
    }

    public void SetupTexts()
    {
        LocalizationManager lm = LocalizationManager.Instance;
        TfShop.text = lm.GetLocaleString("menu_shop");
        TfCustomize.text = lm.GetLocaleString("menu_customize");
        TfHome.text = lm.GetLocaleString("menu_home");
        TfFriends.text = lm.GetLocaleString("menu_friends");
        TfLeaderboard.text = lm.GetLocaleString("menu_leaderboard");
    }
}
