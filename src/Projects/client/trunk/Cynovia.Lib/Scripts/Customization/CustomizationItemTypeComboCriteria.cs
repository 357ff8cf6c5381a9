/// <summary>
/// Four combo criteria with implicit values Additive 0 through Multiple 3.
/// </summary>
public enum CustomizationItemTypeComboCriteria
{
    Additive, Exclusive, Single, Multiple
}
