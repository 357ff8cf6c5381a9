using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the player owns, from the session state and the server's product updates: items, club cards
/// and levels, bags, ball powers, golden shots, and the coins and gems that come the same way.
/// Items newly owned stay flagged "new" (kept per user in PlayerPrefs) until the player looks at them.
/// </summary>
public class UserProducts
{
    private const int GOLDEN_SHOT_ID = 99990;

    private readonly Dictionary<int, ProductInfo> products = new Dictionary<int, ProductInfo>();
    private readonly string newItemsKey;
    private List<int> newItems = new List<int>();
    private bool loading;

    public UserProducts(golf.session_state data)
    {
        newItemsKey = "NewItems_" + data.user_id;

        loading = true;
        if (Manager<BoxesManager>.Instance != null)
        {
            Manager<BoxesManager>.Instance.ResetBoxes();
        }
        // Club cards first: a club's level comes after the cards that unlock it.
        foreach (golf.user_product product in data.user_products)
        {
            if (!ProductIdsMapper.ProductIsClub(product.id))
            {
                UpdateProduct(product.id, golf.user_info_update.type_enum.PRODUCT, (ulong)Mathf.Max(product.quantity, 0));
            }
        }
        foreach (golf.user_product product in data.user_products)
        {
            if (ProductIdsMapper.ProductIsClub(product.id))
            {
                UpdateProduct(product.id, golf.user_info_update.type_enum.PRODUCT, (ulong)Mathf.Max(product.quantity, 0));
            }
        }
        loading = false;
    }

    public ProductInfo GetProductInfo(int productId)
    {
        ProductInfo info;
        products.TryGetValue(productId, out info);
        return info;
    }

    public bool IsProductOwned(int productId)
    {
        ProductInfo info = GetProductInfo(productId);
        return info != null && info.quantity > 0;
    }

    public int GetLuckyShotsOwned()
    {
        ProductInfo info = GetProductInfo(GOLDEN_SHOT_ID);
        return info != null ? Mathf.Max(info.quantity, 0) : 0;
    }

    public void UpdateLuckyShotOwned(int amount)
    {
        ProductInfo info = GetOrCreate(GOLDEN_SHOT_ID);
        info.quantity = Mathf.Max(0, Mathf.Max(info.quantity, 0) + amount);
    }

    /// <summary>Sets what the player now holds of a product (the server's final amount) and passes it on.</summary>
    public void UpdateProduct(int productId, golf.user_info_update.type_enum type, ulong finalAmount)
    {
        int amount = (int)finalAmount;

        if (IsSoftCurrency(productId, type) || IsHardCurrency(productId, type))
        {
            golf.user_info_update.type_enum currency = IsSoftCurrency(productId, type) ? golf.user_info_update.type_enum.coin : golf.user_info_update.type_enum.bucks;
            PlayerData.Instance.CurrenciesData.UpdateData(productId.ToString(), currency, amount);
            UIManager.Instance.Get<UIHeader>().UpdateCurrency();
            return;
        }

        ProductInfo info = GetOrCreate(productId);
        int previous = Mathf.Max(info.quantity, 0);
        info.quantity = amount;

        if (ProductIdsMapper.ProductIsClubQuantity(productId))
        {
            ClubsManager clubs = Manager<ClubsManager>.Instance;
            if (clubs != null && clubs.IsInitialized())
            {
                clubs.UpdateClubQuantityByQuantityId(productId, amount);
                if (previous <= 0 && amount > 0)
                {
                    OnNewItem(clubs.GetClubByQuantityId(productId).ID);
                }
            }
        }
        else if (ProductIdsMapper.ProductIsClub(productId))
        {
            ClubsManager clubs = Manager<ClubsManager>.Instance;
            if (clubs != null && clubs.IsInitialized())
            {
                Club club = clubs.GetClub(productId);
                clubs.UpdateClubQuantity(club.ID, amount, club.Quantity);
            }
        }
        else if (ProductIdsMapper.ProductIsBag(productId) || ProductIdsMapper.ProductIsTimedBag(productId))
        {
            UpdateBoxes(productId, previous, amount);
        }
        else if (ProductIdsMapper.ProductIsBallPower(productId))
        {
            BallPowerData ballPower = Manager<BallPowerManager>.Instance.GetBallPower(productId);
            if (ballPower != null)
            {
                Manager<BallPowerManager>.Instance.UpdateBallPowerQuantity(productId, amount - ballPower.Quantity);
            }
        }
        else if (ProductIdsMapper.ProductIsCustomizationItem(productId) && previous <= 0 && amount > 0)
        {
            OnNewItem(productId);
        }
    }

    private void UpdateBoxes(int productId, int previous, int amount)
    {
        BoxesManager boxes = Manager<BoxesManager>.Instance;
        if (boxes == null)
        {
            return;
        }
        BoxConfig config = ConfigurationManager.Instance.BoxesConfigs.GetBoxConfig(productId);
        int current = config != null ? boxes.GetBoxAmount(config.Category) : previous;
        boxes.AddBoxes(productId, amount - current);

        if (UIManager.Instance.IsActiveInScene<UIShopPopup>())
        {
            UIManager.Instance.Get<UIShopPopup>().RefreshItems();
        }
    }

    private static bool IsSoftCurrency(int productId, golf.user_info_update.type_enum type)
    {
        return ProductIdsMapper.ProductIsSoftCurrency(productId)
            || type == golf.user_info_update.type_enum.coin || type == golf.user_info_update.type_enum.soft_currency
            || type == golf.user_info_update.type_enum.golf_points || type == golf.user_info_update.type_enum.COINS
            || type == golf.user_info_update.type_enum.SOFT_CURRENCY;
    }

    private static bool IsHardCurrency(int productId, golf.user_info_update.type_enum type)
    {
        return ProductIdsMapper.ProductIsHardCurrency(productId)
            || type == golf.user_info_update.type_enum.bucks || type == golf.user_info_update.type_enum.hard_currency
            || type == golf.user_info_update.type_enum.GOLF_CASH || type == golf.user_info_update.type_enum.HARD_CURRENCY;
    }

    private ProductInfo GetOrCreate(int productId)
    {
        ProductInfo info = GetProductInfo(productId);
        if (info == null)
        {
            info = new ProductInfo { id = productId };
            products.Add(productId, info);
        }
        return info;
    }

    // ---- items flagged new ----

    public void ParseNewItem()
    {
        newItems = new List<int>();
        foreach (string id in PlayerPrefs.GetString(newItemsKey, string.Empty).Split(','))
        {
            int value;
            if (int.TryParse(id, out value) && !newItems.Contains(value))
            {
                newItems.Add(value);
            }
        }
    }

    public void OnNewItem(int id)
    {
        if (loading || newItems.Contains(id))
        {
            return;
        }
        newItems.Add(id);
        SaveNewItems();
    }

    public bool IsNewItem(int id)
    {
        return newItems.Contains(id);
    }

    /// <summary>The player has looked at this item: it is no longer new.</summary>
    public void UpdateNewItems(int id)
    {
        if (newItems.Remove(id))
        {
            SaveNewItems();
        }
    }

    /// <summary>The player has seen the whole collection: nothing is new any more.</summary>
    public void FreeNewItems()
    {
        newItems.Clear();
        SaveNewItems();
    }

    public List<int> GetNewItemsList()
    {
        return new List<int>(newItems);
    }

    private void SaveNewItems()
    {
        PlayerPrefs.SetString(newItemsKey, string.Join(",", newItems));
        PlayerPrefs.Save();
    }
}
