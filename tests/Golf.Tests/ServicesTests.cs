using System;
using System.Collections.Concurrent;
using System.Linq;
using JalneLio.Store.Implementations;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// The platform services as the game's start joins them: analytics, GDPR, local notifications, the player-of-the-match prize, Google Play, Adjust, rate-it, A/B tests.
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

    [Fact]
    public void GooglePlaySignsInAndUnlocksTheServersAchievementsAndTheSessionsABGroupIsRead()
    {
        ConcurrentQueue<string> log = new ConcurrentQueue<string>();
        Action<LogType, string> keep = (type, text) => log.Enqueue(text);
        Debug.Logged += keep;
        Environment.SetEnvironmentVariable("GOLF_GOOGLE_PLAY_USER", "player-1001");
        try
        {
            // the server holds level 1 (the first of achievement 1) done; user 1001 is in the second group of luckyShotButtonHasBadge
            using (GameRun run = GameRun.ReturningPlayer("token-1001", "{\"Id\":\"1001\",\"DisplayName\":\"Guest 1001\",\"Token\":\"token-1001\",\"Realm\":\"FREETOPLAY\",\"Coins\":1000,\"Level\":1,\"Achievements\":[1]}"))
            {
                Assert.True(run.Until(() => run.InMenu && UIManager.Instance.IsActiveInScene<UIMain>()));
                Assert.True(LorreLio.GolfSocialPlatformManager.Instance.IsLoggedIn);
                Assert.Contains("[GooglePlay] achievement CgkIgolf_holes_1 unlocked", log);

                Assert.Equal("nobadge", GolfABTests.Instance.GetGroupForAbTest("luckyShotButtonHasBadge"));
                Assert.False(Part<Transform>(UIManager.Instance.Get<UIMain>().LuckyShotButton, "badge").gameObject.activeSelf);
            }
        }
        finally
        {
            Debug.Logged -= keep;
            Environment.SetEnvironmentVariable("GOLF_GOOGLE_PLAY_USER", null);
        }
    }

    [Fact]
    public void TheTutorialsAdjustEventIsSentOnceAndTheRateItAnswerIsKeptAcrossSessions()
    {
        ConcurrentQueue<string> log = new ConcurrentQueue<string>();
        Action<LogType, string> keep = (type, text) => log.Enqueue(text);
        Debug.Logged += keep;
        try
        {
            // at the tutorial's last step (the timed box; none in the slots, the starter items held already), with the matches played that rate-it asks for
            using (GameRun run = GameRun.ReturningPlayer("token-1001", "{\"Id\":\"1001\",\"DisplayName\":\"Guest 1001\",\"Token\":\"token-1001\",\"Realm\":\"FREETOPLAY\",\"Coins\":1000,\"Level\":1,\"Products\":{\"500\":1,\"6000\":1},\"EquippedClubs\":[500],\"GamesPlayed\":3,\"TutorialIndex\":1,\"TutorialCompleted\":[0]}"))
            {
                Assert.True(run.Until(() => run.InMenu && UIManager.Instance.IsActiveInScene<UIPrivacyPolicyPopup>()));
                HandlerButton(UIManager.Instance.Get<UIPrivacyPolicyPopup>(), "OnBtAcceptRelease").Press();
                Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UIUserRatePopup>()));
                HandlerButton(UIManager.Instance.Get<UIUserRatePopup>(), "OnBtNoRelease").Press();
                Assert.True(run.Until(() => run.Server.FindUser("1001").TutorialIndex == 2));
                Assert.Single(log, "[Adjust] event tutorial_completed");

                // the server has the player at the last step again: only the kept key holds the event back
                run.Server.FindUser("1001").TutorialIndex = 1;
                string prefs = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                run.StopGame();
                using (GameRun again = new GameRun(run, prefs))
                {
                    Assert.True(again.Until(() => again.InMenu && run.Server.FindUser("1001").TutorialIndex == 2));
                    Assert.False(again.Until(() => UIManager.Instance.IsActiveInScene<UIUserRatePopup>(), 1f));
                    Assert.Single(log, "[Adjust] event tutorial_completed");
                }
            }
        }
        finally
        {
            Debug.Logged -= keep;
        }
    }
}
