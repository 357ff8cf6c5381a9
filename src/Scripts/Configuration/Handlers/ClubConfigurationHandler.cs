/*
 * Loads club configurations, filters them by the running client's version, and indexes them as a
 * list, by id and by terrain. It also loads upgrade purchase data and gem rewards per rarity and
 * level. Purchase upgrade rows are parsed before club rows because ParseClubConfig looks up each
 * club's purchase data by its upgrade tag. Club parsing also reads the customization configs from
 * ConfigurationManager.Instance, so those must already be loaded when this runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ClubConfigurationHandler : ConfigHandler
{
    public List<ClubConfig> ClubConfigs { get; internal set; }
    public Dictionary<int, ClubConfig> ClubConfigsById { get; internal set; }
    public Dictionary<TerrainType, ClubConfig> ClubConfigsByTerrainType { get; internal set; }

    /// <summary>
    /// Maps rarity, then level, to a gem reward amount, filled from clubUpgradeRewards.
    /// </summary>
    private Dictionary<CustomizationItemRarity, Dictionary<int, int>> gemsUpgradeMapByRarity;
    private Dictionary<string, PurchaseUpgradesDataConfig> purchaseUpgradesDictionary;

    public override void OnConfigFileProcessed()
    {
        ParsePurchaseUpgradesList();

        List<ConfigurationRow> rows;

        ClubConfigs = new List<ClubConfig>();
        ClubConfigsById = new Dictionary<int, ClubConfig>();
        ClubConfigsByTerrainType = new Dictionary<TerrainType, ClubConfig>();

        // The client version constant is converted to an id that can be compared with the min and
        // max version columns.
        int clientVersionId = ConfigurationManager.Instance.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION);

        rows = ConfigurationParser.GetList("club", false);
        foreach (ConfigurationRow row in rows)
        {
            int minVersion = row.GetInt("minClientVersion", 0);
            int maxVersion = row.GetInt("maxClientVersion", 0);

            // A maxVersion of 0 means there is no upper bound. For example, client id 5 with min 3
            // and max 4 is skipped, while min 3 and max 0 keeps it.
            if ((maxVersion > 0 && clientVersionId > maxVersion) || clientVersionId < minVersion)
            {
                continue;
            }

            ClubConfig clubConfig = ParseClubConfig(row);
            ClubConfigs.Add(clubConfig);

            // Every kept club goes into ClubConfigs, but for a repeated id or terrain only the
            // first club is indexed in the dictionaries.
            if (!ClubConfigsById.ContainsKey(clubConfig.Id))
            {
                ClubConfigsById.Add(clubConfig.Id, clubConfig);
            }

            if (!ClubConfigsByTerrainType.ContainsKey(clubConfig.Terrain))
            {
                ClubConfigsByTerrainType.Add(clubConfig.Terrain, clubConfig);
            }
        }

        rows = ConfigurationParser.GetList("clubUpgradeRewards", false);
        gemsUpgradeMapByRarity = new Dictionary<CustomizationItemRarity, Dictionary<int, int>>();
        foreach (ConfigurationRow row in rows)
        {
            CustomizationItemRarity rarity = row.GetEnum<CustomizationItemRarity>("Rarity");
            if (!gemsUpgradeMapByRarity.ContainsKey(rarity))
            {
                Dictionary<int, int> upgradeMap = new Dictionary<int,int>();
                gemsUpgradeMapByRarity.Add(rarity, upgradeMap);
            }

            int level = row.GetInt("Level", 0);
            int rewardQuatity = row.GetInt("RewardGemsAmount", 0);

            // Add throws if a rarity lists the same level twice.
            gemsUpgradeMapByRarity[rarity].Add(level, rewardQuatity);
        }
    }

    public int GetGemsQuantityForUpgrade(int level, CustomizationItemRarity rarity)
    {
        // Any failed lookup, such as a rarity or level with no row, yields 0 instead of an
        // exception.
        try
        {
            return gemsUpgradeMapByRarity[rarity][level];
        }
        catch (Exception)
        {
            return 0;
        }
    }

    private ClubConfig ParseClubConfig(ConfigurationRow row)
    {
        ClubConfig config = new ClubConfig();
        config.Id = row.GetInt("id", 0);
        config.QuantityId = row.GetInt("quantityId", 0);
        // Clubs without a matching customization item get empty purchase tags and common rarity.
        if (ConfigurationManager.Instance.CustomizationConfigs.GetItems().ContainsKey(config.Id))
        {
            CustomizationItemConfig customConfig = ConfigurationManager.Instance.CustomizationConfigs.GetItems()[config.Id];
            config.UpgradePurchaseTag = customConfig.UpgradePurchaseTag;
            config.DealPurchaseTag = customConfig.DealPurchaseTag;
            config.Rarity = customConfig.Rarity;
        }
        else
        {
            config.UpgradePurchaseTag = string.Empty;
            config.DealPurchaseTag = string.Empty;
            config.Rarity = CustomizationItemRarity.common;
        }
        config.Tag = row.GetString("tag").ToLower();
        config.LevelToUnlock = row.GetInt("level", 0);
        config.Terrain = row.GetEnum<TerrainType>("type");
        config.AccuracyLevels = row.GetIntArray("accuracy", ',');
        config.PowerLevels = row.GetIntArray("power", ',');
        config.GuidelineLevels = row.GetIntArray("guideline", ',');
        config.LevelValues = row.GetIntArray("maxValuePerLevel", ',');
        config.MinClientVersion = row.GetInt("minClientVersion", 0);
        config.MinTier = row.GetInt("minTier", 0);
        config.AssetBundlePakageName = row.GetString("package");
        // GetPurchaseUpgradesInfo uses the dictionary indexer, so a tag with no
        // purchasesUpgradesList row throws KeyNotFoundException, and the exception propagates out
        // of OnConfigFileProcessed, stopping processing of the remaining clubs.
        config.ProductData = GetPurchaseUpgradesInfo(config.UpgradePurchaseTag);
        if(config.ProductData != null)
        {
            // Upgrade costs are the purchase row's price array, shared by reference rather than
            // copied.
            config.UpgradeCosts = config.ProductData.PriceList;
        }

        return config;
    }

    public PurchaseUpgradesDataConfig GetPurchaseUpgradesInfo(string upgradeType)
    {
        return purchaseUpgradesDictionary[upgradeType];
    }

    private void ParsePurchaseUpgradesList()
    {
        purchaseUpgradesDictionary = new Dictionary<string, PurchaseUpgradesDataConfig>();

        List<ConfigurationRow> list = ConfigurationParser.GetList("purchasesUpgradesList", false);
        foreach (ConfigurationRow row in list)
        {
            PurchaseUpgradesDataConfig config = new PurchaseUpgradesDataConfig();

            config.Type = row.GetString("type");
            config.PriceList = row.GetIntArray("priceList", ',');
            config.CurrencyList = row.GetStringArray("currencyList", ',');

            // Keyed by type, so a repeated type throws on Add.
            purchaseUpgradesDictionary.Add(config.Type, config);
        }
    }
}
