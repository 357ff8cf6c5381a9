extern alias server;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;
using User = server::GameServer.User;

// Boxes: a shop box the player owns, the free coins, the timed boxes of the main menu and the video-ad rewards with no ad to show.
public class BoxesTests
{
    // The player 1001 of the server's store: its gems, products and timed boxes (JSON), logged in with its saved token
    static GameRun StartPlayer(int gems, string products, string timedBags)
    {
        return GameRun.ReturningPlayer("token-1001", "{\"Id\":\"1001\",\"DisplayName\":\"Guest 1001\",\"Token\":\"token-1001\",\"Realm\":\"FREETOPLAY\",\"Coins\":1000,\"Gems\":" + gems
            + ",\"Level\":1,\"Products\":{\"500\":1,\"6000\":1" + products + "},\"EquippedClubs\":[500],\"TimedBags\":[" + timedBags + "]}");
    }

    static void InMainMenu(GameRun run)
    {
        Assert.True(run.Until(() => run.InMenu && UIManager.Instance.IsActiveInScene<UIMain>()));
    }

    // The box opened (as the back key or a tap on the box does), then its cards revealed one tap at a time
    static List<UICard> OpenAndReveal(GameRun run)
    {
        UIOpenBoxPage page = UIManager.Instance.Get<UIOpenBoxPage>();
        Assert.True(run.Until(() => page.gameObject.activeSelf));
        run.Until(() => false, 0.1f);
        page.OnBackButton();
        Assert.True(run.Until(() => page.cards.Count > 0 && page.ShouldTapCardsOnBack()));
        while (page.ShouldTapCardsOnBack())
        {
            page.TapCards();
        }
        Assert.True(run.Until(() => page.cards.TrueForAll(c => c.IsShown)));
        return page.cards;
    }

    static UIBoxItem Slot1()
    {
        return Part<UIBoxItem>(UIManager.Instance.Get<UIMain>(), "BoxSlot1");
    }

    [Fact]
    public void OwnedShopBoxOpensWithItsItemsAddedAndAnUnownedOneShowsItsInfo()
    {
        using (GameRun run = StartPlayer(20, ",\"3000\":1", string.Empty))
        {
            InMainMenu(run);
            Part<Button>(UIManager.Instance.Get<UIFooter>(), "BtShop").Press();
            UIShopPopup shop = UIManager.Instance.Get<UIShopPopup>();
            Assert.True(run.Until(() => shop.GetComponentsInChildren<UIShopBoxItem>().Length == 3));
            UIShopBoxItem vip = shop.GetComponentsInChildren<UIShopBoxItem>().Single(i => i.currentData.ID == "bag_vip");
            Part<Button>(vip, "Signal_OnBagRelease").Press();
            Assert.True(UIManager.Instance.IsActiveInScene<UIShopBoxInfoPopup>());
            UIManager.Instance.Hide<UIShopBoxInfoPopup>();

            User user = run.Server.FindUser("1001");
            Dictionary<int, int> before = new Dictionary<int, int>(user.Products);
            UIShopBoxItem common = shop.GetComponentsInChildren<UIShopBoxItem>().Single(i => i.currentData.ID == "bag_common");
            Part<Button>(common, "Signal_OnBagRelease").Press();
            Assert.NotEmpty(OpenAndReveal(run));

            Assert.Equal(0, user.Product(3000));
            Assert.Equal(0, Manager<BoxesManager>.Instance.GetBoxAmount(BoxCategory.common));
            List<int> won = user.Products.Keys.Where(id => id != 3000 && user.Product(id) > (before.ContainsKey(id) ? before[id] : 0)).ToList();
            Assert.NotEmpty(won);
            foreach (int id in won)
            {
                if (ProductIdsMapper.ProductIsClubQuantity(id))
                {
                    Assert.Equal(user.Product(id), Manager<ClubsManager>.Instance.GetClubByQuantityId(id).Quantity);
                }
                else if (ProductIdsMapper.ProductIsBallPower(id))
                {
                    Assert.Equal(user.Product(id), Manager<BallPowerManager>.Instance.GetBallPower(id).Quantity);
                }
                else if (!ProductIdsMapper.ProductIsClub(id))
                {
                    Assert.True(PlayerData.Instance.UserProducts.IsProductOwned(id));
                }
            }
        }
    }

    [Fact]
    public void FreeCoinsCollectedThenTheNextTimerRuns()
    {
        using (GameRun run = new GameRun())
        {
            InMainMenu(run);
            Part<Button>(UIManager.Instance.Get<UIMain>(), "Signal_OnFreeCoinsRelease").Press();
            UIFreeCoinsPopup popup = UIManager.Instance.Get<UIFreeCoinsPopup>();
            Assert.True(Part<Button>(popup, "btCollectCoins").interactable);

            Part<Button>(popup, "btCollectCoins").Press();
            Assert.True(UIManager.Instance.IsActiveInScene<UIGenericPrizePopup>());
            Assert.True(run.Until(() => FreeCoinsDataHandler.Instance.TimeToNextFreeCoinsBonus() > 0f));
            Assert.InRange(FreeCoinsDataHandler.Instance.TimeToNextFreeCoinsBonus(), 14300f, 14400f);
            Assert.Equal(1500UL, run.Server.FindUser(PlayerData.Instance.Id).Coins);

            Part<Button>(UIManager.Instance.Get<UIGenericPrizePopup>(), "btCollect").Press();
            Assert.Equal(1500UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
            Assert.False(FreeCoinsDataHandler.Instance.IsFreeCoinsBonusReady());
        }
    }

    [Fact]
    public void TimedBoxUnlockStartedThenOpenedWhenReady()
    {
        using (GameRun run = new GameRun())
        {
            InMainMenu(run);
            TimedBox box = Manager<BoxesManager>.Instance.TimedBoxesSlots[0];
            Assert.Equal(TimedBox.TimedBoxState.collected, box.state);

            Part<Button>(Slot1(), "OnBoxRelease").Press();
            Part<Button>(UIManager.Instance.Get<UIUnlockBoxPopup>(), "btUnlock").Press();
            Assert.True(run.Until(() => box.state == TimedBox.TimedBoxState.waiting));
            User.TimedBagSlot bag = run.Server.FindUser(PlayerData.Instance.Id).TimedBags.Single();
            Assert.Equal("waiting", bag.Status);

            // its unlock time goes by (on the server's clock too)
            bag.UnlockAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Assert.True(run.Until(() => box.state == TimedBox.TimedBoxState.ready));
            Part<Button>(Slot1(), "OnBoxRelease").Press();
            Assert.NotEmpty(OpenAndReveal(run));
            Assert.Null(Manager<BoxesManager>.Instance.TimedBoxesSlots[0]);
            Assert.Empty(run.Server.FindUser(PlayerData.Instance.Id).TimedBags);
        }
    }

    [Fact]
    public void OpenNowWithTooFewGemsIsRefusedAndTheBoxStays()
    {
        using (GameRun run = StartPlayer(5, string.Empty, "{\"Slot\":1,\"BagId\":3101,\"Status\":\"collected\"}"))
        {
            InMainMenu(run);
            TimedBox box = Manager<BoxesManager>.Instance.TimedBoxesSlots[0];
            Part<Button>(Slot1(), "OnBoxRelease").Press();
            Part<Button>(UIManager.Instance.Get<UIUnlockBoxPopup>(), "btOpenNow").Press();
            run.Until(() => false, 0.5f);

            Assert.False(UIManager.Instance.IsActiveInScene<UIOpenBoxPage>());
            Assert.Same(box, Manager<BoxesManager>.Instance.TimedBoxesSlots[0]);
            Assert.Equal(TimedBox.TimedBoxState.collected, box.state);
            Assert.Equal(5UL, PlayerData.Instance.CurrenciesData.HardCurrency);
            Assert.Equal(5UL, run.Server.FindUser("1001").Gems);
            Assert.Single(run.Server.FindUser("1001").TimedBags);
        }
    }

    [Fact]
    public void ProgressiveRewardWithNoAdToShowCollectsNothing()
    {
        using (GameRun run = new GameRun())
        {
            InMainMenu(run);
            Part<Button>(UIManager.Instance.Get<UIMain>(), "Signal_OnFreeCoinsRelease").Press();
            UIFreeCoinsPopup popup = UIManager.Instance.Get<UIFreeCoinsPopup>();
            ProgressiveRewardAdContent first = popup.GetAllProgressives()[0];
            Assert.Equal(ProgressiveRewardAdContent.State.Idle, first.GetCurrentState());

            Part<Button>(first, "Signal_OnCollectRelease").Press();
            Assert.True(UIManager.Instance.IsActiveInScene<UITargetAdsNegativePopup>());
            Assert.False(popup.IsCollectingReward);
            Assert.Equal(ProgressiveRewardAdContent.State.Idle, first.GetCurrentState());
            Assert.Equal(1000UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
        }
    }
}
