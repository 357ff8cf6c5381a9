using System;
using System.Linq;
using JalneLio.Store.Implementations;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// The platform services as the game's start joins them: analytics, GDPR, local notifications, the player-of-the-match prize.
public class ServicesTests
{
    static bool Posted(string eventName, string user, string value)
    {
        return GolfGoliath.Instance.Posted.Exists(e => e.StartsWith(eventName + " user=" + user + " ") && e.Contains(value));
    }

    [Fact]
    public void LoginAndMatchmakingPostTheirAnalyticsEvents()
    {
        Environment.SetEnvironmentVariable("GOLF_SERVER_MATCH_WAIT", "0.1");
        using (GameRun run = new GameRun())
        {
            Assert.True(run.Until(() => run.InMenu && UIManager.Instance.IsActiveInScene<UIMain>()));
            string user = PlayerData.Instance.Id;
            Assert.True(Posted("client_init", user, "device_is_jailbroken=False"));

            HandlerButton(UIManager.Instance.Get<UIMain>(), "OnPlayClickStandard").Press();
            UITierItem tier = UIManager.Instance.Get<UITiersPage>().GetComponentsInChildren<UITierItem>().First(t => t.BtnsEnabled);
            HandlerButton(tier, "Signal_OnBtTierRelease").Press();

            Assert.True(run.Until(() => GameManager.Instance.IsPlaying()));
            Assert.True(Posted("match_making_result", user, "result=success"));
            Assert.False(Posted("match_making_result", user, "match_id=,"));
        }
    }

    [Fact]
    public void PrivacyPolicyShowsForANewTokenAndNotAgainOnceAccepted()
    {
        using (GameRun run = new GameRun())
        {
            Assert.True(run.Until(() => run.InMenu && UIManager.Instance.IsActiveInScene<UIPrivacyPolicyPopup>()));
            HandlerButton(UIManager.Instance.Get<UIPrivacyPolicyPopup>(), "OnBtAcceptRelease").Press();
            Assert.True(run.Until(() => !UIManager.Instance.IsActiveInScene<UIPrivacyPolicyPopup>()));
            Assert.True(Posted("privacy_policy_consent", PlayerData.Instance.Id, "context=privacy_policy_update"));

            // not accepted, it would show again at the third session (privacyPolicyPopupRepetitionsSessionsInterval 2)
            string prefs = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
            for (int session = 2; session <= 3; session++)
            {
                run.StopGame();
                using (GameRun again = new GameRun(run, prefs))
                {
                    Assert.True(again.Until(() => again.InMenu));
                    Assert.False(UIManager.Instance.IsActiveInScene<UIPrivacyPolicyPopup>());
                }
            }
        }
    }

    [Fact]
    public void NotificationsScheduledInTheBackgroundStayOutOfTheNight()
    {
        using (GameRun run = new GameRun())
        {
            Assert.True(run.Until(() => run.InMenu));
            GolfLocalNotifications notifications = UnityEngine.Object.FindObjectOfType<GolfLocalNotifications>();

            // the app goes to the background, as Unity's player tells it
            notifications.gameObject.SendMessage("OnApplicationPause", true);

            Assert.Equal(new[] { "reminder_1", "reminder_3", "reminder_7" }, notifications.Scheduled.Select(n => n.Id).Where(id => id.StartsWith("reminder_")));
            Assert.All(notifications.Scheduled, n => Assert.InRange(n.FireTime.Hour, 9, 21));

            // a promotion's notification due in the night moves back before 22:00
            DateTime night = DateTime.Today.AddDays(1).AddHours(23).AddMinutes(30);
            int seconds = notifications.GetNotifTimeCheckingProhibitedZone((int)(night - DateTime.Now).TotalSeconds);
            Assert.Equal(21, DateTime.Now.AddSeconds(seconds).Hour);
        }
    }

    [Fact]
    public void PlayerOfTheMatchPackOpensThePrizeBoxAndTheServerGivesThePrize()
    {
        using (GameRun run = new GameRun())
        {
            Assert.True(run.Until(() => run.InMenu));
            Assert.Equal("pom", GolfPom.Instance.GetActivePromoId());

            BillingStore.PaysPurchases = true;
            try
            {
                GolfInApps.Instance.PurchaseProduct("pom_pack_0");
                Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UIMultiplePrizePopup>()));
            }
            finally
            {
                BillingStore.PaysPurchases = false;
            }
            HandlerButton(UIManager.Instance.Get<UIMultiplePrizePopup>(), "Signal_OnCollectRelease").Press();
            Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UIOpenBoxPage>()));

            UIManager.Instance.Get<UIOpenBoxPage>().OpenBox();

            Assert.True(run.Until(() => !GolfPom.Instance.ExistsActivePromo));
            Assert.True(Posted("prize_redeemed", PlayerData.Instance.Id, "promo_id=pom}"));
        }
    }
}
