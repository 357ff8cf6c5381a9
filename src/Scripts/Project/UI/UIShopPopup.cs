using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop: the sections of the "shopSections" table in a scroller (those shown in the shop page, or
/// those shown in the popup when it opens on its own, with its own footer). Buys currency packs through
/// the store and deal cards with the player's coins or gems.
/// Section and item prefabs are found by the names the table gives (the class of the section or item).
/// </summary>
public class UIShopPopup : UIPopup
{
    public static string AreaToBeShownAtStartup = string.Empty;
    public static string SectionShownAtStartup = string.Empty;

    [SerializeField]
    private UIRoyaleScroller scroller;

    [SerializeField]
    private GameObject addedFooter;

    [SerializeField]
    private List<UIScrollableArea> sectionPrefabs;

    [SerializeField]
    private List<UIShopPurchaseItem> purchaseItemPrefabs;

    private bool showAddedFooter = true;
    private List<ScrollableAreaConfiguration> configurations;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        addedFooter.SetActive(showAddedFooter);
        configurations = BuildConfigurations();
        scroller.Configure(configurations, null);

        SectionShownAtStartup = AreaToBeShownAtStartup;
        if (!string.IsNullOrEmpty(AreaToBeShownAtStartup))
        {
            scroller.SetAsFirstSibling(AreaToBeShownAtStartup);
            AreaToBeShownAtStartup = string.Empty;
        }
        GolfAnalytics.Instance.OnShopEnter();
    }

    protected override void InvokeHideEnd()
    {
        GolfAnalytics.Instance.OnShopExit();
        scroller.HideAreas();
        showAddedFooter = true;
        base.InvokeHideEnd();
    }

    /// <summary>Off when the shop page holds the popup (it has the game's footer).</summary>
    public void ToggleAddedFooter(bool value)
    {
        showAddedFooter = value;
        addedFooter.SetActive(value);
    }

    public void RefreshItems()
    {
        if (configurations != null)
        {
            scroller.RefreshData(configurations);
        }
    }

    public void OnCurrencyReleased(ProductData product)
    {
        if (GolfInApps.Instance.PurchaseIsInProgress)
        {
            return;
        }
        GolfInApps.Instance.PurchaseProduct(product.ID);
    }

    /// <summary>Buys one card of a deal: the price is taken here, the server confirms it (and gives it back when it refuses).</summary>
    public void OnDealBought(int idx, Club club)
    {
        ShopCard card = Manager<DealsManager>.Get().GetThisDealCard(idx);
        if (card == null)
        {
            return;
        }

        bool isHardCurrency = card.GetCurrency() == "cash";
        CostData.CurrencyTypes currencyType = isHardCurrency ? CostData.CurrencyTypes.HardCurrency : CostData.CurrencyTypes.SoftCurrency;
        if (!PlayerData.Instance.CurrenciesData.CanAfford(currencyType, card.GetPrice()))
        {
            UIManager.Instance.Hide<UIShopDealDescriptionPopup>();
            UIManager.Instance.Get<UIHeader>().GoToShopSection(isHardCurrency ? "HardCurrency" : "SoftCurrency");
            return;
        }

        if (isHardCurrency)
        {
            PlayerData.Instance.CurrenciesData.SpendHardCurrency(card.GetPrice());
        }
        else
        {
            PlayerData.Instance.CurrenciesData.SpendSoftCurrency(card.GetPrice());
        }
        Manager<DealsManager>.Get().BuyDealCardRequest(idx, club);
    }

    public UIShopPurchaseItem GetPurchaseItemPrefab(string prefabName)
    {
        return GetPrefab(purchaseItemPrefabs, prefabName);
    }

    private List<ScrollableAreaConfiguration> BuildConfigurations()
    {
        List<ScrollableAreaConfiguration> result = new List<ScrollableAreaConfiguration>();
        foreach (ShopSectionConfig section in ConfigurationManager.Instance.ShopConfigs.ShopSectionsList)
        {
            if (!(showAddedFooter ? section.ShowInPopup : section.ShowInPage))
            {
                continue;
            }
            // A section of products with none to sell is not shown.
            if (section.Purchases.Count == 0 && !string.IsNullOrEmpty(section.ItemPrefabName) && section.ItemPrefabName != "none")
            {
                continue;
            }

            ScrollableAreaConfiguration configuration = new ScrollableAreaConfiguration();
            configuration.Prefab = GetPrefab(sectionPrefabs, section.SectionPrefabName);
            configuration.Name = section.SectionID;
            configuration.Data = section;
            configuration.Spacing = section.SpaceBelow;
            result.Add(configuration);
        }
        return result;
    }

    // The prefab of that name; without one, an inactive template made from the class of that name.
    private T GetPrefab<T>(List<T> prefabs, string prefabName) where T : Component
    {
        T prefab = prefabs.Find(p => p != null && p.name == prefabName);
        if (prefab == null)
        {
            GameObject template = new GameObject(prefabName);
            template.SetActive(false);
            template.transform.SetParent(transform, false);
            prefab = (T)template.AddComponent(Type.GetType(prefabName));
            prefabs.Add(prefab);
        }
        return prefab;
    }
}
