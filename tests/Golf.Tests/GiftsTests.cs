using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Xunit;

// Facebook login and gifts: the game as "alice", her friend bob a raw client of the same server.
public class GiftsTests
{
    [Fact]
    public void AGuestUpgradedToFacebookKeepsItsPlayerGetsTheBonusAndLogsOut()
    {
        using (GameRun run = new GameRun())
        {
            Assert.True(run.Until(() => run.InMenu));
            string guestId = PlayerData.Instance.Id;
            System.Environment.SetEnvironmentVariable("GOLF_FB_USER", "alice");
            System.Environment.SetEnvironmentVariable("GOLF_FB_FRIENDS", "bob");

            UIManager.Instance.Get<UIMain>().OnBtGiftingRelease();
            UIManager.Instance.Get<UIFacebookInviteLoginPopup>().Signal_OnConnectRelease();
            Assert.True(run.Until(() => run.InMenu && PlayerData.Instance.CoreDetails.DisplayName == "alice"));
            Assert.Equal(guestId, PlayerData.Instance.Id);
            Assert.Equal(golf.create_session.realm_enum.Fb, LoginManager.Instance.PlayerLoginData.realm);

            // the reward popup waits for the privacy policy's popup to close
            Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UIFacebookRewardPopup>() || UIManager.Instance.IsActiveInScene<UIPrivacyPolicyPopup>()));
            if (UIManager.Instance.IsActiveInScene<UIPrivacyPolicyPopup>())
            {
                UIManager.Instance.Get<UIPrivacyPolicyPopup>().OnBtAcceptRelease();
            }
            Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UIFacebookRewardPopup>()));
            UIManager.Instance.Get<UIFacebookRewardPopup>().Signal_OnCollectRelease();
            Assert.Equal(40UL, PlayerData.Instance.CurrenciesData.HardCurrency);

            LoginManager.Instance.FacebookLogOut();
            Assert.True(UIManager.Instance.IsActiveInScene<UILoginPage>());
            Assert.False(GolfFacebook.Instance.IsLoggedIn);
        }
    }

    [Fact]
    public void AGiftReachesTheFriendAndASecondIsRefusedDuringTheCooldown()
    {
        using (GameRun run = FacebookRun.StartAlice("bob"))
        using (RawPlayer bob = RawPlayer.Join(run, "token-bob"))
        {
            Assert.True(GolfGifts.Instance.CanSendGiftToUser("2001"));
            SendGiftAndWait(run, bob);
            Assert.Single(bob.Received, r => r.type == golf.req.type_enum.gift_action_request);
            Assert.False(GolfGifts.Instance.CanSendGiftToUser("2001"));

            UIGiftPopup popup = UIManager.Instance.Show<UIGiftPopup>();
            Assert.False(popup.ListRoot.GetComponentsInChildren<UISendGiftItem>().Single().check.IsOn);

            SendGiftAndWait(run, bob);
            Assert.Single(bob.Received, r => r.type == golf.req.type_enum.gift_action_request);
        }
    }

    // Alice sends bob a gift; bob's next answer comes after whatever the server sent him for it
    static void SendGiftAndWait(GameRun run, RawPlayer bob)
    {
        bool ended = false;
        GolfGifts.Instance.FlowEvents.AddListener(new FlowEnd(() => ended = true));
        GolfGifts.Instance.SendGifts(new List<string> { "2001" });
        Assert.True(run.Until(() => ended));
        int answers = bob.Received.Count(r => r.type == golf.req.type_enum.get_friend_response);
        bob.Send(new golf.req { type = golf.req.type_enum.get_friend_request });
        Assert.True(run.Until(() => bob.Received.Count(r => r.type == golf.req.type_enum.get_friend_response) > answers));
    }

    [Fact]
    public void AGiftAcceptedFromTheInboxAddsItsCoins()
    {
        using (GameRun run = FacebookRun.StartAlice("bob"))
        using (RawPlayer bob = RawPlayer.Join(run, "token-bob"))
        {
            bob.Send(new golf.req
            {
                type = golf.req.type_enum.gift_action_request,
                gift_action_request_data = new golf.gift_action { type = golf.gift_action_type.send_gift, object_id = "r1_alice", fb_request_id = "r1", other_party = new golf.gifting_exchange_party { user_id = "alice" } }
            });
            UIMain main = UIManager.Instance.Get<UIMain>();
            main.OnBtGiftingRelease();
            UISocialPage inbox = UIManager.Instance.Get<UISocialPage>();
            Assert.True(run.Until(() => inbox.ListRoot.transform.Find("Gift_2001/BtAccept_2001") != null));
            Assert.Equal("bob - sent you a gift", inbox.ListRoot.transform.Find("Gift_2001").GetComponent<Text>().text);

            inbox.ListRoot.transform.Find("Gift_2001/BtAccept_2001").GetComponent<Button>().Press();
            Assert.True(run.Until(() => PlayerData.Instance.CurrenciesData.SoftCurrency == 1100UL));
            Assert.Empty(GolfGifts.Instance.GetAllReceivedGifts());
        }
    }

    [Fact]
    public void AskingAFriendForAGiftReachesTheFriend()
    {
        using (GameRun run = FacebookRun.StartAlice("bob"))
        using (RawPlayer bob = RawPlayer.Join(run, "token-bob"))
        {
            GameRun.HandlerButton(UIManager.Instance.Get<UIMain>(), "OnBtGiftingRelease").Press();
            GameRun.HandlerButton(UIManager.Instance.Get<UISocialPage>(), "Signal_OnSendGiftsRelease").Press();
            GameRun.HandlerButton(UIManager.Instance.Get<UIGiftPopup>(), "BtRequest").Press();

            Assert.True(run.Until(() => bob.Received.Any(r => r.type == golf.req.type_enum.gift_action_request
                && r.gift_action_request_data.type == golf.gift_action_type.send_gift_request && r.gift_action_request_data.other_party.user_id == PlayerData.Instance.Id)));
            Assert.Single(run.Server.FindUser("2001").Gifts, g => g.IsRequest && g.FromUserId == PlayerData.Instance.Id);
            Assert.True(run.Until(() => !GolfGifts.Instance.CanSendGiftRequestToUser("2001")));
        }
    }

    [Fact]
    public void AcceptAllTakesAGiftReturnsItAndAnswersARequest()
    {
        using (GameRun run = FacebookRun.StartAlice("bob", "carol"))
        using (RawPlayer bob = RawPlayer.Join(run, "token-bob"))
        using (RawPlayer carol = RawPlayer.Join(run, "token-carol"))
        {
            bob.Send(new golf.req
            {
                type = golf.req.type_enum.gift_action_request,
                gift_action_request_data = new golf.gift_action { type = golf.gift_action_type.send_gift, object_id = "r1_alice", fb_request_id = "r1", other_party = new golf.gifting_exchange_party { user_id = "alice" } }
            });
            carol.Send(new golf.req
            {
                type = golf.req.type_enum.gift_action_request,
                gift_action_request_data = new golf.gift_action { type = golf.gift_action_type.send_gift_request, object_id = "r2_alice", other_party = new golf.gifting_exchange_party { user_id = "alice" } }
            });
            GameRun.HandlerButton(UIManager.Instance.Get<UIMain>(), "OnBtGiftingRelease").Press();
            UISocialPage inbox = UIManager.Instance.Get<UISocialPage>();
            Assert.True(run.Until(() => inbox.ListRoot.transform.Find("Gift_2001") != null && inbox.ListRoot.transform.Find("Request_2002") != null));

            GameRun.HandlerButton(inbox, "BtAcceptAll").Press();
            Assert.True(run.Until(() => PlayerData.Instance.CurrenciesData.SoftCurrency == 1100UL && inbox.ListRoot.transform.childCount == 0));
            Assert.Equal(1100UL, run.Server.FindUser(PlayerData.Instance.Id).Coins);
            Assert.Empty(run.Server.FindUser(PlayerData.Instance.Id).Gifts);
            // the server hands bob his gift returned and carol the one she asked for
            System.Func<RawPlayer, bool> giftedOnce = p => p.Received.Count(r => r.type == golf.req.type_enum.gift_action_request && r.gift_action_request_data.type == golf.gift_action_type.send_gift) == 1;
            Assert.True(run.Until(() => giftedOnce(bob) && giftedOnce(carol)));
        }
    }

    sealed class FlowEnd : GolfGifts.FlowEventsListener
    {
        readonly System.Action ended;

        public FlowEnd(System.Action ended)
        {
            this.ended = ended;
        }

        public void OnGiftFlowBegin(GiftsManager.Flow flow)
        {
        }

        public void OnGiftFlowEnd(GiftsManager.Flow flow, bool success)
        {
            ended();
        }
    }
}
