/*
 * Builds two id-keyed lookups from configuration: plain boxes from bagsList and timed boxes from
 * timedBagsList, with each row mapped to a config object by its own parse method. Both
 * dictionaries are recreated on every processing pass, so lookups reflect only the latest pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxesConfigurationHandler : ConfigHandler
{
    private Dictionary<int, BoxConfig> boxesDictionary;
    private Dictionary<int, TimedBoxConfig> timedBoxesDictionary;

    public override void OnConfigFileProcessed()
    {
        boxesDictionary = new Dictionary<int, BoxConfig>();
        List<ConfigurationRow> rowList = ConfigurationParser.GetList("bagsList", false);

        foreach (ConfigurationRow row in rowList)
        {
            BoxConfig box = parseBoxConfig(row);
            // Add throws ArgumentException when two bagsList rows share an id.
            boxesDictionary.Add(box.ID, box);
        }

        timedBoxesDictionary = new Dictionary<int, TimedBoxConfig>();
        rowList = ConfigurationParser.GetList("timedBagsList", false);

        foreach (ConfigurationRow row in rowList)
        {
            TimedBoxConfig box = parseTimedBoxConfig(row);
            timedBoxesDictionary.Add(box.ID, box);
        }
    }

    private BoxConfig parseBoxConfig(ConfigurationRow row)
    {
        // A plain box reads its category from the itemsType column, while a timed box reads its
        // category from the category column.
        return new BoxConfig()
        {
            ID = row.GetInt("id", 0),
            Category = row.GetEnum<BoxCategory>("itemsType"),
            ItemsNumber = row.GetInt("itemsNumber", 0),
            PremiumCards = row.GetInt("premiumCards", 0),
            VipCards = row.GetInt("vipCards", 0)
        };
    }
    private TimedBoxConfig parseTimedBoxConfig(ConfigurationRow row)
    {
        TimedBoxConfig timedBoxConfig = new TimedBoxConfig();

        timedBoxConfig.ID = row.GetInt("id", 0);
        timedBoxConfig.ItemNumber = row.GetInt("itemsNumber", 0);
        timedBoxConfig.SetCategory(row.GetEnum<BoxCategory>("category"));
        timedBoxConfig.TierId = row.GetInt("tierId", 0);
        // TimeMax, OpenPricePerTime and TimePerPrice are stored as the raw integers from the
        // table, with no conversion here.
        timedBoxConfig.TimeMax = row.GetInt("time", 0);
        timedBoxConfig.OpenPriceType = row.GetString("priceType");
        timedBoxConfig.OpenPricePerTime = row.GetInt("pricePerTime", 0);
        timedBoxConfig.TimePerPrice = row.GetInt("timePerPrice", 0);
        timedBoxConfig.coinsPrizeDesc = row.GetString("coinsPrizeDesc");
        timedBoxConfig.cardsPrizeDesc = row.GetString("cardsPrizeDesc");
        timedBoxConfig.cashPrizeDesc = row.GetString("cashPrizeDesc");
        timedBoxConfig.canGetPremium = row.GetBool("canGetPremium");
        timedBoxConfig.canGetVip = row.GetBool("canGetVip");
        return timedBoxConfig;
    }


    /// <summary>
    /// Returns null rather than throwing for an unknown id, and GetTimedBoxConfig behaves the same
    /// way.
    /// </summary>
    public BoxConfig GetBoxConfig(int id)
    {
        if (this.boxesDictionary.ContainsKey(id))
        {
            return this.boxesDictionary[id];
        }
        return null;
    }

    /// <summary>
    /// A linear scan that returns the first box with the category in dictionary enumeration order,
    /// or null if none matches. When several boxes share a category, only one of them can be
    /// reached here.
    /// </summary>
    public BoxConfig GetBoxConfig(BoxCategory cat)
    {
        foreach (var box in boxesDictionary)
        {
            if (box.Value.Category == cat)
            { return box.Value; }
        }

        return null;
    }

    public TimedBoxConfig GetTimedBoxConfig(int id)
    {
        if (this.timedBoxesDictionary.ContainsKey(id))
        {
            return this.timedBoxesDictionary[id];
        }
        return null;
    }
}
