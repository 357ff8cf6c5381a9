public class LeaderboardPrize
{
    public int prizeOrder;
    public uint prizeValue;
    public string prizeType;
    public int bracket;

    // Prize types are named as the shop names its currencies: "cash" (gems), "matrix", else coins.
    public CostData.CurrencyTypes GetPrizeType()
    {
        switch (prizeType)
        {
            case "cash":
                return CostData.CurrencyTypes.HardCurrency;
            case "matrix":
                return CostData.CurrencyTypes.Matrix;
            default:
                return CostData.CurrencyTypes.SoftCurrency;
        }
    }
}
