using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// The lucky shot from the main menu's button: the free shot, its wait, and a golden shot bought from the (unpaid) store.
public class LuckyShotTests
{
    // The main menu's lucky shot button, then the lucky shot's page once the hole and its rings are there
    static UILuckyShotInGamePage OpenLuckyShot(GameRun run)
    {
        Assert.True(run.Until(() => run.InMenu && UIManager.Instance.IsActiveInScene<UIMain>()));
        Part<Button>(UIManager.Instance.Get<UIMain>(), "OnBtLuckyShotRelease").Press();
        Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UILuckyShotInGamePage>()));
        return UIManager.Instance.Get<UILuckyShotInGamePage>();
    }

    // A player (1001) whose free lucky shot was taken half an hour ago: the next one in 23h 29m 30s
    static GameRun StartPlayerWithoutFreeShot()
    {
        return GameRun.ReturningPlayer("token-1001", "{\"Id\":\"1001\",\"DisplayName\":\"Guest 1001\",\"Token\":\"token-1001\",\"Realm\":\"FREETOPLAY\",\"Coins\":1000,\"Gems\":20,\"Level\":1,\"LastFreeLuckyShot\":"
            + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1830) + "}");
    }

    // Play, then the ball pulled back that far on the screen: straight down, or away from the hole
    static GolfPlayer Shoot(GameRun run, float pull, bool atHole)
    {
        Part<Button>(OpenLuckyShot(run), "btPlay").Press();
        Assert.True(run.Until(() => Manager<InputsManager>.Instance.IsInputEnable));
        GolfPlayer player = GameManager.Instance.ThePlayer;
        Camera camera = Manager<CameraManager>.Instance.MainCamera;
        Vector3 ball = camera.WorldToScreenPoint(player.BallRigidbody.position);
        Vector3 toHole = atHole ? camera.WorldToScreenPoint(player.CurrentHole.GetHolePos()) - ball : Vector3.up;
        toHole.z = 0f;
        Input.mousePosition = ball;
        Input.SetMouseButton(0, true);
        run.Until(() => false, 0.05f);
        Input.mousePosition = ball - toHole.normalized * pull;
        run.Until(() => false, 0.05f);
        Input.SetMouseButton(0, false);
        Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UILuckyShotPrizePopup>()));
        return player;
    }

    [Fact]
    public void FreeShotStoppedInARingWinsThatRingsPrize()
    {
        using (GameRun run = new GameRun())
        {
            GolfPlayer player = Shoot(run, 100f, false);
            LuckyShotTarget target = player.CurrentHole.GetComponentInChildren<LuckyShotTarget>();
            int ring = target.IndexOf(target.GetTargetArea());
            Assert.InRange(ring, 1, 3);
            int prize = ConfigurationManager.Instance.LuckyShotConfigs.GetGoldenShotPrizesConfig(1).PrizesList[ring].Value;
            UILuckyShotPrizePopup popup = UIManager.Instance.Get<UILuckyShotPrizePopup>();
            Assert.Equal(prize.ToString(), Part<Text>(popup, "tfAmount").text);
            Assert.Equal(1000UL + (ulong)prize, run.Server.FindUser(PlayerData.Instance.Id).Coins);

            // collected: the coins are the player's, the ball goes back for the next shot, which is not free any more
            Part<Button>(popup, "btCollect").Press();
            Assert.Equal(1000UL + (ulong)prize, PlayerData.Instance.CurrenciesData.SoftCurrency);
            Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UILuckyShotInGamePage>()));
            Assert.False(LuckyShotManager.Instance.IsFreeShotAvailable);
        }
    }

    [Fact]
    public void FreeShotInTheHoleWinsTheHolesPrize()
    {
        using (GameRun run = new GameRun())
        {
            GolfPlayer player = Shoot(run, 135f, true);
            Assert.True(player.IsInHole);
            int prize = ConfigurationManager.Instance.LuckyShotConfigs.GetGoldenShotPrizesConfig(1).PrizesList[0].Value;
            Assert.Equal(prize.ToString(), Part<Text>(UIManager.Instance.Get<UILuckyShotPrizePopup>(), "tfAmount").text);
            // the ball stays in the cup until the next shot (not put back as stuck): no second result
            Engine.Run(6f);
            Assert.Equal(1000UL + (ulong)prize, run.Server.FindUser(PlayerData.Instance.Id).Coins);
            Assert.True(player.IsInHole);
        }
    }

    [Fact]
    public void FreeShotNotReadyShowsTheWait()
    {
        using (GameRun run = StartPlayerWithoutFreeShot())
        {
            Assert.True(run.Until(() => run.InMenu && UIManager.Instance.IsActiveInScene<UIMain>()));
            Assert.Equal("23h 29m", Part<Text>(UIManager.Instance.Get<UIMain>().LuckyShotButton, "tfTimer").text);

            UILuckyShotInGamePage page = OpenLuckyShot(run);
            Assert.Equal("23h 29m", Part<Text>(page, "tfNextFreeShot").text);
            Assert.False(Part<Button>(page, "btPlay").gameObject.activeSelf);
            Assert.True(Part<Button>(page, "btBuyGoldenShot").gameObject.activeSelf);
        }
    }

    [Fact]
    public void GoldenShotPurchaseIsRefusedByTheStore()
    {
        using (GameRun run = StartPlayerWithoutFreeShot())
        {
            Button buy = Part<Button>(OpenLuckyShot(run), "btBuyGoldenShot");
            buy.Press();

            Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UIFeedbackMessage>()));
            Assert.Equal(LocalizationManager.Instance.GetLocaleString("purchase_aborted"), Part<Text>(UIManager.Instance.Get<UIFeedbackMessage>(), "tfMessage").text);
            Assert.True(buy.interactable);
            Assert.Equal(0, PlayerData.Instance.UserProducts.GetLuckyShotsOwned());
            Assert.Equal(0, run.Server.FindUser("1001").Product(99990));
        }
    }
}
