using System;
using System.Collections.Generic;

/// <summary>
/// The player-of-the-match promotion (configuration lists "pomRewards" and "pomProductsList"): the player
/// collects the promo's products by buying its packs; once each is held in its needed quantity, the promo's
/// prize box opens and claiming it asks the server for the prize. The prize received ends the promo.
/// </summary>
public class GolfPom : Manager<GolfPom>
{
    public class Promo
    {
        readonly Dictionary<int, int> neededQuantities = new Dictionary<int, int>();

        public Promo(string promoId, int rewardProductId, string bagCategory, int bagCardsCount, string rewardPage, string rewardTable)
        {
            PromoId = promoId;
            BoxCategory category;
            BagCategory = Enum.TryParse(bagCategory, out category) ? category : BoxCategory.common;
        }

        public string PromoId { get; private set; }
        public BoxCategory BagCategory { get; private set; }

        public void AddItem(int productId, int neededQuantity, int valueMultiplier)
        {
            neededQuantities[productId] = neededQuantity;
        }

        public bool IsCompleted()
        {
            if (neededQuantities.Count == 0)
            {
                return false;
            }
            foreach (KeyValuePair<int, int> item in neededQuantities)
            {
                ProductInfo owned = PlayerData.Instance.UserProducts.GetProductInfo(item.Key);
                if (owned == null || owned.quantity < item.Value)
                {
                    return false;
                }
            }
            return true;
        }
    }

    Dictionary<string, Promo> promos = new Dictionary<string, Promo>();
    string claimingPromoId;

    public bool ExistsActivePromo
    {
        get { return GetActivePromo() != null; }
    }

    public void Setup(Dictionary<string, Promo> promos)
    {
        this.promos = promos;
    }

    public string GetActivePromoId()
    {
        Promo promo = GetActivePromo();
        return promo == null ? string.Empty : promo.PromoId;
    }

    /// <summary>After a pack of the promo is collected: with all its products held, the prize box opens.</summary>
    public void OnPomPurchaseCollectedHandler()
    {
        Promo promo = GetActivePromo();
        if (promo != null && promo.IsCompleted())
        {
            Manager<BoxesManager>.Instance.OpenBox(promo.BagCategory, UIOpenBoxPage.FromPrizeSituation.Pom);
        }
    }

    public void ClaimFinalPrize()
    {
        Promo promo = GetActivePromo();
        if (promo == null)
        {
            return;
        }
        claimingPromoId = promo.PromoId;
        OnPomPrizeRequest.Send(promo.PromoId);
    }

    /// <summary>Every box's prizes come here; those of a claimed promo end it.</summary>
    public void OnPrizesReceived(List<golf.item_won> items)
    {
        if (string.IsNullOrEmpty(claimingPromoId))
        {
            return;
        }
        string promoId = claimingPromoId;
        claimingPromoId = null;

        GolfPromotions.Instance.TriggerPromotionEvent(GolfPromoEventIds.EVENT_SPECIFIC_KILL_PROMO.Replace("$", promoId));
        GolfAnalytics.Instance.OnPomPrizeRedeemed(promoId);
    }

    Promo GetActivePromo()
    {
        if (GolfPromotions.Instance == null)
        {
            return null;
        }
        foreach (Promo promo in promos.Values)
        {
            PromoExtraData.Info info = GolfPromotions.Instance.PromoExtraData.GetInfo(promo.PromoId);
            if (info != null && info.IsPomPromo && GolfPromotions.Instance.IsPromoRunning(promo.PromoId))
            {
                return promo;
            }
        }
        return null;
    }
}
