/// <summary>
/// Declares a single parameterless RefreshPrices method, taking no data and returning nothing.
/// </summary>
public interface GolfInAppsPricesRefreshListener
{
	void RefreshPrices();
}
