/// <summary>
/// Wraps a server shop card and tracks purchases made in this session locally, subtracting
/// boughtInThisSession from the server's remaining count. Price and currency are tiered by the
/// number of units already bought, max_buyable - remaining + boughtInThisSession, and the last
/// entry is reused past the end. Example: max_buyable 5, remaining 3 and 1 bought this session give
/// index 3. A missing card or an empty prizes list yields price 0 and an empty currency.
/// </summary>
public class ShopCard
{
    public golf.shop_card serverData;

    public int boughtInThisSession = 0;

    public int GetProductId()
    {
        return serverData.id;
    }

    public int GetQuantity()
    {
        return serverData.quantity;
    }

    public bool GetCanBeBought()
    {
        return serverData.remaining - boughtInThisSession > 0;
    }

    public int GetRemaining()
    {
        return serverData.remaining - boughtInThisSession;
    }

    public int GetPrice()
    {
        if (serverData is null || serverData.prizes is null || serverData.prizes.Count == 0)
        {
            return 0;
        }

        if(serverData.max_buyable - serverData.remaining + boughtInThisSession < serverData.prizes.Count)
        {
            return serverData.prizes[serverData.max_buyable - serverData.remaining + boughtInThisSession];
        }
        else {
            return serverData.prizes[serverData.prizes.Count - 1];
        }
    }

    public string GetCurrency()
    {
        if (serverData is null || serverData.prizes is null || serverData.prizes.Count == 0)
        {
            return string.Empty;
        }

        if(serverData.max_buyable - serverData.remaining + boughtInThisSession < serverData.currencies.Count)
        {
            return serverData.currencies[serverData.max_buyable - serverData.remaining + boughtInThisSession];
        } else
        {
            return serverData.currencies[serverData.currencies.Count - 1];
        }
    }
}
