/*
 * Holds one club's owned quantity and level together with its ClubConfig, and derives stats,
 * upgrade thresholds, costs and UI assets from them. The stat getters read the config's per-level
 * arrays at index Level - 1, while the NextUpgrade methods read index Level, and both clamp to the
 * array bounds. Quantity thresholds come from Config.LevelValues, where entry i is the quantity
 * needed to reach level i + 1. Icons and terrain colors come from database lookups that fall back
 * to defaults when a lookup fails.
 */
using System;
using UnityEngine;

public class Club
{
    public TerrainType Terrain;
    public ClubConfig Config; 
    public ClubStatGuideLineConfig CurrentGuidelineStats;
    public ClubStatPowerConfig CurrentPowerStats;
    public ClubStatAccuracyConfig CurrentAccuracyStats;

    public int ID;

    private CharacterCustomizationModelSO clubModelSO;

    /// <summary>
    /// Set equal to Quantity by the quantity constructor; getQuantity(true) reads it instead of
    /// Quantity.
    /// </summary>
    public int PrevQuantity;
    public int Quantity;
    /// <summary>
    /// For the stat arrays, level 1 reads entry 0, and level 0 also reads entry 0 after clamping.
    /// </summary>
    public int Level;

    public int SkillPower;
    public int SkillAccuracy;
    public int SkillGuideline;

    public Club()
    { }

    public Club(ClubConfig cfg)
    {
        Config = cfg;
        Terrain = cfg.Terrain;
        ID = cfg.Id;
    }

    public Club(ClubConfig cfg, int quantity, int level = 0)
    {
        Config = cfg;
        Terrain = cfg.Terrain;
        ID = cfg.Id;
        Quantity = quantity;
        PrevQuantity = quantity;
        Level = level;
    }

    public int GetAccuracyLevel()
    {
        // Example: with 5 entries, Level 3 gives index 2, Level 9 clamps to 4 and Level 0 clamps
        // to 0.
        int level = Mathf.Clamp(Level - 1, 0, Config.AccuracyLevels.Length - 1);
        int value = Config.AccuracyLevels[level];
        return value;
    }

    public int GetBaseAccuracy()
    {
        return Config.AccuracyLevels[0];
    }

    public int GetPowerLevel()
    {
        int level = Mathf.Clamp(Level - 1, 0, Config.PowerLevels.Length - 1);
        int value = Config.PowerLevels[level];
        return value;
    }
    
    public int GetBasePower()
    {
        return Config.PowerLevels[0];
    }

    public int GetGuidelineLevel()
    {
        int level = Mathf.Clamp(Level - 1, 0, Config.GuidelineLevels.Length - 1);
        int value = Config.GuidelineLevels[level];
        return value;
    }
    
    public int GetBaseGuideline()
    {
        return Config.GuidelineLevels[0];
    }

    public Sprite GetClubIconForUi()
    {
        // Caches the found model; while the lookup finds nothing it is retried on every call,
        // keyed by the lower-cased tag.
        if (!clubModelSO) {
        clubModelSO = Manager<CharacterCustomizationManager>.Get().GetCustomizationModel(Config.Tag.ToLower());
        }

        if (clubModelSO == null)
        {
            return null;
        }
        

        return clubModelSO.EquipIcon;
    }

    public Sprite GetTerrainIcon()
    {
        Sprite sprite = null;
        try
        {
            // Any exception from the lookup, including a missing entry, falls back to the UI
            // default sprite, as does an entry without an icon. This method reads Config.Terrain,
            // while the color getters read the Terrain field.
            sprite = DatabaseHandler.GetDatabaseOfType<UIClubsTerrainDatabase>()
                .Get<UIClubsTerrainData>(Config.Terrain.ToString()).TerrainIcon;
        }
        catch (Exception)
        {
            return UIManager.Instance.DefaultSprite;
        }
        if (sprite == null)
        {
            return UIManager.Instance.DefaultSprite;
        }
        return sprite;
    }
    
    public Color GetTerrainIconBgColor()
    {
        Color colorBG = Color.white;

        try
        {
            colorBG = DatabaseHandler.GetDatabaseOfType<UIClubsTerrainDatabase>().Get<UIClubsTerrainData>(Terrain.ToString()).TerrainBgColor;
        }
        catch (Exception)
        {
            return Color.white;
        }

        return colorBG;
    }
    
    public Color GetTerrainIconBgColorLine()
    {
        Color colorBgLine = Color.white;
        try
        {
            colorBgLine = DatabaseHandler.GetDatabaseOfType<UIClubsTerrainDatabase>().Get<UIClubsTerrainData>(Terrain.ToString()).TerrainBgColorLine;
        }
        catch (Exception e)
        {
            Debug.Log("NOT FOUND >>> " + e);
            return Color.white;
        }

        return colorBgLine;
    }

    public bool IsUnLocked()
    {
        return Quantity > 0;
    }

    public bool IsOwned()
    {
        return Quantity > 0;
    }

    public bool IsUnactive()
    {
        return !IsOwned() && IsUnLocked();
    }

    public void updateSkillValues()
    {
        // Each stat array gets its own clamped index from Level - 1, except the guideline index,
        // which is clamped from the power index and so is also bounded by the power array's
        // length.
        int level = Level - 1, index = level;
        int accuracyIndex = Mathf.Clamp(level, 0, Config.AccuracyLevels.Length - 1);
        index = Mathf.Clamp(level, 0, Config.PowerLevels.Length - 1);
        level = Mathf.Clamp(index, 0, Config.GuidelineLevels.Length - 1);
        SkillAccuracy = Config.AccuracyLevels[accuracyIndex];
        SkillPower = Config.PowerLevels[index];
        SkillGuideline = Config.GuidelineLevels[level];
    }

    public int NextUpgradePower(int extra = 0)
    {
        // Reads one entry past the current level: Level 2 with extra 0 gives index 2, the value
        // for level 3; extra looks further ahead.
        int index = Mathf.Clamp(Level + extra, 0, Config.PowerLevels.Length - 1);
        return Config.PowerLevels[index];
    }
    public int NextUpgradeGuideline(int extra = 0)
    {
        int index = Mathf.Clamp(Level + extra, 0, Config.GuidelineLevels.Length - 1);
        return Config.GuidelineLevels[index];
    }
    public int NextUpgradeAccuracy(int extra = 0)
    {
        int index = Mathf.Clamp(Level + extra, 0, Config.AccuracyLevels.Length - 1);
        return Config.AccuracyLevels[index];
    }

    public int getCurrentLevel()
    {
        return Level;
    }

    /// <summary>
    /// Counts thresholds from the start until one exceeds Quantity. Example: LevelValues {1, 3, 6}
    /// and Quantity 4 give 2; Quantity 0 gives 0.
    /// </summary>
    public int getLevelFromQuantity()
    {
        int[] levelValues = Config.LevelValues;
        int level = 0;
        foreach (var levelValue in levelValues)
        {
            if (Quantity >= levelValue)
            {
                ++level;
            }
            else
            {
                break;
            }
        }
        return level;
    }

    /// <summary>
    /// Returns the amount of clubs/scraps for the next level.
    /// </summary>
    /// <returns></returns>
    public int getQuantityForTheNextLevel(int plusExtra = 0)
    {
        // Quantity between the current and the next threshold. Example: {1, 3, 6}, Level 2,
        // plusExtra 0 gives next 6, current 3, result 3. Level 0 with no extra returns 1 without
        // reading thresholds.
        int[] levelValues = Config.LevelValues;
        int level = getCurrentLevel();
        
        int nextLevelQuantity = 0;
        if (level < Config.MaxLevel)
        {
            nextLevelQuantity = levelValues[Mathf.Clamp(level + plusExtra, 0, levelValues.Length - 1)];
        }

        int currentLevelQuantity = 0;
        if (level > 0)
        {
            currentLevelQuantity = levelValues[Mathf.Clamp((level - 1) + plusExtra, 0, levelValues.Length - 1)];
        }
        else if (plusExtra > 0)
        {
            currentLevelQuantity = levelValues[Mathf.Clamp(plusExtra - 1, 0, levelValues.Length - 1)];
        }
        else
        {
            return 1;
        }

        return nextLevelQuantity - currentLevelQuantity;
    }

    /// <summary>
    /// Returns the amount of clubs/scraps needed for the given level.
    /// </summary>
    /// <returns></returns>
    public int getQuantityForLevel(int level)
    {
        int[] levelValues = Config.LevelValues;

        int nextLevelQuantity = 0;
        // Example with {1, 3, 6}: level 2 gives 6 - 3 = 3 and level 0 gives 1 - 0 = 1; at or above
        // MaxLevel the next value is -1.
        if (level < Config.MaxLevel)
        {
            nextLevelQuantity = levelValues[Mathf.Clamp(level, 0, levelValues.Length - 1)];
        }
        else
        {
            nextLevelQuantity = -1;
        }

        int currentLevelQuantity = 0;
        if (level > 0)
        {
            currentLevelQuantity = levelValues[Mathf.Clamp(level - 1, 0, levelValues.Length - 1)];
        }

        return nextLevelQuantity - currentLevelQuantity;
    }

    public int getQuantity(bool usePrev = false)
    {
        int[] levelValues = Config.LevelValues;
        // Quantity minus the threshold at index Level - 1, applied only from Level 2 up. Example:
        // {1, 3, 6}, Level 3 and Quantity 8 give 8 - 6 = 2; at Level 1 the whole quantity is
        // returned.
        int level = getCurrentLevel() - 1;

        int currentLevelQuantity = 0;
        if (level >= 1)
        {
            currentLevelQuantity = levelValues[Mathf.Clamp(level, 0, levelValues.Length - 1)];
        }
        else
        {
            currentLevelQuantity = 0;
        }

        return (usePrev ? PrevQuantity : Quantity) - currentLevelQuantity;
    }

    public bool CanLevelUp()
    {
        // A Level 0 club never reports a level-up; otherwise it reports one when quantity reaches
        // a level above the current one.
        if (Level > 0)
        {
            return Level < getLevelFromQuantity();
        }

        return false;
    }

    public int UpgradeCost
    {
        // Indexed by Level - 1 and clamped like the stat arrays, so Level 0 and 1 both read entry
        // 0.
        get { return Config.UpgradeCosts[Mathf.Clamp(getCurrentLevel() - 1, 0, Config.UpgradeCosts.Length - 1)]; }
    }

    public CostData.CurrencyTypes CostType
    {
        get
        {
            string currency = Config.ProductData.CurrencyList[Mathf.Clamp(getCurrentLevel() - 1, 0, Config.ProductData.CurrencyList.Length - 1)];
            // Only the exact string cash maps to hard currency; any other entry is soft currency.
            CostData.CurrencyTypes type = currency == "cash" ? CostData.CurrencyTypes.HardCurrency : CostData.CurrencyTypes.SoftCurrency;
            return type;
        }
    }

    public float getStatsSum()
    {
        // Sums the cached Skill fields, so updateSkillValues must have run for the current level;
        // a possible level-up adds 0.5.
        float points = SkillPower + SkillGuideline + SkillAccuracy + (CanLevelUp() ? 0.5f : 0f);
        return points;
    }
}
