/// <summary>
/// The protocol's names for the game's values.
/// </summary>
public static class EnumPB
{
    public static class CurrencyType
    {
        public const CostData.CurrencyTypes SOFT = CostData.CurrencyTypes.SoftCurrency;
    }
}
