// Stand-in for the game's server: coin gifts and gift requests between Facebook friends (one a friend per cooldown), referral rewards, and a guest linked to Facebook.
using System;
using System.Collections.Generic;
using System.Linq;
using golf;

namespace GameServer
{
    public partial class Server
    {
        int GiftCooldown()
        {
            GameConfiguration.Row social = Config.List("socialConfig").FirstOrDefault();
            return social != null ? social.Int("giftCooldown", 86400) : 86400;
        }

        uint GiftAmount()
        {
            return (uint)Math.Max(1, Config.General("giftAmount", 100));
        }

        // Every action is answered (the client counts the answers); a gift accepted adds its coins
        [Reply(req.type_enum.gift_action_request)]
        void GiftAction(Session session, req request)
        {
            User user = session.User;
            gift_action data = request.gift_action_request_data;
            if (user == null || data == null)
            {
                return;
            }

            uint coins = 0;
            switch (data.type)
            {
                case gift_action_type.send_gift:
                case gift_action_type.send_gift_request:
                    SendGift(user, data, data.type == gift_action_type.send_gift_request);
                    break;
                case gift_action_type.consume_gift:
                    User.Gift gift = user.Gifts.Find(g => !g.IsRequest && g.Id == data.object_id)
                        ?? user.Gifts.Find(g => !g.IsRequest && data.other_party != null && g.FromUserId == data.other_party.user_id);
                    if (gift != null)
                    {
                        user.Gifts.Remove(gift);
                        coins = gift.Amount;
                        AddCurrency(user, false, (int)coins);
                    }
                    break;
                case gift_action_type.consume_gift_request:
                    user.Gifts.RemoveAll(g => g.IsRequest && g.Id == data.object_id);
                    break;
            }
            users.Save();
            Send(session, new req { type = req.type_enum.gift_action_response_request, gift_action_response_data = new gift_action_result { type = data.type } });
            if (coins > 0)
            {
                PushCurrencies(session, "gift", (int)coins, 0);
            }
        }

        // other_party names the friend by Facebook id (the app request's recipient); within the cooldown a second one is not delivered
        void SendGift(User user, gift_action data, bool isRequest)
        {
            string friendId = data.other_party != null ? data.other_party.user_id : string.Empty;
            User friend = users.FindByFacebookId(friendId) ?? users.FindById(friendId);
            if (friend == null || friend.Id == user.Id)
            {
                return;
            }
            Dictionary<string, long> sent = isRequest ? user.GiftRequestsSent : user.GiftsSent;
            long last;
            if (sent.TryGetValue(friend.Id, out last) && Now() - last < GiftCooldown())
            {
                return;
            }
            sent[friend.Id] = Now();

            friend.Gifts.RemoveAll(g => g.FromUserId == user.Id && g.IsRequest == isRequest);
            friend.Gifts.Add(new User.Gift { Id = data.object_id, FromUserId = user.Id, FromName = user.DisplayName, Amount = GiftAmount(), IsRequest = isRequest });

            Session friendSession = SessionOf(friend);
            if (friendSession != null)
            {
                string objectId = !isRequest && !string.IsNullOrEmpty(data.fb_request_id) ? data.fb_request_id : data.object_id;
                Send(friendSession, new req
                {
                    type = req.type_enum.gift_action_request,
                    gift_action_request_data = new gift_action
                    {
                        type = data.type,
                        object_id = objectId,
                        amount = GiftAmount(),
                        fb_request_id = data.fb_request_id,
                        other_party = new gifting_exchange_party { user_id = user.Id, display_name = user.DisplayName }
                    }
                });
            }
        }

        // The gifts waiting for the user, and the friends it gave or asked within the cooldown (ttl_next: seconds left)
        void FillGifts(session_state state, User user)
        {
            foreach (User.Gift gift in user.Gifts.FindAll(g => !g.IsRequest))
            {
                state.last_received_gifts.Add(new gifting_exchange { other_party = new gifting_exchange_party { user_id = gift.FromUserId, display_name = gift.FromName }, amount = gift.Amount });
            }
            state.last_sent_gifts.AddRange(GiftExchanges(user.GiftsSent));
            state.last_sent_gift_requests.AddRange(GiftExchanges(user.GiftRequestsSent));
        }

        List<gifting_exchange> GiftExchanges(Dictionary<string, long> sent)
        {
            List<gifting_exchange> exchanges = new List<gifting_exchange>();
            foreach (KeyValuePair<string, long> item in sent)
            {
                long left = GiftCooldown() - (Now() - item.Value);
                User friend = users.FindById(item.Key);
                if (left > 0 && friend != null)
                {
                    exchanges.Add(new gifting_exchange { other_party = new gifting_exchange_party { user_id = friend.Id, display_name = friend.DisplayName }, amount = GiftAmount(), ttl_next = left });
                }
            }
            return exchanges;
        }

        // The Facebook ids that invited the player: each inviter is rewarded once, shown at its next Facebook session
        [Reply(req.type_enum.REWARD_REFERRALS)]
        void RewardReferrals(Session session, req request)
        {
            User user = session.User;
            if (user == null || string.IsNullOrEmpty(user.FacebookId))
            {
                return;
            }
            int coins = Config.General("facebookReferralReward", 500);
            foreach (string facebookId in request.reward_facebook_referrals_data.Distinct())
            {
                User inviter = users.FindByFacebookId(facebookId);
                if (inviter == null || inviter.Id == user.Id || user.ReferrersRewarded.Contains(facebookId))
                {
                    continue;
                }
                user.ReferrersRewarded.Add(facebookId);
                AddCurrency(inviter, false, coins);
                inviter.ReferralRewardsToShow.Add(new User.ReferralReward { Coins = coins, UserId = user.Id, DisplayName = user.DisplayName });
            }
            users.Save();
        }

        // Links the Facebook user of the token to this session's guest, unless that Facebook user already has a player
        [Reply(req.type_enum.UPGRADE_GUEST)]
        void UpgradeGuest(Session session, req request)
        {
            User user = session.User;
            string token = request.upgrade_guest_data != null ? request.upgrade_guest_data.facebook_token : string.Empty;
            List<string> friends;
            string facebookId = ParseFacebookToken(token, out friends);
            bool success = user != null && IsFacebookToken(token) && facebookId != null
                && string.IsNullOrEmpty(user.FacebookId) && users.FindByFacebookId(facebookId) == null;
            if (success)
            {
                LinkFacebook(user, facebookId);
                user.FacebookFriends = friends;
                users.Save();
            }
            Console.WriteLine("session " + session.Id + ": upgrade guest " + success);
            Send(session, new req { type = req.type_enum.UPGRADE_GUEST, upgrade_guest_data = new upgrade_guest { success = success } });
        }
    }
}
