using System.Collections.Generic;
using GolfAnalyticsUtils.EventsData;

namespace GolfAnalyticsUtils
{
    /// <summary>
    /// The values of each analytics event, by name, from what the game tracked for it.
    /// </summary>
    public static class ParametersBuilder
    {
        public static Dictionary<string, object> Chest(ChestOpeningData data)
        {
            List<string> quantities = new List<string>();
            List<string> types = new List<string>();
            foreach (ChestOpeningData.ChestOpeningItem item in data.Items)
            {
                quantities.Add(item.Quantity.ToString());
                types.Add(Name(item.Type));
            }

            return new Dictionary<string, object>
            {
                { "placement", data.Placement },
                { "chest_category", Name(data.ChestCategory) },
                { "item_ids", string.Join(",", data.GetItemIds()) },
                { "item_quantities", string.Join(",", quantities) },
                { "item_types", string.Join(",", types) }
            };
        }

        public static Dictionary<string, object> FacebookLogin(string placement)
        {
            return new Dictionary<string, object> { { "placement", placement } };
        }

        public static Dictionary<string, object> FacebookDetails(int numFriends)
        {
            return new Dictionary<string, object> { { "num_friends", numFriends } };
        }

        public static Dictionary<string, object> FacebookInviteAccepted(int numFriends, int totalRewardAmount)
        {
            return new Dictionary<string, object>
            {
                { "num_friends", numFriends },
                { "reward_amount", totalRewardAmount }
            };
        }

        public static Dictionary<string, object> InviteSent_Facebook(int numFriends)
        {
            return new Dictionary<string, object>
            {
                { "channel", "facebook" },
                { "num_invites", numFriends }
            };
        }

        public static Dictionary<string, object> InviteSent_Whatsapp()
        {
            return new Dictionary<string, object>
            {
                { "channel", "whatsapp" },
                { "num_invites", 1 }
            };
        }

        public static Dictionary<string, object> Incentivization_Login(bool isIncentivized)
        {
            return new Dictionary<string, object>
            {
                { "type", "login" },
                { "result", isIncentivized ? "click" : "dismiss" }
            };
        }

        public static Dictionary<string, object> AchievementCompleted(string achievementId, int rewardAmount, bool isHardCurrency)
        {
            return Achievement("completed", achievementId, rewardAmount, isHardCurrency);
        }

        public static Dictionary<string, object> AchievementCollected(string achievementId, int rewardAmount, bool isHardCurrency)
        {
            return Achievement("collected", achievementId, rewardAmount, isHardCurrency);
        }

        static Dictionary<string, object> Achievement(string step, string achievementId, int rewardAmount, bool isHardCurrency)
        {
            return new Dictionary<string, object>
            {
                { "step", step },
                { "achievement_id", achievementId },
                { "reward_amount", rewardAmount },
                { "reward_currency", Currency(isHardCurrency) }
            };
        }

        public static Dictionary<string, object> FreeItems(FreeItemsData data)
        {
            List<string> progressives = new List<string>();
            foreach (KeyValuePair<int, FreeItemsData.ItemStatus> reward in data.ProgressiveRewards)
            {
                progressives.Add(reward.Key + ":" + Name(reward.Value));
            }

            return new Dictionary<string, object>
            {
                { "placement", data.Placement },
                { "free_coins", Name(data.FreeCoins) },
                { "free_coins_amount", data.FreeCoinsAmount },
                { "free_chest", Name(data.FreeChest) },
                { "progressive_rewards", string.Join(",", progressives) }
            };
        }

        public static Dictionary<string, object> PrivacyPolicyConsent(PrivacyPolicyData data)
        {
            return new Dictionary<string, object>
            {
                { "step", data.Step },
                { "context", data.Context },
                { "click_result", data.ClickResult }
            };
        }

        public static Dictionary<string, object> VideoAds(string placement, string action, string result)
        {
            return new Dictionary<string, object>
            {
                { "placement", placement },
                { "action", action },
                { "result", result }
            };
        }

        public static Dictionary<string, object> Tutorial(TutorialData data)
        {
            return new Dictionary<string, object>
            {
                { "step", data.StateType == null ? string.Empty : data.StateType.Name },
                { "result", Name(data.CurrentResult) },
                { "wrong_shots", data.WrongShots },
                { "user_paid", data.UserPaid }
            };
        }

        public static Dictionary<string, object> GiftAction_AcceptingFree(GiftActionData data)
        {
            return GiftAction("accept_free", data, data.NumAcceptedFreeGifts, data.AmountFreeGifts);
        }

        public static Dictionary<string, object> GiftAction_AcceptingFromFriends(GiftActionData data)
        {
            return GiftAction("accept_from_friends", data, data.NumAcceptedGifts, data.AmountFromFriends);
        }

        public static Dictionary<string, object> GiftAction_AcceptingRequests(GiftActionData data)
        {
            return GiftAction("accept_requests", data, data.NumAcceptedRequests, 0);
        }

        public static Dictionary<string, object> GiftAction_Requesting(GiftActionData data)
        {
            return GiftAction("request", data, data.NumRequestedGifts, 0);
        }

        public static Dictionary<string, object> GiftAction_Sending(GiftActionData data)
        {
            return GiftAction("send", data, data.NumGiftsSentSpontaneously, 0);
        }

        public static Dictionary<string, object> GiftAction_None(GiftActionData data)
        {
            return GiftAction("none", data, 0, 0);
        }

        static Dictionary<string, object> GiftAction(string action, GiftActionData data, int numGifts, int amount)
        {
            return new Dictionary<string, object>
            {
                { "action", action },
                { "num_gifts", numGifts },
                { "amount", amount },
                { "inbox_size", data.StartingInboxSize },
                { "social_tab", Name(data.LastSocialPageTab) }
            };
        }

        public static Dictionary<string, object> Match(MatchData data, bool isConnectedWithUdp)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "match_id", data.MatchId },
                { "connection", isConnectedWithUdp ? "udp" : "tcp" },
                { "num_holes", data.Holes.Count }
            };
            for (int i = 0; i < data.Holes.Count; i++)
            {
                string hole = "hole_" + (i + 1);
                parameters.Add(hole, data.Holes[i].Id);
                parameters.Add(hole + "_shots", data.Holes[i].NumShots);
                parameters.Add(hole + "_scored", data.Holes[i].DidScore);
            }
            return parameters;
        }

        public static Dictionary<string, object> MatchMaking(MatchMakingData data)
        {
            return new Dictionary<string, object>
            {
                { "match_id", data.MatchId },
                { "placement", data.Placement },
                { "duration", data.Duration },
                { "result", Name(data.CurrentResult) }
            };
        }

        public static Dictionary<string, object> Customization(CustomizationData data)
        {
            return new Dictionary<string, object>
            {
                { "placement", data.Placement },
                { "tab", Name(data.CurrentTab) },
                { "duration", data.Duration }
            };
        }

        public static Dictionary<string, object> ShopVisit(ShopVisitData data)
        {
            return new Dictionary<string, object>
            {
                { "origin", data.Origin },
                { "section_entry", data.SectionEntry },
                { "duration", data.Duration },
                { "inapp_purchase_event_ids", string.Join(",", data.InAppPurchaseEventIds) },
                { "virtual_purchase_event_ids", string.Join(",", data.VirtualPurchaseEventIds) }
            };
        }

        public static Dictionary<string, object> Offer(string promoSystemId, string promoId, string placement, bool isDismissal, bool isSuccess)
        {
            return new Dictionary<string, object>
            {
                { "promo_system_id", promoSystemId },
                { "promo_id", promoId },
                { "placement", placement },
                { "action", isDismissal ? "dismiss" : "purchase" },
                { "result", isDismissal ? "none" : (isSuccess ? "success" : "failure") }
            };
        }

        public static Dictionary<string, object> PomPrizeRedeemed(string promoId)
        {
            return new Dictionary<string, object> { { "promo_id", promoId } };
        }

        public static Dictionary<string, object> FriendsStatusNotification(FriendStatusNotificationInteraction interaction, bool isComingFromRemoteNotification)
        {
            return new Dictionary<string, object>
            {
                { "interaction", Name(interaction) },
                { "origin", isComingFromRemoteNotification ? "remote_notification" : "in_game" }
            };
        }

        public static Dictionary<string, object> RoomInvite_Sender(string placement)
        {
            return new Dictionary<string, object>
            {
                { "role", "sender" },
                { "placement", placement }
            };
        }

        public static Dictionary<string, object> RoomInvite_Receiver(RoomInviteNotificationInteraction interaction, bool isPostponed)
        {
            return new Dictionary<string, object>
            {
                { "role", "receiver" },
                { "interaction", Name(interaction) },
                { "is_postponed", isPostponed }
            };
        }

        static string Currency(bool isHardCurrency)
        {
            return isHardCurrency ? "hard" : "soft";
        }

        static string Name(object value)
        {
            return value.ToString().ToLowerInvariant();
        }
    }
}
