/*
 * Analytics event identifiers held as string constants, so every call site uses the same event
 * name. The string value, not the constant's name, is the identifier, and several constants differ
 * from their strings (Match is "client_match", MatchMaking is "match_making_result").
 */
namespace GolfAnalyticsUtils
{
    public static class EventsIds
    {
        /// <summary>
        /// These are const, so other assemblies copy the string in at compile time and must be
        /// rebuilt after a value changes.
        /// </summary>
        public const string Achievement = "achievement";
        public const string Chest = "chest";
        public const string Customization = "character_customisation";
        public const string FacebookDetails = "facebook_details";
        public const string FacebookInviteAccepted = "invite_accepted";
        public const string FacebookInviteSent = "invite_sent";
        public const string FacebookLogin = "facebook_login";
        public const string FreeItems = "free_items";
        public const string FriendsStatusNotification = "friends_status_notifications";
        public const string GiftAction = "gift_action";
        public const string Incentivization = "incentivization";
        /// <summary>
        /// Has the same string as FacebookInviteSent, so either constant yields one identical event
        /// id.
        /// </summary>
        public const string InviteSent = "invite_sent";
        public const string MatchMaking = "match_making_result";
        public const string Match = "client_match";
        public const string Offer = "offer";
        public const string PrivacyPolicyConsent = "privacy_policy_consent";
        public const string RoomInvite = "room_invite";
        public const string ShopVisit = "shop_visit";
        public const string Tutorial = "tutorial";
        public const string Upgrade = "upgrade";
        public const string VideoAds = "video_ads";
        public const string PrizeRedeemed = "prize_redeemed";
    }
}
