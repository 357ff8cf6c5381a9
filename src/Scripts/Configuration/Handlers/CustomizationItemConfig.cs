public class CustomizationItemConfig
{
    public int ID;
    public CustomizationItemRarity Rarity;
    public string UpgradePurchaseTag;
    public string DealPurchaseTag;
}
