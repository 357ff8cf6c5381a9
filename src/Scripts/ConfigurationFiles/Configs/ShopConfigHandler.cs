/*
 * Builds the shop sections visible to the running client version, then attaches each product to
 * the section named by its ShopSection. Sections keep their config row order in ShopSectionsList,
 * and the dictionary only routes products to them. Products are taken from whatever
 * ProductsDataConfigs returns when this runs.
 */
using System.Collections.Generic;

public class ShopConfigurationHandler : ConfigHandler
{
    /// <summary>
    /// Holds the same objects as the local section dictionary, so products added there show up
    /// through this list.
    /// </summary>
    public List<ShopSectionConfig> ShopSectionsList;
    private Dictionary<string, ProductData> productsDictionary;

    public ShopConfigurationHandler()
    { }

    public override void OnConfigFileProcessed()
    {
        ConfigurationManager configManager = ConfigurationManager.Instance;

        ShopSectionsList = new List<ShopSectionConfig>();
        Dictionary<string, ShopSectionConfig> shopSections = new Dictionary<string, ShopSectionConfig>();
        int clientBuildVersion = configManager.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION);
        
        List<ConfigurationRow> configRows = ConfigurationParser.GetList("shopSections");
        foreach (ConfigurationRow row in configRows)
        {
            // [SERVER BUILD VERSION CHECK]
            int minClientVersion = row.GetInt("minClientVersion");
            int maxClientVersion = row.GetInt("maxClientVersion");
            // A maxClientVersion of 0 or less means no upper bound, and the min is inclusive; with
            // min 5 and max 8, client 9 is skipped and client 5 kept.
            if ((maxClientVersion > 0 && clientBuildVersion > maxClientVersion) || clientBuildVersion < minClientVersion)
            {
                continue;
            }
            
            var shop = ParseShopConfig(row);
            ShopSectionsList.Add(shop);
            // A repeated SectionID throws here after the section was already appended to the list.
            shopSections.Add(shop.SectionID, shop);
        }

        productsDictionary = ConfigurationManager.Instance.ProductsDataConfigs.GetProductsDictionary();

        // Products with no section, or whose section was filtered out by version, are skipped;
        // Purchases order follows the dictionary's enumeration.
        foreach (ProductData product in productsDictionary.Values)
        {
            if (!string.IsNullOrEmpty(product.ShopSection))
            {
                ShopSectionConfig section;

                if (!shopSections.TryGetValue(product.ShopSection, out section))
                {
                    continue;
                }
                
                section.Purchases.Add(product);
            }
        }
    }

    private ShopSectionConfig ParseShopConfig(ConfigurationRow shopRow)
    {
        // ShowInPage is always true, and Purchases starts empty and is filled afterwards in
        // OnConfigFileProcessed.
        var sectionConfig = new ShopSectionConfig()
        {
            SectionName = shopRow.GetString("sectionName"),
            SectionDescription = shopRow.GetString("sectionDescription"),
            SectionID = shopRow.GetString("sectionID"),
            SectionPrefabName = shopRow.GetString("sectionPrefabName"),
            ItemPrefabName = shopRow.GetString("itemPrefabName"),
            SpaceBelow = shopRow.GetFloat("spaceBelow"),
            ForceSize = shopRow.GetFloat("forceSize"),
            ShowInPage = true,
            ShowInPopup = shopRow.GetBool("showInPopup"),
            Purchases = new List<ProductData>()
        };

        return sectionConfig;
    }
}
