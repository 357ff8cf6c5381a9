using System.Collections.Generic;
using AssetBundles;

// Environments (list "environmentsList") and their holes (list "holesList").
public class HolesConfigurationHandler : ConfigHandler
{
    public Dictionary<int, EnvironmentConfig> EnvConfigByID;

    private Dictionary<int, HoleConfig> holeConfigByID;
    private Dictionary<int, List<HoleConfig>> holeConfigsByEnvId;

    public override void OnConfigFileProcessed()
    {
        EnvConfigByID = new Dictionary<int, EnvironmentConfig>();
        foreach (ConfigurationRow row in ConfigurationParser.GetList("environmentsList"))
        {
            EnvironmentConfig env = new EnvironmentConfig();
            env.ID = row.GetInt("id");
            env.SceneName = row.GetString("sceneName");
            env.DownloadRule = row.GetEnum<BundleDownloadRule>("downloadRule");
            EnvConfigByID.Add(env.ID, env);
        }

        holeConfigByID = new Dictionary<int, HoleConfig>();
        holeConfigsByEnvId = new Dictionary<int, List<HoleConfig>>();
        foreach (ConfigurationRow row in ConfigurationParser.GetList("holesList"))
        {
            HoleConfig hole = new HoleConfig();
            hole.ID = row.GetInt("id");
            hole.EnvironemntId = row.GetInt("environmentId");
            hole.HolePrefabName = row.GetString("holePrefabName");
            hole.Difficulty = row.GetInt("difficulty");
            hole.Par = row.GetInt("par");
            hole.DownloadBotsAssetBundle = row.GetBool("downloadBotsAssetBundle");
            hole.BotsAssetBundleName = row.GetString("botsAssetBundleName", string.Empty);
            holeConfigByID.Add(hole.ID, hole);

            if (!holeConfigsByEnvId.ContainsKey(hole.EnvironemntId))
            {
                holeConfigsByEnvId.Add(hole.EnvironemntId, new List<HoleConfig>());
            }
            holeConfigsByEnvId[hole.EnvironemntId].Add(hole);
        }
    }

    public EnvironmentConfig GetEnvConfig(int envId)
    {
        EnvironmentConfig env;
        return EnvConfigByID.TryGetValue(envId, out env) ? env : null;
    }

    public HoleConfig GetHoleConfig(int holeId)
    {
        HoleConfig hole;
        return holeConfigByID.TryGetValue(holeId, out hole) ? hole : null;
    }

    public List<HoleConfig> GetHoleConfigsByEnvId(int envId)
    {
        List<HoleConfig> holes;
        return holeConfigsByEnvId.TryGetValue(envId, out holes) ? holes : null;
    }

    public List<HoleConfig> GetHoleConfigs()
    {
        return new List<HoleConfig>(holeConfigByID.Values);
    }
}
