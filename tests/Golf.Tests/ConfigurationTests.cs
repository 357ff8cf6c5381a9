using Xunit;

[Collection("Engine")]
public class ConfigurationTests
{
    [Fact]
    public void LoginFillsTheHandlersFromTheSessionState()
    {
        using (GameRun run = new GameRun())
        {
            bool processed = false;
            ConfigurationManager.Instance.ConfigurationFileProcessed += () => processed = true;
            Assert.True(run.Until(() => processed && run.InMenu));

            ConfigurationManager manager = ConfigurationManager.Instance;
            TierConfig tier = manager.TiersConfigs.GetTierConfig(100);
            Assert.Equal(TerrainType.Sand, tier.TerrainType);
            Assert.Equal(GameManager.GameplayTypes.standard, tier.GameplayType);
            Assert.Equal(new[] { 1000, 0 }, tier.Prizes);
            Assert.Equal(string.Empty, tier.PackageName);

            Assert.Equal("Desert", manager.HolesConfigs.GetEnvConfig(tier.Environment).SceneName);
            HoleConfig hole = manager.HolesConfigs.GetHoleConfigsByEnvId(tier.Environment)[2];
            Assert.Equal("Hole_Desert_03", hole.HolePrefabName);
            Assert.Equal(3, hole.Par);

            ProductData bag = manager.ProductsDataConfigs.GetProductData("bag_vip");
            Assert.Equal(3002, bag.ProductId);
            Assert.Equal(250, bag.PurchasePrice);
            Assert.Contains(bag, manager.ShopConfigs.ShopSectionsList.Find(s => s.SectionID == "Boxes").Purchases);

            ClubConfig club = manager.ClubConfigs.ClubConfigsById[601];
            Assert.Equal(new[] { 500, 1000, 40, 80 }, club.UpgradeCosts);
            Assert.Equal("cash", club.ProductData.CurrencyList[2]);
            Assert.Equal(6, manager.ClubConfigs.GetGemsQuantityForUpgrade(3, CustomizationItemRarity.vip));
        }
    }

    [Fact]
    public void MissingOrMalformedCellsGetTheHandlersDefaults()
    {
        using (new GameRun())
        {
            ConfigurationManager manager = ConfigurationManager.Instance;
            manager.OnSessionStateReceived(
                "[playerMatchesList]\n" +
                "id | tierGameplay | fee | levelLock | ambienceSoundVolume\n" +
                "7  | rush         | 5O  |\n" +
                "[socialConfig]\n" +
                "giftCooldown | isGiftingPopupEnabled\n" +
                "soon         |\n");

            TierConfig tier = manager.TiersConfigs.GetTierConfig(7);
            Assert.Equal(0, tier.Fee);
            Assert.Equal(0, tier.LevelLock);
            Assert.Equal(0.3f, tier.AmbienceSoundVolume);
            Assert.Equal(string.Empty, tier.PackageName);
            Assert.Equal(24 * 60 * 60, manager.SocialConfigHandler.CurrentGiftingConfigData.GiftCooldownSecs);
        }
    }
}
