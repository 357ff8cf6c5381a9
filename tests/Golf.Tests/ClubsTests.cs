using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// Clubs and customization: a returning guest (saved token) whose cards and coins the server's store holds; the customize tab of the footer.
public class ClubsTests
{
    // The player 1001 of the server's store, logged in with its saved token: coins, and the products it owns
    static GameRun StartPlayer(int coins, string products, string equippedClubs)
    {
        GameRun run = GameRun.ReturningPlayer("token-1001", "{\"Id\":\"1001\",\"DisplayName\":\"Guest 1001\",\"Token\":\"token-1001\",\"Realm\":\"FREETOPLAY\",\"Coins\":" + coins
            + ",\"Gems\":20,\"Level\":1,\"Products\":{" + products + "},\"EquippedClubs\":[" + equippedClubs + "]}");
        Assert.True(run.Until(() => run.InMenu && UIManager.Instance.IsActiveInScene<UIMain>()));
        return run;
    }

    // The footer's customize tab, then the card of a club in its terrain's section once it shows the club
    static UIClubItem OpenClubCard(GameRun run, string tag)
    {
        UIManager.Instance.Get<UIFooter>().GetComponentsInChildren<Button>().Single(b => b.name == "BtCustomize").Press();
        UIClubItem card = null;
        Assert.True(run.Until(() => (card = UIManager.Instance.Get<UICustomizationTabsPage>().GetComponentsInChildren<UIClubItem>().FirstOrDefault(c => c.name == tag && c.ClubObj != null)) != null));
        return card;
    }

    static Button UpgradeButton(UIClubItem card)
    {
        return card.GetComponentsInChildren<Button>(true).Single(b => b.name == "Signal_OnClubUpgradeRelease");
    }

    // The server's configuration prices the first common upgrade at 120 where the shipped file says 100: the card and the upgrade follow the server's
    [Fact]
    public void UpgradeRaisesTheLevelAndSpendsTheCoinsTheSessionsConfigurationAsks()
    {
        string config = Path.GetTempFileName();
        File.WriteAllText(config, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "GameConfiguration.txt")).Replace("club_upgrade_common    | 100,", "club_upgrade_common    | 120,"));
        Environment.SetEnvironmentVariable("GOLF_CONFIG_FILE", config);
        try
        {
            using (GameRun run = StartPlayer(1000, "\"500\":1,\"6000\":3", "500"))
            {
                UIClubItem card = OpenClubCard(run, "club_grass_basic");
                Assert.True(UpgradeButton(card).gameObject.activeInHierarchy);
                Assert.Equal("120", Part<Text>(card, "TfUpgradeButtonCost").text);

                UpgradeButton(card).Press();
                Assert.True(run.Until(() => card.ClubObj.Level == 2 && !Manager<ClubsManager>.Instance.WaitingUpdateData));
                Assert.Equal(880UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
                Assert.Equal(880UL, run.Server.FindUser("1001").Coins);
                Assert.Equal(2, run.Server.FindUser("1001").Product(500));
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GOLF_CONFIG_FILE", null);
        }
    }

    [Fact]
    public void UpgradeWithTooFewCoinsGoesToTheShopInstead()
    {
        using (GameRun run = StartPlayer(50, "\"500\":1,\"6000\":3", "500"))
        {
            UIClubItem card = OpenClubCard(run, "club_grass_basic");
            UpgradeButton(card).Press();
            run.Until(() => false, 0.5f);

            Assert.True(UIManager.Instance.IsActiveInScene<UIShopPage>());
            Assert.Equal(1, card.ClubObj.Level);
            Assert.Equal(50UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
            Assert.Equal(1, run.Server.FindUser("1001").Product(500));
        }
    }

    [Fact]
    public void UpgradeTheServerRefusesLeavesTheClubAsItWas()
    {
        using (GameRun run = StartPlayer(1000, "\"500\":1,\"6000\":3", "500"))
        {
            UIClubItem card = OpenClubCard(run, "club_grass_basic");
            run.Server.FindUser("1001").Coins = 0;

            UpgradeButton(card).Press();
            Assert.True(run.Until(() => !Manager<ClubsManager>.Instance.WaitingUpdateData));
            Assert.Equal(1, card.ClubObj.Level);
            Assert.Equal(1000UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
            Assert.Equal(1, run.Server.FindUser("1001").Product(500));
        }
    }

    [Fact]
    public void EquippedClubsStatsReachTheShotAndTheServerKeepsIt()
    {
        using (GameRun run = StartPlayer(1000, "\"500\":1,\"6000\":1,\"501\":2,\"6001\":3", "500"))
        {
            ClubStatHandler stats = GameManager.Instance.ThePlayer.PlayerClubStatHandler;
            Assert.Equal(0, stats.IndexOf(ClubStatType.Power));
            float basicSpeed = GameManager.Instance.ThePlayer.GetInitialVelocity(0.5f, Vector3.forward).magnitude;
            UIClubItem pro = OpenClubCard(run, "club_grass_pro");

            pro.GetComponentsInChildren<Button>().Single(b => b.name == "Signal_OnEquipRelease").Press();
            Assert.True(Manager<ClubsManager>.Instance.IsEquipped(501));
            Assert.Equal(1, stats.IndexOf(ClubStatType.Power));
            Assert.True(GameManager.Instance.ThePlayer.GetInitialVelocity(0.5f, Vector3.forward).magnitude > basicSpeed);
            Assert.Equal(1f, stats.AccuracyConfig.Value);
            Assert.True(run.Until(() => run.Server.FindUser("1001").EquippedClubs.SequenceEqual(new[] { 501 })));

            pro.GetComponentsInChildren<Button>().Single(b => b.name == "Signal_OnEquipRelease").Press();
            Assert.True(Manager<ClubsManager>.Instance.IsEquipped(500));
            Assert.Equal(0, stats.IndexOf(ClubStatType.Power));
        }
    }

    [Fact]
    public void OwnedBallPowerEquippedThroughItsItem()
    {
        using (GameRun run = StartPlayer(1000, "\"500\":1,\"6000\":1,\"9001\":2", "500"))
        {
            Assert.Equal(2, Manager<BallPowerManager>.Instance.GetBallPower(9001).Quantity);
            UIBallPowerItem item = new GameObject("BallPowerItem").AddComponent<UIBallPowerItem>();
            item.Setup(9001);

            item.GetComponentsInChildren<Button>(true).Single(b => b.name == "OnItemRelease").Press();
            Assert.True(Manager<BallPowerManager>.Instance.GetBallPower(9001).IsEquipped);
            Assert.False(Manager<BallPowerManager>.Instance.GetBallPower(9000).IsEquipped);
        }
    }

    [Fact]
    public void AnOwnedItemEquippedFromItsTabReachesTheServerAndALockedOneStaysOff()
    {
        using (GameRun run = StartPlayer(1000, "\"500\":1,\"6000\":1,\"1\":1", "500"))
        {
            UIManager.Instance.Get<UIFooter>().GetComponentsInChildren<Button>().Single(b => b.name == "BtCustomize").Press();
            UICustomizationTabsPage page = UIManager.Instance.Get<UICustomizationTabsPage>();
            Assert.True(run.Until(() => page.isActiveAndEnabled));
            GameRun.HandlerButton(page, "Signal_EffectsRelease").Press();
            // the skins' section: the four ball skins of the configuration, each set up as the tab shows it
            UICustomizationItem[] items = null;
            Assert.True(run.Until(() => (items = page.GetComponentsInChildren<UICustomizationItem>().Where(i => i.name.StartsWith("item_")).ToArray()).Length == 4 && items.All(i => i.ItemData != null)));
            UICustomizationItem owned = items.Single(i => i.name == "item_1");
            UICustomizationItem locked = items.Single(i => i.name == "item_100");
            Assert.True(locked.LockedObj.activeSelf);

            GameRun.HandlerButton(owned, "Signal_OnRelease").Press();
            Assert.True(owned.EquippedObj.activeSelf);
            Assert.True(run.Until(() => run.Server.FindUser("1001").EquippedBallItems.SequenceEqual(new[] { 1 })));

            GameRun.HandlerButton(locked, "Signal_OnRelease").Press();
            Assert.False(Manager<PlayerCustomizationDataManager>.Get().IsEquipped(1, 100));
            Assert.True(Manager<PlayerCustomizationDataManager>.Get().IsEquipped(1, 1));
        }
    }
}
