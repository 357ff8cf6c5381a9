using System.Collections.Generic;

// The products of the shop and the store: list "purchasesList".
public class ProductsDataConfigHandler : ConfigHandler
{
    private Dictionary<string, ProductData> productsDictionary;

    public override void OnConfigFileProcessed()
    {
        productsDictionary = new Dictionary<string, ProductData>();

        foreach (ConfigurationRow row in ConfigurationParser.GetList("purchasesList"))
        {
            ProductData product = new ProductData();
            product.ID = row.GetString("id");
            product.PurchaseType = row.GetString("purchaseType");
            product.ShopSection = row.GetString("shopSection", string.Empty);
            product.PurchasePrice = row.GetInt("purchasePrice");
            product.PreviousPrice = row.GetInt("previousPrice");
            product.PurchaseCurrency = row.GetString("purchaseCurrency");
            product.ProductId = row.GetInt("productId");
            product.ProductType = row.GetString("productType");
            product.Amount = row.GetInt("amount");
            product.PreviousAmount = row.GetInt("previousAmount");
            product.FreePercentage = row.GetInt("freePercentage");
            product.PurchaseImage = row.GetString("purchaseImage");
            product.PromotionType = row.GetString("promotionType");
            product.PurchaseUIParticles = row.GetString("purchaseUIParticles", string.Empty);
            productsDictionary[product.ID] = product;
        }
    }

    public Dictionary<string, ProductData> GetProductsDictionary()
    {
        return productsDictionary;
    }

    public ProductData GetProductData(string id)
    {
        ProductData product;
        return productsDictionary.TryGetValue(id, out product) ? product : null;
    }

    public List<string> GetProductIdsList(string purchaseType)
    {
        List<string> ids = new List<string>();
        foreach (ProductData product in productsDictionary.Values)
        {
            if (product.PurchaseType == purchaseType)
            {
                ids.Add(product.ID);
            }
        }
        return ids;
    }

    public string GetProductStringId(int productId)
    {
        foreach (ProductData product in productsDictionary.Values)
        {
            if (product.ProductId == productId)
            {
                return product.ID;
            }
        }
        return string.Empty;
    }
}
