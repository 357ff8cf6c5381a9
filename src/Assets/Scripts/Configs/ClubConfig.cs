/*
 * Serializable per-club configuration: identifiers and purchase tags, rarity and unlock rules,
 * per-level stat arrays, quantity thresholds and upgrade costs, as Club reads them.
 */
using System;
using UnityEngine;


[Serializable]
public class ClubConfig
{
    public int Id;
    public int QuantityId;
    public string UpgradePurchaseTag;
    public string DealPurchaseTag;
    public string Tag;
    public CustomizationItemRarity Rarity;
    public int LevelToUnlock;
    public TerrainType Terrain;
    public int[] AccuracyLevels;
    public int[] PowerLevels;
    public int[] GuidelineLevels;
    public int[] LevelValues;
    /// <summary>
    /// Derived from LevelValues, so the maximum level equals the number of quantity thresholds.
    /// </summary>
    public int MaxLevel { get { return LevelValues.Length; } }

    public int MinClientVersion;
    public int MinTier;

    public string AssetBundlePakageName;

    public PurchaseUpgradesDataConfig ProductData;

    public int[] UpgradeCosts;

    public string toString()
    {
        string text = string.Empty;
        text += " ID: " + Id;
        text += " TAG: " + Tag.ToLower();

        return text;
    }
}
