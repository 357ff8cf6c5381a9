using UnityEngine;

/// <summary>
/// An item of a shop section: shows one product.
/// </summary>
public class UIShopPurchaseItem : MonoBehaviour
{
    public ProductData currentData;

    public virtual void Setup(ProductData purchase)
    {
        currentData = purchase;
    }
}
