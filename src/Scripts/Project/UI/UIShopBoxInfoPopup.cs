using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop box the player does not own: what it holds and its price; buying it asks the server.
/// Set up before it is shown.
/// </summary>
public class UIShopBoxInfoPopup : UIPopup
{
    private static ProductData product;

    [SerializeField]
    private Text tfTitle;

    [SerializeField]
    private Text tfItemsCount;

    [SerializeField]
    private Text tfPrice;

    [SerializeField]
    private UIBoxCardsInfoItem premiumCardsInfo;

    [SerializeField]
    private UIBoxCardsInfoItem vipCardsInfo;

    [SerializeField]
    private Button btBuy;

    [SerializeField]
    private Button btClose;

    public static void Setup(ProductData purchase)
    {
        product = purchase;
    }

    protected override void Awake()
    {
        base.Awake();
        btBuy.onClick.AddListener(Signal_OnBuyRelease);
        btClose.onClick.AddListener(Signal_OnCloseRelease);
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        BoxConfig box = ConfigurationManager.Instance.BoxesConfigs.GetBoxConfig(product.ProductId);
        tfTitle.text = LocalizationManager.Instance.GetLocaleString("shop_" + box.Category + "_box");
        tfItemsCount.text = "x" + box.ItemsNumber;
        tfPrice.text = product.PurchasePrice.FormatGroupSeparator();

        premiumCardsInfo.DestroyCards();
        vipCardsInfo.DestroyCards();
        premiumCardsInfo.gameObject.SetActive(box.PremiumCards > 0);
        vipCardsInfo.gameObject.SetActive(box.VipCards > 0);
        if (box.PremiumCards > 0)
        {
            premiumCardsInfo.Setup(box, false);
        }
        if (box.VipCards > 0)
        {
            vipCardsInfo.Setup(box, true);
        }
    }

    public void Signal_OnBuyRelease()
    {
        bool isHardCurrency = product.PurchaseCurrency == "cash";
        CostData.CurrencyTypes currencyType = isHardCurrency ? CostData.CurrencyTypes.HardCurrency : CostData.CurrencyTypes.SoftCurrency;

        UIManager.Instance.Hide<UIShopBoxInfoPopup>();
        if (!PlayerData.Instance.CurrenciesData.CanAfford(currencyType, product.PurchasePrice))
        {
            UIManager.Instance.Get<UIHeader>().GoToShopSection(isHardCurrency ? "HardCurrency" : "SoftCurrency");
            return;
        }
        Manager<SoftPurchasesManager>.Instance.RequestSoftPurchase(product.ID, 1);
    }

    public void Signal_OnCloseRelease()
    {
        UIManager.Instance.Hide<UIShopBoxInfoPopup>();
    }
}
