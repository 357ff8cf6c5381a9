/// <summary>
/// Names the rarity tiers that a customization item can have.
/// </summary>
public enum CustomizationItemRarity
{
    /// <summary>
    /// As the first member, none is 0 and is the default for an unset value.
    /// </summary>
    none, common, premium, vip, legendary
}
