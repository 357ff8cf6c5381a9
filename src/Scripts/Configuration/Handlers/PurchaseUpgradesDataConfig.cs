public class PurchaseUpgradesDataConfig
{
    public string Type;
    public int[] PriceList;
    public string[] CurrencyList;
}
