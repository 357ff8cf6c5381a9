/// <summary>
/// Pairs a cost with its currency name; CurrencyType stays SoftCurrency unless set.
/// </summary>
public class CostData
{
	public enum CurrencyTypes
	{
		SoftCurrency,
		HardCurrency,
		Matrix
	}

	public int Cost;
	public string Currency;
	public CurrencyTypes CurrencyType;

	public CostData(int _cost, string _currency)
	{
		Cost = _cost;
		Currency = _currency;
	}
}
