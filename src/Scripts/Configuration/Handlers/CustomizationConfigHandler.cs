using System.Collections.Generic;

// Customization items (list "customizationItemsList"): rarity and the purchase tags of their upgrades and deals.
public class CustomizationConfigHandler : ConfigHandler
{
    private Dictionary<int, CustomizationItemConfig> items;

    public override void OnConfigFileProcessed()
    {
        items = new Dictionary<int, CustomizationItemConfig>();
        foreach (ConfigurationRow row in ConfigurationParser.GetList("customizationItemsList"))
        {
            CustomizationItemConfig item = new CustomizationItemConfig();
            item.ID = row.GetInt("id");
            item.Rarity = row.GetEnum<CustomizationItemRarity>("rarity");
            item.UpgradePurchaseTag = row.GetString("upgradePurchaseTag");
            item.DealPurchaseTag = row.GetString("dealPurchaseTag");
            items.Add(item.ID, item);
        }
    }

    public Dictionary<int, CustomizationItemConfig> GetItems()
    {
        return items;
    }
}
