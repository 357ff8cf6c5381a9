/*
 * Reads each "playerMatchesList" row into a TierConfig and indexes it by its ID so GetTierConfig
 * can look tiers up. OnConfigFileProcessed rebuilds the whole dictionary, delegating field
 * extraction to ParseTierData, which maps row columns onto TierConfig properties and converts a
 * few text cells into enums, floats and booleans. GetTierConfig returns null for unknown IDs or
 * when no file has been processed yet. parsePrizes is a standalone helper that turns bracketed,
 * delimited text into a jagged int array.
 */
using System.Collections.Generic;


public class TiersConfigurationHandler : ConfigHandler
{
    /// <summary>
    /// Stays null until OnConfigFileProcessed runs.
    /// </summary>
    public Dictionary<int, TierConfig> TiersConfigByID;

    public TiersConfigurationHandler()
    { }

    public TierConfig GetTierConfig(int id)
    {
        // The null check lets callers query before the configuration has loaded.
        if ((TiersConfigByID != null) && (TiersConfigByID.ContainsKey(id)))
        {
            return TiersConfigByID[id];
        }
        return null;
    }

    public override void OnConfigFileProcessed()
    {
        TiersConfigByID = new Dictionary<int, TierConfig>();

        var rows = ConfigurationParser.GetList("playerMatchesList");

        foreach (ConfigurationRow row in rows)
        {
            TierConfig tierConfig = ParseTierData(row);
            // Dictionary.Add throws on a repeated ID, so two rows with the same id, or two rows
            // both lacking one and defaulting to 0, stop processing at the second row.
            TiersConfigByID.Add(tierConfig.ID, tierConfig);
        }
    }

    private TierConfig ParseTierData(ConfigurationRow tierRow)
    {
        TierConfig tierConfig = new TierConfig();

        tierConfig.ID = tierRow.GetInt("id", 0);
        tierConfig.DisplayName = tierRow.GetString("name");
        tierConfig.Environment = tierRow.GetInt("environment", 0);
        tierConfig.TerrainType = tierRow.GetEnum<TerrainType>("terrainType");
        tierConfig.ScrollIdx = tierRow.GetInt("scrollIdx", 0);
        tierConfig.StageName = tierRow.GetString("level");
        
        string packageName = tierRow.GetString("packageName");
        // The row's default placeholder string becomes an empty PackageName.
        tierConfig.PackageName = packageName.Equals(ConfigurationRow.DEFAULT_STRING_VALUE) ? string.Empty : packageName;
        tierConfig.HolesCount = tierRow.GetInt("holesCount", 0);
        tierConfig.Fee = tierRow.GetInt("fee", 0);
        tierConfig.Prizes = tierRow.GetIntArray("prize");
        tierConfig.UnlockDifficulties = tierRow.GetIntArray("unlockDifficulty");
        tierConfig.Taxes = tierRow.GetInt("taxes", 0);
        // Enum.Parse is case-sensitive here and throws if the text is not a GameplayTypes member
        // name.
        tierConfig.GameplayType = (GameManager.GameplayTypes)System.Enum.Parse(typeof(GameManager.GameplayTypes), tierRow.GetString("tierGameplay"));
        tierConfig.RewardXpWin = tierRow.GetIntArray("xpRewardWin");
        tierConfig.MatchDuration = tierRow.GetInt("matchDuration", 0);
        tierConfig.PopulationThresholds = tierRow.GetIntArray("populationThresholds");
        tierConfig.PopulationMultipliers = tierRow.GetFloatArray("populationMultipliers");
        tierConfig.PopulationRandomPlusPerc = tierRow.GetIntArray("populationRandomPlusPerc");
        tierConfig.AmbienceSoundName = tierRow.GetString("ambienceSoundName");
        
        string ambienceVolume = tierRow.GetString("ambienceSoundVolume");
        // "none" or an empty cell gives 0.3. Other text is parsed with the invariant culture, so
        // "0.5" reads as one half under any locale, and non-numeric text throws FormatException.
        tierConfig.AmbienceSoundVolume = (ambienceVolume.Equals("none") || ambienceVolume.Equals(string.Empty)) ? 0.3f : float.Parse(ambienceVolume, System.Globalization.CultureInfo.InvariantCulture);
        
        // Any casing of "yes" enables the light; every other value disables it.
        tierConfig.PlayerLightEnabled = tierRow.GetString("playerLightEnabled").ToLower() == "yes";
        tierConfig.LevelLock = tierRow.GetInt("levelLock", 0);
        // Only the exact value 1 makes the tier available.
        tierConfig.AvailableForChallenge = tierRow.GetInt("availableForChallenge", 0) == 1;
        tierConfig.MaxPlayer = tierRow.GetInt("maxPlayer");
        
        // Shader/Post Effects data
        tierConfig.BloomThreshold     = tierRow.GetFloat("BloomThreshold");
        tierConfig.BloomIntensity     = tierRow.GetFloat("BloomIntensity");
        tierConfig.BgColor            = tierRow.GetColor("BgColor");
        tierConfig.BgBoxColor         = tierRow.GetColor("BgBoxColor");
        tierConfig.ImgStrokeColor     = tierRow.GetColor("ImgStrokeColor");
        tierConfig.FontShadowColor    = tierRow.GetColor("FontShadowColor");

        tierConfig.InternalTierLogoSpriteName = tierRow.GetString("InternalTierLogoSpriteName");
        tierConfig.InternalTierSnapSpriteName = tierRow.GetString("InternalTierSnapSpriteName");
        
        return tierConfig;
    }

    /// <summary>
    /// Splits the input into entries on arraySeparator, then splits each entry on delimiter. For
    /// example, "[1;2],[3]" with ',' and ';' gives {{1,2},{3}}.
    /// </summary>
    private int[][] parsePrizes(string inputStr, char arraySeparator, char delimiter)
    {
        string[] entries = inputStr.Split(arraySeparator);
        int[][] auxArray = new int[entries.Length][];

        string[] rowCells;
        int[] tmpArray;

        string cellData;

        for (int i = 0; i < entries.Length; i++)
        {
            // Brackets are stripped so that cells such as "[1" and "2]" parse as numbers.
            cellData = entries[i].Replace("[", string.Empty);
            cellData = cellData.Replace("]", string.Empty);

            rowCells = cellData.Split(delimiter);
            tmpArray = new int[rowCells.Length];

            for (int j = 0; j < rowCells.Length; j++)
            {
                // A cell that fails to parse is left as 0, because TryParse writes 0 on failure.
                int.TryParse(rowCells[j], out tmpArray[j]);
            }

            auxArray[i] = tmpArray;
        }

        return auxArray;
    }
}
