/// <summary>
/// The promotions' offers in the store: a validated purchase of an offer's product ends its promo, except a
/// player-of-the-match promo, which runs on until its final prize is claimed.
/// </summary>
public class GolfTierPromotions : Manager<GolfTierPromotions>
{
    public void OnInappPurchase(string productId)
    {
        ProductData product = ConfigurationManager.Instance.ProductsDataConfigs.GetProductData(productId);
        if (product == null || GolfPromotions.Instance == null)
        {
            return;
        }

        PromoExtraData.Info promo = GolfPromotions.Instance.PromoExtraData.GetInfo(product.PromotionType);
        if (promo != null && !promo.IsPomPromo)
        {
            GolfPromotions.Instance.TriggerPromotionEvent(GolfPromoEventIds.EVENT_SPECIFIC_KILL_PROMO.Replace("$", product.PromotionType));
        }
    }
}
