public enum CustomizationItemRarity
{
    common, premium, vip, legendary
}
