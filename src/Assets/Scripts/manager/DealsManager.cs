/*
 * Tracks the current set of shop deal cards built from server data, along with their expiry time
 * measured against TimeManager.time. SetupDeals replaces the cards and notifies subscribed
 * IDealsListener instances. Buying goes through BuyDealCardRequest, which requests a soft
 * purchase, adds to the club quantity, and then raises the card's session purchase count via
 * BoughtResult and CardBoughtUpdate. Update fires OnDealsAreEnding once per deal set when fewer
 * than 5 seconds remain, and the next SetupDeals rearms it. Card index i uses DEALS_NAMES[i] as
 * its purchase id.
 */
using System.Collections.Generic;
using UnityEngine;

public class DealsManager : Manager<DealsManager>
{
    //-------------------------------
    //
    // New deals implementation (3 at all)

    public static readonly string[] DEALS_NAMES = { "deal_common", "deal_premium", "deal_vip" };

    #region Deals

    /// <summary>
    /// Absolute end time in TimeManager.time units, e.g. a setup at time 100 with 60 seconds
    /// remaining gives 160.
    /// </summary>
    private float dealsEndsAtGameTime;
    /// <summary>
    /// Null until the first SetupDeals; the getters treat null as no deal, returning a remaining
    /// time of -1, zero cards and not ending.
    /// </summary>
    private List<ShopCard> thisDealCards;
    /// <summary>
    /// Guards Update so that OnDealsAreEnding is sent only once per deal set.
    /// </summary>
    private bool dealIsEndingSignalled = false;
    /// <summary>
    /// Created lazily by Subscribe; null means nobody has subscribed, and every notifier checks for
    /// it before looping.
    /// </summary>
    private List<IDealsListener> allListeners = null;

    #region Deals interface

    /// <summary>
    /// Callbacks from this manager: a full replacement from SetupDeals, a one-shot ending signal
    /// from Update, and a per-card refresh after a buy or an explicit update request.
    /// </summary>
    public interface IDealsListener
    {
        // this deals changes entirely
        void OnDealsChanged();

        // this deals ends in 5 secs
        void OnDealsAreEnding();

        // this deals single card changes
        void OnDealCardUpdated(int idx, ShopCard card);
    }

    #endregion

    public void SetupDeals(golf.shop_cards serverData)
    {
        dealsEndsAtGameTime = TimeManager.time + serverData.seconds_remaining;

        thisDealCards = new List<ShopCard>();
        for (int i = 0; i < serverData.cards.Count; i++)
        {
            ShopCard newCard = new ShopCard();

            newCard.serverData = serverData.cards[i];
            // The session purchase count starts at zero for every new deal set.
            newCard.boughtInThisSession = 0;

            thisDealCards.Add(newCard);
        }

        // Rearms the ending signal for the new deal set.
        dealIsEndingSignalled = false;

        if (allListeners != null)
        {
            for (int k = 0; k < allListeners.Count; k++)
            {
                allListeners[k].OnDealsChanged();
            }
        }
    }

    public void Subscribe(IDealsListener listener)
    {
        if (allListeners == null)
        {
            allListeners = new List<IDealsListener>();
        }

        // Duplicate subscriptions are ignored, so each listener gets one callback per event.
        if (!allListeners.Contains(listener))
        {
            allListeners.Add(listener);
        }
    }

    public void Unsubscribe(IDealsListener listener)
    {
        if (allListeners == null)
        {
            allListeners = new List<IDealsListener>();
        }

        if (allListeners.Contains(listener))
        {
            allListeners.Remove(listener);
        }
    }

    public float GetThisDealRemainingTime()
    {
        if (thisDealCards == null)
        {
            return -1;
        }

        return dealsEndsAtGameTime - TimeManager.time;
    }

    public bool GetThisDealIsEndingIn5Secs()
    {
        if (thisDealCards == null)
        {
            return false;
        }

        float remainingTime = dealsEndsAtGameTime - TimeManager.time;
        // Also true once the deal has expired, because the remaining time is then negative.
        bool result = remainingTime < 5f;

        return result;
    }

    public int GetThisDealNumberOfCards()
    {
        if (thisDealCards == null)
        {
            return 0;
        }

        return thisDealCards.Count;
    }

    public ShopCard GetThisDealCard(int cardNumber)
    {
        if (thisDealCards != null && thisDealCards.Count > cardNumber)
        {
            return thisDealCards[cardNumber];
        }

        return null;
    }

    /// <summary>
    /// Returns silently when there is no deal, when idx is past the cards or past DEALS_NAMES, or
    /// when the card can't be bought.
    /// </summary>
    public void BuyDealCardRequest(int idx, Club club)
    {
        if (thisDealCards == null || thisDealCards.Count <= idx || DEALS_NAMES.Length <= idx)
        {
            return;
        }

        ShopCard requiredCard = thisDealCards[idx];

        if (!requiredCard.GetCanBeBought())
        {
            return;
        }

        // Requests one unit of the deal named for this index, then applies the result locally
        // right away through SimulateDealSuccesful.
        Manager<SoftPurchasesManager>.Instance.RequestSoftPurchase(DEALS_NAMES[idx], 1, true);
        this.SimulateDealSuccesful(DEALS_NAMES[idx], club);
    }

    void SimulateDealSuccesful(string purchase_id, Club club)
    {
        Club product_club = club;
        if (product_club != null)
        {
            // Adds one to the club's quantity and keeps its level with a floor of 1, e.g. level 0
            // with quantity 2 becomes level 1 with quantity 3.
            Manager<ClubsManager>.Get().UpdateClubQuantity(product_club.ID, Mathf.Max(product_club.Level, 1), product_club.Quantity + 1);
        }

        BoughtResult(purchase_id);
    }

    /// <summary>
    /// Only checks that the id is one of DEALS_NAMES and does not look at whether the card was
    /// actually bought.
    /// </summary>
    public bool IsDealBought(string purchase_id)
    {
        for (int i = 0; i < DEALS_NAMES.Length; i++)
        {
            if (DEALS_NAMES[i].Equals(purchase_id))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Maps the purchase id to its card index, e.g. deal_premium to 1, and records the buy; returns
    /// false for unknown ids.
    /// </summary>
    public bool BoughtResult(string purchase_id)
    {
        for (int i = 0; i < DEALS_NAMES.Length; i++)
        {
            if (DEALS_NAMES[i].Equals(purchase_id))
            {
                CardBoughtUpdate(i);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Notifies listeners for each deal card whose product id resolves, through ClubsManager, to a
    /// club that compares equal with == to the given one.
    /// </summary>
    public void RequestCardUpdate(Club club)
    {
        if (thisDealCards == null)
        {
            return;
        }

        for (int i = 0; i < thisDealCards.Count; i++)
        {
            ShopCard dealCard = thisDealCards[i];
            Club dealClub = Manager<ClubsManager>.Get().GetClub(dealCard.GetProductId());

            if (allListeners != null && club == dealClub)
            {
                for (int k = 0; k < allListeners.Count; k++)
                {
                    allListeners[k].OnDealCardUpdated(i, dealCard);
                }
            }
        }
    }

    /// <summary>
    /// Sends OnDealCardUpdated for every card so that listeners can refresh all slots.
    /// </summary>
    public void RequestAllCardUpdate()
    {
        if (thisDealCards == null)
        {
            return;
        }

        for (int i = 0; i < thisDealCards.Count; i++)
        {
            ShopCard dealCard = thisDealCards[i];

            if (allListeners != null)
            {
                for (int k = 0; k < allListeners.Count; k++)
                {
                    allListeners[k].OnDealCardUpdated(i, dealCard);
                }
            }
        }
    }

    void CardBoughtUpdate(int idx)
    {
        if (thisDealCards == null || thisDealCards.Count <= idx)
        {
            return;
        }

        ShopCard changedCard = thisDealCards[idx];
        // Counts purchases made in this session; the count resets only when SetupDeals builds new
        // cards.
        changedCard.boughtInThisSession++;

        if (allListeners != null)
        {
            for (int k = 0; k < allListeners.Count; k++)
            {
                allListeners[k].OnDealCardUpdated(idx, changedCard);
            }
        }
    }

    /// <summary>
    /// Polls every frame until the ending signal has been sent for this deal set.
    /// </summary>
    void Update()
    {
        if (thisDealCards == null || dealIsEndingSignalled)
        {
            return;
        }

        bool isDealIsEnding = GetThisDealIsEndingIn5Secs();
        if (isDealIsEnding)
        {
            if (allListeners != null)
            {
                for (int k = 0; k < allListeners.Count; k++)
                {
                    allListeners[k].OnDealsAreEnding();
                }
            }

            dealIsEndingSignalled = true;
        }
    }

    #endregion
}
