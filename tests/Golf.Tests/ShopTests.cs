using System;
using System.Linq;
using JalneLio.Store.Implementations;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// The shop from the footer: a currency pack from the store (unpaid, or paid by the test's own call), and the day's deal cards bought with coins.
public class ShopTests
{
    // The player 1001 of the server's store with these coins, owning the basic grass club, logged in with its saved token
    static GameRun StartPlayer(int coins)
    {
        return GameRun.ReturningPlayer("token-1001", "{\"Id\":\"1001\",\"DisplayName\":\"Guest 1001\",\"Token\":\"token-1001\",\"Realm\":\"FREETOPLAY\",\"Coins\":" + coins
            + ",\"Gems\":20,\"Level\":1,\"Products\":{\"500\":1,\"6000\":1},\"EquippedClubs\":[500]}");
    }

    // The footer's shop button, then the shop once its items are there
    static UIShopPopup OpenShop(GameRun run)
    {
        Assert.True(run.Until(() => run.InMenu && UIManager.Instance.IsActiveInScene<UIMain>()));
        Part<Button>(UIManager.Instance.Get<UIFooter>(), "BtShop").Press();
        UIShopPopup shop = UIManager.Instance.Get<UIShopPopup>();
        Assert.True(run.Until(() => shop.GetComponentsInChildren<UIShopPurchaseItem>().Count(i => i.currentData != null && i.currentData.ID == "coins_pack_5") == 1));
        return shop;
    }

    static void BuyPack(UIShopPopup shop, string id)
    {
        UIShopCurrencyItem item = shop.GetComponentsInChildren<UIShopCurrencyItem>().Single(i => i.currentData.ID == id);
        Part<Button>(item, "Signal_OnClick").Press();
    }

    static void BuyDealCard(GameRun run, UIShopPopup shop, int index)
    {
        Part<Button>(shop.GetComponentsInChildren<UIShopDealItem>()[index], "Signal_OnBuyRelease").Press();
        Part<Button>(UIManager.Instance.Get<UIShopDealDescriptionPopup>(), "Signal_OnBuyRelease").Press();
    }

    [Fact]
    public void UnpaidStoreGrantsNothingAndRestoreFindsNone()
    {
        using (GameRun run = new GameRun())
        {
            UIShopPopup shop = OpenShop(run);
            UIShopCurrencyItem pack = shop.GetComponentsInChildren<UIShopCurrencyItem>().Single(i => i.currentData.ID == "gems_pack_0");
            Assert.Equal("1.99 M$", Part<Text>(pack, "TfPrice").text);

            BuyPack(shop, "gems_pack_0");
            Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UIFeedbackMessage>()));
            Assert.Equal(LocalizationManager.Instance.GetLocaleString("purchase_aborted"), Part<Text>(UIManager.Instance.Get<UIFeedbackMessage>(), "tfMessage").text);
            Assert.Equal(20UL, PlayerData.Instance.CurrenciesData.HardCurrency);
            Assert.Equal(20UL, run.Server.FindUser(PlayerData.Instance.Id).Gems);

            UIManager.Instance.Hide<UIFeedbackMessage>();
            Part<Button>(UIManager.Instance.Show<UIOptionsPage>(), "Signal_OnRestorePurchasesRelease").Press();
            Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UIFeedbackMessage>()));
            Assert.Equal(LocalizationManager.Instance.GetLocaleString("option_restore_purchase_success"), Part<Text>(UIManager.Instance.Get<UIFeedbackMessage>(), "tfMessage").text);
            Assert.Equal(20UL, PlayerData.Instance.CurrenciesData.HardCurrency);
        }
    }

    [Fact]
    public void PaidReceiptCheckedByTheServerGrantsThePack()
    {
        BillingStore.PaysPurchases = true;
        try
        {
            using (GameRun run = new GameRun())
            {
                UIShopPopup shop = OpenShop(run);
                BuyPack(shop, "gems_pack_0");

                Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UIGenericPrizePopup>()));
                Assert.Equal(70UL, run.Server.FindUser(PlayerData.Instance.Id).Gems);
                UIGenericPrizePopup prize = UIManager.Instance.Get<UIGenericPrizePopup>();
                Assert.Equal("50", Part<Text>(prize, "tfAmount").text);

                Part<Button>(prize, "btCollect").Press();
                Assert.Equal(70UL, PlayerData.Instance.CurrenciesData.HardCurrency);
                Assert.True(GolfInApps.Instance.UserIsPurchaser);
            }
        }
        finally
        {
            BillingStore.PaysPurchases = false;
        }
    }

    [Fact]
    public void DealCardBoughtWithCoins()
    {
        using (GameRun run = StartPlayer(1000))
        {
            UIShopPopup shop = OpenShop(run);
            ShopCard card = Manager<DealsManager>.Instance.GetThisDealCard(0);
            Club club = Manager<ClubsManager>.Instance.GetClub(card.GetProductId());
            int cards = club.Quantity;

            BuyDealCard(run, shop, 0);
            Assert.True(run.Until(() => Manager<DealsManager>.Instance.GetThisDealCard(0).GetRemaining() == 2));
            Assert.Equal(500UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
            // the deal shows as bought at once (DealsManager.SimulateDealSuccesful); the server takes the coins when the request reaches it
            Assert.True(run.Until(() => run.Server.FindUser("1001").Coins == 500UL));
            Assert.Equal(cards + 1, club.Quantity);
            Assert.Equal("500", Part<Text>(UIManager.Instance.Get<UIHeader>(), "TfSoftCurrency").text);

            // after the deal, the match fee that the server pushes reaches the header
            Environment.SetEnvironmentVariable("GOLF_SERVER_MATCH_WAIT", "0.2");
            Part<Button>(UIManager.Instance.Get<UIFooter>(), "BtHome").Press();
            HandlerButton(UIManager.Instance.Get<UIMain>(), "OnPlayClickStandard").Press();
            HandlerButton(UIManager.Instance.Get<UITiersPage>().GetComponentsInChildren<UITierItem>().First(t => t.BtnsEnabled), "Signal_OnBtTierRelease").Press();
            Assert.True(run.Until(() => run.Server.FindUser("1001").Coins == 450));
            Assert.True(run.Until(() => Part<Text>(UIManager.Instance.Get<UIHeader>(), "TfSoftCurrency").text == "450", 2f));
        }
    }

    [Fact]
    public void DealCardWithTooFewCoinsOpensTheCoinsSectionInstead()
    {
        using (GameRun run = StartPlayer(100))
        {
            UIShopPopup shop = OpenShop(run);
            BuyDealCard(run, shop, 0);

            Assert.False(UIManager.Instance.IsActiveInScene<UIShopDealDescriptionPopup>());
            Assert.True(run.Until(() => shop.GetComponentInChildren<UIScrollableArea>().name == "SoftCurrency"));
            run.Until(() => false, 0.3f);
            Assert.Equal(3, Manager<DealsManager>.Instance.GetThisDealCard(0).GetRemaining());
            Assert.Equal(100UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
            Assert.Equal(100UL, run.Server.FindUser("1001").Coins);
        }
    }
}
