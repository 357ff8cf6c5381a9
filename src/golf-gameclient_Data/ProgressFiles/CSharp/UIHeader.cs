using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar on top of the menus: the player's coins and gems, the options button and the name of the page.
/// </summary>
public class UIHeader : UIObject
{
    public enum Layout
    {
        AllButtons,
        HideAll,
        ShowPageName,
        ShowPageNameAndIcon
    }

    [SerializeField]
    private Text TfSoftCurrency;

    [SerializeField]
    private Text TfHardCurrency;

    [SerializeField]
    private Button BtSoftCurrency;

    [SerializeField]
    private Button BtHardCurrency;

    [SerializeField]
    private Button BtOptions;

    [SerializeField]
    private Text TfPageName;

    [SerializeField]
    private GameObject PageIcon;

    public override OffsetType BaseOffset
    {
        get { return OffsetType.Shared; }
    }

    protected override void Awake()
    {
        base.Awake();
        BtSoftCurrency.onClick.AddListener(() => GoToShopSection("SoftCurrency"));
        BtHardCurrency.onClick.AddListener(() => GoToShopSection("HardCurrency"));
        BtOptions.onClick.AddListener(() => UIManager.Instance.Show<UIOptionsPage>());
    }

    public void UpdateCurrency()
    {
        CurrenciesData currencies = PlayerData.Instance.CurrenciesData;
        TfSoftCurrency.text = currencies.SoftCurrency.ToString();
        TfHardCurrency.text = currencies.HardCurrency.ToString();
    }

    public void RemoveSoftCurrency(ulong previous, ulong current)
    {
        TfSoftCurrency.text = current.ToString();
    }

    public void RemoveHardCurrency(ulong previous, ulong current)
    {
        TfHardCurrency.text = current.ToString();
    }

    public void SetupLayout(Layout layout)
    {
        bool currencies = layout != Layout.HideAll;
        TfSoftCurrency.gameObject.SetActive(currencies);
        TfHardCurrency.gameObject.SetActive(currencies);
        BtSoftCurrency.gameObject.SetActive(currencies);
        BtHardCurrency.gameObject.SetActive(currencies);
        TfPageName.gameObject.SetActive(layout == Layout.ShowPageName || layout == Layout.ShowPageNameAndIcon);
        PageIcon.SetActive(layout == Layout.ShowPageNameAndIcon);
    }

    public void SetPageDescriptionText(string text)
    {
        TfPageName.text = text;
    }

    /// <summary>Opens the shop at the section (of the "shopSections" table) with that id.</summary>
    public void GoToShopSection(string section)
    {
        UIShopPopup.AreaToBeShownAtStartup = section;
        // an open shop opens again at that section
        UIManager.Instance.Hide<UIShopPage>();
        UIManager.Instance.Show<UIShopPage>();
    }

    public void EnableCurrencyButtons(bool enable)
    {
        BtSoftCurrency.interactable = enable;
        BtHardCurrency.interactable = enable;
    }
}
