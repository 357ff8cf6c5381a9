/*
 * Gathers analytics events from gameplay, shop, social, consent, tutorial and ad flows and sends
 * each one through GolfGoliath.Instance.PostEvent, under a fixed event name with parameters built
 * by ParametersBuilder. Simple events are posted as soon as their callback runs. Other events
 * build up in the per-topic data objects held as fields: enter/exit or begin/end callbacks fill
 * them, post them and then clear them, so callers must pair those calls. Page names are read from
 * UIStateDetector when each call is made. Some flows share state: starting matchmaking resets the
 * match record, the chest page and the Clubs customization tab both feed the upgrade list, and a
 * shop-visit event may wait until a bag purchase result arrives.
 */
using GolfAnalyticsUtils;
using GolfAnalyticsUtils.EventsData;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class GolfAnalytics : Manager<GolfAnalytics>
{
    /// <summary>
    /// Becomes true in OnUdpConnectionStarted and nothing in this class sets it back, so once any
    /// UDP connection has started, every later client_match event reports UDP.
    /// </summary>
    bool isConnectedWithUdp = false;
    ChestOpeningData chestOpening = new ChestOpeningData();
    CustomizationData customization = new CustomizationData();
    MatchData match = new MatchData();
    MatchMakingData matchmaking = new MatchMakingData();
    /// <summary>
    /// Set when the login incentivization is shown. While it is true, the next click or dismiss
    /// posts no incentivization event. Either of those calls, or OnLoginPopupClosed, clears it
    /// again.
    /// </summary>
    bool shouldSkipLoginIncentivizationEvent = false;
    PrivacyPolicyData privacyPolicy = new PrivacyPolicyData();
    ShopVisitData shopVisit = new ShopVisitData();
    TutorialData tutorialData = new TutorialData();
    UpgradableItemsData upgradableItems = new UpgradableItemsData();
    FreeItemsData freeItems = new FreeItemsData();
    GiftActionData giftActionData = new GiftActionData();

    public static GolfAnalytics Instance
    {
        get { return Get(); }
    }

    string CurrentPage
    {
        get { return UIStateDetector.Instance.CurrentPage; }
    }

    string OriginPage
    {
        get { return UIStateDetector.Instance.PreviousPage; }
    }

    static bool IsInterruptingGameplayTutorial
    {
        get
        {
            // True only while the game is in one of the four playing states, the tutorial is in
            // MatchWithBotFirstGameplay and that state is not yet done. Disconnect and abort
            // handling use it to decide whether to post the tutorial event early.
            var isInGameplayState = GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingTutorial
                                 || GameManager.Instance.CurrentGameState == GameState.GameStateTypes.Playing
                                 || GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush
                                 || GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard;
            var isFirstGameplayTutorialState = TutorialManager.Instance.IsInState(typeof(MatchWithBotFirstGameplay));
            var firstGameplayTutorialCompleted = TutorialManager.Instance.GetStateDone(typeof(MatchWithBotFirstGameplay));

            return isInGameplayState && isFirstGameplayTutorialState && !firstGameplayTutorialCompleted;
        }
    }

    /// <summary>
    /// Snapshot of GolfVideoAds progress taken by OnVideoAdsProgressiveAction. OnVideoAdsWatched
    /// reads it later, so the snapshot must be taken before the watched callback runs.
    /// </summary>
    public int ProgressiveVideoAdsStep { get; private set; }

    private void Awake()
    {
        base.Awake();

        // When this manager sits under a parent, the whole parent object survives scene loads;
        // otherwise only its own object does.
        if (transform.parent != null)
        {
            DontDestroyOnLoad(transform.parent.gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    private void Start()
    {
        // Lets freeItems record rewards that become ready, separately from the popup enter and
        // exit calls.
        FreeCoinsDataHandler.Instance.OnRewardReadyListeners += freeItems.OnRewardReady;
    }

    public void OnSessionStateReceived()
    {
        GolfGoliath.Instance.SetUserId(PlayerData.Instance.Id);
        GolfGoliath.Instance.SetSessionId(PlayerData.Instance.SessionId.ToString());

        GolfGoliath.Instance.SendClientInit();
    }

    public void OnOpenChestPageEnter()
    {
        // Each chest page visit starts with empty chest and upgrade records.
        chestOpening.Clear();
        upgradableItems.Clear();
    }

    public void OnChestOpened(BoxCategory chestCategory, List<BoxItem> chestItems)
    {
        // Only common, premium and vip chests are tracked; any other category returns without
        // touching chestOpening.
        bool shouldTrackChestOpening = (chestCategory == BoxCategory.common)
                                    || (chestCategory == BoxCategory.premium)
                                    || (chestCategory == BoxCategory.vip);

        if (!shouldTrackChestOpening)
        {
            return;
        }

        // Recorded items stay in chestOpening until the page exits, where they feed the
        // proposed-upgrade scan.
        chestOpening.OnOpened(OriginPage, chestCategory, chestItems);

        GolfGoliath.Instance.PostEvent("chest", ParametersBuilder.Chest(chestOpening));
    }

    public void OnOpenChestPageExit()
    {
        // Must run before chestOpening.Clear, because it reads chestOpening.Items to find club
        // cards.
        TrackProposedUpgradesInOpenChestPage();

        chestOpening.Clear();
    }

    public void OnFacebookLogin(bool isLoggedIn)
    {
        if (!isLoggedIn)
        {
            return;
        }

        // Only a successful login posts; a failed login returns without any event.
        GolfGoliath.Instance.PostEvent("facebook_login", ParametersBuilder.FacebookLogin(OriginPage));
    }

    public void OnFriendsListReceived(int numFriends)
    {
        GolfGoliath.Instance.PostEvent("facebook_details", ParametersBuilder.FacebookDetails(numFriends));
    }

    public void OnFacebookInviteSent(int countFriends)
    {
        GolfGoliath.Instance.PostEvent("invite_sent", ParametersBuilder.InviteSent_Facebook(countFriends));
    }

    public void OnWhatsappInviteSent()
    {
        GolfGoliath.Instance.PostEvent("invite_sent", ParametersBuilder.InviteSent_Whatsapp());
    }

    public void OnLoginIncentivizationShown()
    {
        shouldSkipLoginIncentivizationEvent = true;
    }

    public void OnLoginPopupClosed()
    {
        shouldSkipLoginIncentivizationEvent = false;
    }

    public void OnLoginIncentivizationClick()
    {
        if (!shouldSkipLoginIncentivizationEvent)
        {
            // Posts a click with isIncentivized true unless the flag is set. The flag is then
            // reset either way, so only the first click after an incentivization is suppressed.
            GolfGoliath.Instance.PostEvent("incentivization", ParametersBuilder.Incentivization_Login(isIncentivized: true));
        }

        shouldSkipLoginIncentivizationEvent = false;
    }

    public void OnLoginIncentivizationDismiss()
    {
        if (!shouldSkipLoginIncentivizationEvent)
        {
            GolfGoliath.Instance.PostEvent("incentivization", ParametersBuilder.Incentivization_Login(isIncentivized: false));
        }

        shouldSkipLoginIncentivizationEvent = false;
    }

    public void OnAchievementCompleted(string achievementId, int rewardAmount, bool isHardCurrency)
    {
        GolfGoliath.Instance.PostEvent("achievement", ParametersBuilder.AchievementCompleted(achievementId, rewardAmount, isHardCurrency));
    }

    public void OnAchievementCollected(string achievementId, int rewardAmount, bool isHardCurrency)
    {
        GolfGoliath.Instance.PostEvent("achievement", ParametersBuilder.AchievementCollected(achievementId, rewardAmount, isHardCurrency));
    }

    public void OnFreeItemsPopupEnter()
    {
        // Records the origin page when the popup opens. Coins, chests and progressive ads
        // collected while it is open add to the same record until exit.
        freeItems.OnEnter(OriginPage);
    }

    public void OnFreeItemsPopupExit()
    {
        // Progressive states are copied from the live popup before posting, so this must run while
        // UIFreeCoinsPopup is still available. freeItems is cleared after the event so the next
        // visit starts empty.
        freeItems.SetProgressivesStates(UIManager.Instance.Get<UIFreeCoinsPopup>().GetAllProgressives());

        GolfGoliath.Instance.PostEvent("free_items", ParametersBuilder.FreeItems(freeItems));

        freeItems.Clear();
    }

    public void OnFreeCoinsCollected(int coinsAmount)
    {
        freeItems.OnFreeCoinsCollected(coinsAmount);
    }

    public void OnFreeChestCollected()
    {
        freeItems.OnFreeChestCollected();
    }

    public void OnGdprPrivacyPolicyLink()
    {
        // Every consent handler follows the same pattern: set the step fields, post one
        // privacy_policy_consent event, then clear, so the next event carries no leftover
        // ClickResult.
        privacyPolicy.OnPrivacyPolicyLink();

        GolfGoliath.Instance.PostEvent("privacy_policy_consent", ParametersBuilder.PrivacyPolicyConsent(privacyPolicy));

        privacyPolicy.Clear();
    }

    public void OnGdprPrivacyPolicyPopupSeen()
    {
        privacyPolicy.OnPrivacyPolicySeen();

        GolfGoliath.Instance.PostEvent("privacy_policy_consent", ParametersBuilder.PrivacyPolicyConsent(privacyPolicy));

        privacyPolicy.Clear();
    }

    public void OnGdprPrivacyPolicyAdPermission(bool adConsentIsGiven)
    {
        privacyPolicy.OnPrivacyPolicyAdPermission(adConsentIsGiven);

        GolfGoliath.Instance.PostEvent("privacy_policy_consent", ParametersBuilder.PrivacyPolicyConsent(privacyPolicy));

        privacyPolicy.Clear();
    }

    public void OnGdprOptionsTargetedAdsAllowed()
    {
        privacyPolicy.OnGdprOptionsTargetedAdsAllowed();

        GolfGoliath.Instance.PostEvent("privacy_policy_consent", ParametersBuilder.PrivacyPolicyConsent(privacyPolicy));

        privacyPolicy.Clear();
    }

    public void OnUserSawTargetedAdsPopup(bool isRevokingConsent)
    {
        privacyPolicy.OnUserSawTargetedAdsPopup(isRevokingConsent);

        GolfGoliath.Instance.PostEvent("privacy_policy_consent", ParametersBuilder.PrivacyPolicyConsent(privacyPolicy));

        privacyPolicy.Clear();
    }

    public void OnAdConsentPopupChoice(bool isRevokingConsent, bool adConsentIsGiven)
    {
        privacyPolicy.OnAdConsentPopupChoice(isRevokingConsent, adConsentIsGiven);

        GolfGoliath.Instance.PostEvent("privacy_policy_consent", ParametersBuilder.PrivacyPolicyConsent(privacyPolicy));

        privacyPolicy.Clear();
    }

    public void OnInAppPurchaseEventId(ulong eventId)
    {
        // Only records the id; it is sent with the next shop_visit event.
        shopVisit.OnInAppPurchaseEventId(eventId);
    }

    public void OnVirtualPurchase(golf.purchase_product_result data)
    {
        // Scans the product updates, skipping null entries, and stops at the first product that
        // ProductIsBag reports as a bag. The virtual purchase id is recorded in every case, but a
        // visit is posted here only for a bag; this is how a shop exit deferred by
        // IsPurchasingChestFromShop gets its event.
        bool isBagOpening = false;
        for (int i = 0; i < data.product_updates.Count; ++i)
        {
            var update = data.product_updates[i];
            if (update == null)
            {
                continue;
            }

            isBagOpening |= ProductIdsMapper.ProductIsBag(update.product_id);
            if (isBagOpening)
            {
                break;
            }
        }
        shopVisit.OnVirtualPurchaseEventId(data.virtual_purchase_event_id);

        if (isBagOpening)
        {
            TriggerShopVisitEvent();
        }
    }

    public void OnVideoAdsProgressiveAction()
    {
        ProgressiveVideoAdsStep = GolfVideoAds.Instance.ProgressiveVideoAdsProgress;
    }

    public void OnVideoAdsSuggestionClosed(string adPlacement)
    {
        TrackVideoAds(adPlacement, action: "skip", result: "none");
    }

    public void OnVideoAdsSuggestionUserPurchase(string adPlacement)
    {
    }

    public void OnVideoAdsWatched(string adPlacement, string result)
    {
        // For the progressive placement, freeItems receives the stored step minus one; for
        // example, a stored step of 3 is reported as 2. Other placements skip this.
        if (adPlacement.Equals(golf.video_ads_response.placement_id.progressive.ToString()))
        {
            freeItems.OnProgressiveVideoAdWatched(ProgressiveVideoAdsStep - 1);
        }

        TrackVideoAds(adPlacement, action: "watch", result: result);
    }

    void TrackVideoAds(string adPlacement, string action, string result)
    {
        GolfGoliath.Instance.PostEvent("video_ads", ParametersBuilder.VideoAds(adPlacement, action, result));
    }

    public void OnTutorialFirstGamePlayShot(bool hasScored)
    {
        // Scoring shots are ignored; each missed shot adds one wrong shot.
        if (hasScored)
        {
            return;
        }

        tutorialData.OnWrongShot();
    }

    public void OnTutorialStateDone()
    {
        // StateType is read from TutorialManager at post time. tutorialData is then cleared, so
        // wrong shots, payment and result are counted per tutorial state.
        tutorialData.StateType = TutorialManager.Instance.GetTutorialStateType();

        GolfGoliath.Instance.PostEvent("tutorial", ParametersBuilder.Tutorial(tutorialData));

        tutorialData.Clear();
    }

    public void OnTutorialTimedBagPayToOpen()
    {
        tutorialData.OnPayedToOpen();
    }

    public void OnDisconnetingFromServer()
    {
        // Outside the unfinished first gameplay tutorial, a disconnect records nothing.
        if (IsInterruptingGameplayTutorial)
        {
            tutorialData.OnConnectionLost();

            OnTutorialStateDone();
        }
    }

    public void OnSocialPageEnter()
    {
        giftActionData.Clear();
        giftActionData.RefreshInboxCounters();
    }

    public void OnSocialPageExit()
    {
        // The no-action event is posted before clearing, because its check needs this visit's
        // recorded actions.
        PostGiftEventOnNoAction();

        giftActionData.Clear();
        giftActionData.RefreshInboxCounters();
    }

    public void OnSocialPageTabOpened(UISocialPage.SocialTabs tab)
    {
        giftActionData.SetLastSocialPageTab(tab);
    }

    public void OnGiftActionBegin()
    {
        giftActionData.Clear();
        giftActionData.RefreshInboxCounters();
    }

    public void OnAcceptingGift(bool isFreeGift, uint amount)
    {
        // Narrows the uint to int by capping it; for example, 3,000,000,000 becomes 2,147,483,647,
        // while values up to int.MaxValue pass through unchanged.
        int clampedAmount = (amount > int.MaxValue) ? int.MaxValue : (int)amount;

        if (isFreeGift)
        {
            giftActionData.OnAcceptingFreeGift(clampedAmount);
        }
        else
        {
            giftActionData.OnAcceptingGift(clampedAmount);
        }
    }

    public void OnRequestingGifts(int numGifts)
    {
        giftActionData.OnRequestingGifts(numGifts);
    }

    public void OnSendingGifts(int numGifts)
    {
        giftActionData.OnSendingGifts(numGifts);
    }

    public void OnAcceptingRequests(int numGifts)
    {
        giftActionData.OnAcceptingRequests(numGifts);
    }

    public void OnGiftActionEnd()
    {
        // Posts one gift_action event per kind of action recorded since OnGiftActionBegin, so a
        // session with both sending and requesting yields two events. The no-action event follows
        // only if nothing was recorded. The data is not cleared here; the next begin or social
        // page entry clears it.
        if (giftActionData.HasAction_AcceptingFree)
        {
            GolfGoliath.Instance.PostEvent("gift_action", ParametersBuilder.GiftAction_AcceptingFree(giftActionData));
        }

        if (giftActionData.HasAction_AcceptingFromFriends)
        {
            GolfGoliath.Instance.PostEvent("gift_action", ParametersBuilder.GiftAction_AcceptingFromFriends(giftActionData));
        }

        if (giftActionData.HasAction_AcceptingRequests)
        {
            GolfGoliath.Instance.PostEvent("gift_action", ParametersBuilder.GiftAction_AcceptingRequests(giftActionData));
        }

        if (giftActionData.HasAction_Requesting)
        {
            GolfGoliath.Instance.PostEvent("gift_action", ParametersBuilder.GiftAction_Requesting(giftActionData));
        }

        if (giftActionData.HasAction_Sending)
        {
            GolfGoliath.Instance.PostEvent("gift_action", ParametersBuilder.GiftAction_Sending(giftActionData));
        }

        PostGiftEventOnNoAction();

        giftActionData.RefreshInboxCounters();
    }

    void PostGiftEventOnNoAction()
    {
        if (giftActionData.HasNoAction)
        {
            GolfGoliath.Instance.PostEvent("gift_action", ParametersBuilder.GiftAction_None(giftActionData));
        }
    }

    public void OnGameAborted()
    {
        // The result is set to Quit even outside the tutorial, but the event is posted only when
        // the first gameplay tutorial is interrupted.
        tutorialData.OnGameAborted();

        if (IsInterruptingGameplayTutorial)
        {
            OnTutorialStateDone();
        }
    }

    public void OnGameEnded()
    {
        bool wasFirstInRank = false;
        // Missing match results count as not first, so the tutorial result becomes Lose.
        if (GameManager.Instance.LastMatchResults != null)
        {
            wasFirstInRank = GameManager.Instance.LastMatchResults.PlayerRank == 1;
        }

        tutorialData.OnGameEnded(wasFirstInRank);

        GolfGoliath.Instance.PostEvent("client_match", ParametersBuilder.Match(match, isConnectedWithUdp));
    }

    void TrackProposedUpgradesInClubsCustomization()
    {
        // Every club that can level up is added as a proposed upgrade, then TryTrackUpgrade runs
        // and leaves the list empty.
        upgradableItems.Clear();

        List<Club> clubs = ClubsManager.Instance.GetClubList();
        for (int i = 0; i < clubs.Count; i++)
        {
            TryAddProposedClubToUpdgradableItems(clubs[i]);
        }

        TryTrackUpgrade();
    }

    void TrackProposedUpgradesInOpenChestPage()
    {
        upgradableItems.Clear();

        List<ChestOpeningData.ChestOpeningItem> items = chestOpening.Items;
        for (int i = 0; i < items.Count; i++)
        {
            ChestOpeningData.ChestOpeningItem item = items[i];
            // Only club card items name a club; other item types are skipped.
            if (item.Type != BoxItem.BoxItemType.clubQuantity)
            {
                continue;
            }

            Club club = ClubsManager.Instance.GetClub(item.ItemId);
            TryAddProposedClubToUpdgradableItems(club);
        }

        TryTrackUpgrade();
    }

    public void OnShopDealDescriptionExit(Club club)
    {
        // A null club is ignored and leaves the upgrade list as it was.
        if (club == null)
        {
            return;
        }

        upgradableItems.Clear();
        TryAddProposedClubToUpdgradableItems(club);
        TryTrackUpgrade();
    }

    public void OnClubUpgradeRequested(Club club)
    {
        upgradableItems.Clear();

        // Records the requested club as purchased, passing club.Quantity as the experience value.
        upgradableItems.Add(UpgradeData.CreatePurchased(club.ID, club.Level, club.Quantity));
        TryTrackUpgrade();
    }

    void TryAddProposedClubToUpdgradableItems(Club club)
    {
        // Only clubs that can level up are added; UpgradableItemsData ignores a second entry with
        // the same id.
        if (club.CanLevelUp())
        {
            upgradableItems.Add(UpgradeData.CreateProposed(club.ID, club.Level, club.Quantity));
        }
    }

    void TryTrackUpgrade()
    {
        // Leaves upgradableItems empty after every call.
        if (upgradableItems.HasAny)
        {
        }

        upgradableItems.Clear();
    }

    public void OnPromoPopupDismissed(string promoSystemId, string promoId)
    {
        // Offer events report CurrentPage as their page, not OriginPage.
        GolfGoliath.Instance.PostEvent("offer", ParametersBuilder.Offer(promoSystemId, promoId, CurrentPage, isDismissal: true, isSuccess: false));
    }

    public void OnPromoPurchaseFinished(string promoSystemId, string promoId, bool success)
    {
        GolfGoliath.Instance.PostEvent("offer", ParametersBuilder.Offer(promoSystemId, promoId, CurrentPage, isDismissal: false, isSuccess: success));
    }

    public void OnPomPrizeRedeemed(string promoId)
    {
        GolfGoliath.Instance.PostEvent("prize_redeemed", ParametersBuilder.PomPrizeRedeemed(promoId));
    }

    public void OnNextHoleAssigned()
    {
        // Hole names are lowercased. When there is no current hole nothing is recorded, and later
        // shots go to the previously assigned hole, if there is one.
        if (GameManager.Instance.ThePlayer.CurrentHole != null)
        {
            match.OnNextHole(GameManager.Instance.ThePlayer.CurrentHole.name.ToLower());
        }
    }

    public void OnMatchShot()
    {
        match.OnShot();
    }

    public void OnHoleReached()
    {
        match.OnHoleReached();
    }

    public void OnCustomizationEnter(UICustomizationTabsPage.CustomizationTabs currentTab)
    {
        OnEnteringCustomizationFromPlacement(CurrentPage, currentTab);
    }

    public void OnCustomizationTabChange(UICustomizationTabsPage.CustomizationTabs currentTab)
    {
        // Switching tabs first closes the open tab, posting its customization event, and then
        // starts a fresh record for the new tab.
        if (customization.IsInCustomization)
        {
            OnCustomizationExit();
        }
        OnEnteringCustomizationFromPlacement(CurrentPage, currentTab);
    }

    void OnEnteringCustomizationFromPlacement(string placement, UICustomizationTabsPage.CustomizationTabs currentTab)
    {
        customization.Clear();
        customization.OnEnter(placement, currentTab);
    }

    public void OnCustomizationExit()
    {
        // Read before OnExit and Clear so the Clubs check below uses the tab that was closed.
        UICustomizationTabsPage.CustomizationTabs tabClosed = customization.CurrentTab;

        customization.OnExit();

        GolfGoliath.Instance.PostEvent("character_customisation", ParametersBuilder.Customization(customization));

        customization.Clear();

        if (tabClosed == UICustomizationTabsPage.CustomizationTabs.Clubs)
        {
            // Leaving the Clubs tab also evaluates proposed club upgrades.
            TrackProposedUpgradesInClubsCustomization();
        }
    }

    public void OnFacebookRewardPopupShown()
    {
        // Posts only when a referral prize exists with at least one friend and a positive total
        // reward.
        if (PlayerData.Instance == null || PlayerData.Instance.FacebookReferralPrize == null)
        {
            return;
        }

        int numFriends = PlayerData.Instance.FacebookReferralPrize.RewardInfos.Count;
        int totalRewardAmount = PlayerData.Instance.FacebookReferralPrize.TotalReward;
        if (numFriends > 0 && totalRewardAmount > 0)
        {
            GolfGoliath.Instance.PostEvent("invite_accepted", ParametersBuilder.FacebookInviteAccepted(numFriends, totalRewardAmount));
        }
    }

    public void OnShopEnter()
    {
        // Starts a new visit record, dropping any unposted previous one, with the origin page and
        // the section the shop opened on.
        shopVisit.OnShopEnter(OriginPage, UIShopPopup.SectionShownAtStartup);
    }

    public void IsPurchasingChestFromShop()
    {
        shopVisit.OnWaitingForChestPurchase();
    }

    public void OnShopExit()
    {
        // While a chest purchase is pending, exiting posts nothing; OnVirtualPurchase posts the
        // visit once a bag purchase result arrives.
        if (!shopVisit.IsWaitingForChestPurchaseResponse)
        {
            TriggerShopVisitEvent();
        }
    }

    void TriggerShopVisitEvent()
    {
        // Duration is measured at posting time, so for a deferred visit it runs until the purchase
        // result.
        shopVisit.OnShopExit();
        GolfGoliath.Instance.PostEvent("shop_visit", ParametersBuilder.ShopVisit(shopVisit));
        shopVisit.Clear();
    }

    public void OnMatchMakingStart()
    {
        // Starting matchmaking also resets the match record, so holes from a previous game are
        // dropped.
        matchmaking.Clear();
        matchmaking.OnMatchMakingStart(OriginPage);

        match.Clear();
    }

    public void OnGameStartingReceived(string matchId)
    {
        // matchmaking keeps the first match id it receives, while match restarts its hole list
        // under this id.
        matchmaking.SetMatchId(matchId);
        match.OnGameStarting(matchId);
    }

    public void OnMatchMakingTimeOut()
    {
        matchmaking.SetResult(MatchMakingData.Result.TimeOut);
    }

    public void OnMatchMakingQuit()
    {
        matchmaking.SetResult(MatchMakingData.Result.Quit);
    }

    public void OnMatchMakingEnd()
    {
        matchmaking.OnMatchMakingEnd();

        GolfGoliath.Instance.PostEvent("match_making_result", ParametersBuilder.MatchMaking(matchmaking));
    }

    public void OnFriendStatusNotification(FriendStatusNotificationInteraction interaction, bool isComingFromRemoteNotification)
    {
        GolfGoliath.Instance.PostEvent("friends_status_notifications", ParametersBuilder.FriendsStatusNotification(interaction, isComingFromRemoteNotification));
    }

    public void OnInviteSentFromFriendOnlineNotification()
    {
        GolfGoliath.Instance.PostEvent("room_invite", ParametersBuilder.RoomInvite_Sender("friend_online_notification"));
    }

    public void OnInviteSentFromFriendsScroller(bool isFirstInvitation)
    {
        // The first invitation counts as sent from the social page; later ones count as sent from
        // the room page.
        var placement = "social_page";
        if (!isFirstInvitation)
        {
            placement = "room_page";
        }

        GolfGoliath.Instance.PostEvent("room_invite", ParametersBuilder.RoomInvite_Sender(placement));
    }

    public void OnRoomInviteNotificationInteraction(RoomInviteNotificationInteraction interaction, bool isPostponed)
    {
        GolfGoliath.Instance.PostEvent("room_invite", ParametersBuilder.RoomInvite_Receiver(interaction, isPostponed));
    }

    public void OnUdpConnectionStarted()
    {
        isConnectedWithUdp = true;
    }

    /// <summary>
    /// Calls to Log are removed at compile time unless UNITY_EDITOR or MIT_DEBUG is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    [Conditional("MIT_DEBUG")]
    static void Log(string logStr)
    {
    }
}
