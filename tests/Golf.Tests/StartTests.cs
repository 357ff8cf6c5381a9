using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGuestReachesTheMainMenuAndReturnsWithTheSavedToken()
    {
        using (GameRun run = new GameRun())
        {
            Assert.True(run.Until(() => run.InMenu && UIManager.Instance.IsActiveInScene<UIMain>()));
            string id = PlayerData.Instance.Id;
            Assert.False(string.IsNullOrEmpty(id));
            Assert.Equal(1000, (int)PlayerData.Instance.CurrenciesData.SoftCurrency);
            Assert.Contains("Guest", UIManager.Instance.Get<UIMain>().GetComponentInChildren<UIUserElement>().GetComponentsInChildren<Text>()[0].text);

            string prefs = System.Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
            run.StopGame();
            using (GameRun again = new GameRun(run, prefs))
            {
                Assert.True(again.Until(() => again.InMenu));
                Assert.Equal(id, PlayerData.Instance.Id);
            }
        }
    }

    [Fact]
    public void RefusedTokenLogsInAsANewGuest()
    {
        string prefs = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(prefs, "realm_id=FREETOPLAY\ntoken_guest_id=not-a-token\n");
        using (GameRun run = new GameRun(null, prefs))
        {
            Assert.True(run.Until(() => run.InMenu));
            Assert.NotEqual("not-a-token", UnityEngine.PlayerPrefs.GetString("token_guest_id"));
        }
    }

    [Fact]
    public void WithNoServerTheNetworkPopupShowsTheFailureAndTheGameRetries()
    {
        using (GameRun run = new GameRun())
        {
            run.Server.Stop();
            Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UINetworkPopup>()));
            Assert.Contains("localhost:" + run.Port, UIManager.Instance.Get<UINetworkPopup>().GetComponentInChildren<Text>().text);

            run.Server.Start(run.Port);
            Assert.True(run.Until(() => run.InMenu));
            Assert.False(UIManager.Instance.IsActiveInScene<UINetworkPopup>());
        }
    }

    [Fact]
    public void BackKeyInTheMainMenuAsksToQuitButThePrivacyPopupIgnoresIt()
    {
        using (GameRun run = new GameRun())
        {
            Assert.True(run.Until(() => run.InMenu && UIManager.Instance.IsActiveInScene<UIPrivacyPolicyPopup>()));
            Input.PressKey(KeyCode.Escape);
            Engine.Frame();
            Assert.True(UIManager.Instance.IsActiveInScene<UIPrivacyPolicyPopup>());
            Assert.DoesNotContain(GolfBackButton.Instance.GetComponentsInChildren<Text>(), t => t.text == "Do you want to quit?");

            GameRun.HandlerButton(UIManager.Instance.Get<UIPrivacyPolicyPopup>(), "OnBtAcceptRelease").Press();
            Assert.True(run.Until(() => !UIManager.Instance.IsActiveInScene<UIPrivacyPolicyPopup>() && UIManager.Instance.IsActiveInScene<UIMain>()));
            Input.PressKey(KeyCode.Escape);
            Engine.Frame();
            Assert.Contains(GolfBackButton.Instance.GetComponentsInChildren<Text>(), t => t.text == "Do you want to quit?");
        }
    }
}
