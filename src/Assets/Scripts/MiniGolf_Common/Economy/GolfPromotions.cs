using System.Collections.Generic;
using Dalvitix_PromotionSystem.FoundationData;
using UnityEngine;

/// <summary>
/// The game's promotions: the promos the configuration lists (promoExtraData) and the promotion events
/// the game triggers. A promo runs from its start event ("id_START_EVENT") until its kill event; a promo
/// without a time frame runs as long as the configuration lists it. An ended promo stays ended for the player.
/// Time frames come from the promotion system's own promo definitions, which this build does not have:
/// no promo here counts down to an end or has notifications to schedule.
/// </summary>
public class GolfPromotions : Manager<GolfPromotions>
{
    const string EndedKey = "promo_ended_";

    readonly HashSet<string> started = new HashSet<string>();

    public PromoExtraData PromoExtraData { get; private set; } = new PromoExtraData();

    public bool IsPromoRunning(string promoId)
    {
        PromoExtraData.Info info = PromoExtraData.GetInfo(promoId);
        if (info == null || PlayerPrefs.GetInt(EndedKeyFor(promoId), 0) == 1)
        {
            return false;
        }
        return started.Contains(promoId) || !info.IsTimeframePromo;
    }

    public void TriggerOnSessionStateEvents(bool isFirstLogin)
    {
        if (isFirstLogin)
        {
            TriggerPromotionEvent(GolfPromoEventIds.EVENT_SESSION_STARTED);
        }
        TriggerPromotionEvent(GolfPromoEventIds.EVENT_USER_LOGGED_IN);
        bool isFacebook = LoginManager.Instance.PlayerLoginData.realm == golf.create_session.realm_enum.FB;
        TriggerPromotionEvent(isFacebook ? GolfPromoEventIds.EVENT_USER_LOGGED_IN_AS_FACEBOOK : GolfPromoEventIds.EVENT_USER_LOGGED_IN_AS_GUEST);
        TriggerPromotionEvent(GolfPromoEventIds.EVENT_USER_LOGGED_IN_IN_COUNTRY_CODE_X.Replace("$", PlayerData.Instance.ActivityDetails.CountryCode));
        TriggerPromotionEvent(GolfInApps.Instance.UserIsPurchaser ? GolfPromoEventIds.EVENT_IS_PAYING_USER : GolfPromoEventIds.EVENT_IS_NONPAYING_USER);
    }

    public void TriggerPromotionEvent(string eventId)
    {
        Debug.Log("[Promotions] event " + eventId);

        string promoId = PromoIdOf(eventId, GolfPromoEventIds.EVENT_SPECIFIC_ACTIVATE_PROMO);
        if (promoId != null)
        {
            started.Add(promoId);
            PlayerPrefs.DeleteKey(EndedKeyFor(promoId));
            PlayerPrefs.Save();
            return;
        }

        promoId = PromoIdOf(eventId, GolfPromoEventIds.EVENT_SPECIFIC_KILL_PROMO);
        if (promoId != null)
        {
            started.Remove(promoId);
            PlayerPrefs.SetInt(EndedKeyFor(promoId), 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>The offer bought (or not) belongs to the promo its product names (products' "promotionType").</summary>
    public void OnPurchaseFinished(string productId, bool success)
    {
        ProductData product = ConfigurationManager.Instance.ProductsDataConfigs.GetProductData(productId);
        if (product != null && PromoExtraData.GetInfo(product.PromotionType) != null)
        {
            GolfAnalytics.Instance.OnPromoPurchaseFinished(product.PromotionType, productId, success);
        }
    }

    /// <summary>A running promo shows its badge until it ends; one without a time frame has no end to count down to.</summary>
    public float GetBadgeRemainingTimeForPromo(string promoId)
    {
        return IsPromoRunning(promoId) ? float.MaxValue : 0f;
    }

    /// <summary>Notifications announce a promo's begin and end, which only a time frame gives (none here).</summary>
    public List<PromoNotification> GetNotifications(PromoNotification.NotificationType type)
    {
        return new List<PromoNotification>();
    }

    static string EndedKeyFor(string promoId)
    {
        return EndedKey + PlayerData.Instance.Id + "_" + promoId;
    }

    // The promo an event names, for a "$_..." event pattern; null for another event.
    static string PromoIdOf(string eventId, string pattern)
    {
        string suffix = pattern.Replace("$", string.Empty);
        if (eventId.Length <= suffix.Length || !eventId.EndsWith(suffix))
        {
            return null;
        }
        return eventId.Substring(0, eventId.Length - suffix.Length);
    }
}
