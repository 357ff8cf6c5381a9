using System;
using System.Collections.Generic;
using golf;

public class StageDownloadHelperConfigurationHandler : ConfigHandler
{
    private Dictionary<int, int> maxDifficultyToDownloadPerLevel = new Dictionary<int, int>();
    private int maxLevel = -1;
    private int minLevel = 99;

    public StageDownloadHelperConfigurationHandler()
    {
    }

    public override void OnConfigFileProcessed()
    {
        List<ConfigurationRow> configRows = ConfigurationParser.GetList("holesToDownloadPerPlayerLevel");

        int previousPlayerLevel = 0;
        int firstPlayerLevelFound = -1;
        foreach (ConfigurationRow row in configRows)
        {
            int playerLevel = row.GetInt("playerLevel");
            int difficulty = row.GetInt("difficultyOfHolesToDownload");

            if (minLevel > playerLevel)
            {
                minLevel = playerLevel;
            }

            if (firstPlayerLevelFound == -1)
            {
                firstPlayerLevelFound = playerLevel;
            }
            
            if (maxLevel < playerLevel)
            {
                maxLevel = playerLevel;
            }

            maxDifficultyToDownloadPerLevel.Add(playerLevel, difficulty);

            // Fill in the missing levels with the same hole difficulty as the next level found
            // this is useful for testing purposes when you are using a player with a level that
            // doesn't have a higher level defined. Just to be sure we have stages downloaded
            if (playerLevel >= firstPlayerLevelFound && (previousPlayerLevel >= firstPlayerLevelFound) && playerLevel > previousPlayerLevel)
            {
                int levelsToFill = playerLevel - previousPlayerLevel;
                for (int i = 1; i <= levelsToFill; ++i)
                {
                    int fillInLevel = playerLevel - i;
                    if (!maxDifficultyToDownloadPerLevel.ContainsKey(fillInLevel))
                    {
                        maxDifficultyToDownloadPerLevel.Add(playerLevel - i, difficulty);
                    }
                }
            }

            previousPlayerLevel = playerLevel;
        }
    }

    public List<HoleConfig> GetHolesToDownloadRightAfterTutorial()
    {
        List<HoleConfig> holesToDownload = new List<HoleConfig>();
        
        try
        {
            List<HoleConfig> holeConfigs = ConfigurationManager.Instance.HolesConfigs.GetHoleConfigsByEnvId((int) ownership_info.environment.windmill);
            foreach (HoleConfig holeConfig in holeConfigs)
            {
                if (holeConfig.Difficulty == (int) ownership_info.level_type.begginer)
                {
                    holesToDownload.Add(holeConfig);
                }
            }
        }
        catch (Exception)
        {
        }

        return holesToDownload;
    }
    
    public List<HoleConfig> GetHolesToDownloadForLevel(int playerLevel)
    {
        // This is only for testing purposes, in the case
        // we have a level lower or higher than the ones defined on the config
        // we still want to have stages downloaded, so it will return the min
        // or max levels depending on the currently level set for the player
        if (playerLevel < minLevel)
        {
            playerLevel = minLevel;
        }

        if (playerLevel > maxLevel)
        {
            playerLevel = maxLevel;
        }
        
        List<HoleConfig> holesToDownload = new List<HoleConfig>();
        
        try
        {
            int hardestHoleDifficultyToDownload = maxDifficultyToDownloadPerLevel[playerLevel];
            
            List<HoleConfig> holeConfigs = ConfigurationManager.Instance.HolesConfigs.GetHoleConfigs();
            foreach (HoleConfig holeConfig in holeConfigs)
            {
                if (holeConfig.Difficulty > hardestHoleDifficultyToDownload)
                {
                    continue;
                }
                
                holesToDownload.Add(holeConfig);
            }
        }
        catch (Exception)
        {
        }

        return holesToDownload;
    }
}
