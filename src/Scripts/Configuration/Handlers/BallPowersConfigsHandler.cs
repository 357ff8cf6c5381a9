/*
 * Indexes perksList rows by id as BallPowerConfig objects that hold an id and a display name, for
 * lookup by id or as a freshly built list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallPowersConfigsHandler : ConfigHandler 
{
    private Dictionary<int, BallPowerConfig> powersConfigByID = new Dictionary<int, BallPowerConfig>();

    public List<BallPowerConfig> AllBallPowerList()
    {
        List<BallPowerConfig> powerConfigList = new List<BallPowerConfig>();
        powerConfigList.AddRange(powersConfigByID.Values);
        return powerConfigList;
    }

    public BallPowerConfig GetBallPowerConfig(int id)
    {
        // Throws KeyNotFoundException for an id that had no row.
        return powersConfigByID[id];
    }

    public override void OnConfigFileProcessed()
    {
        List<ConfigurationRow> list = ConfigurationParser.GetList("perksList", false);
        foreach (ConfigurationRow row in list)
        {
            BallPowerConfig config = new BallPowerConfig();
            config.ID = row.GetInt("id", 0);
            config.DisplayName = row.GetString("name");
            // Dictionary.Add throws if two rows share an id.
            powersConfigByID.Add(config.ID, config);
        }
    }
}
