/*
 * Reads disc geometry and colour from "luckyShotDiscs" and prize sets from "luckyShotPrizes" into
 * two dictionaries keyed by id, which the getters query and answer with null for unknown ids. Each
 * prize row stores three comma-separated lists (types, amounts, icon ids) that are split and
 * zipped by index into PrizesList and IconIDs. A prize row that fails to parse is dropped
 * silently, while a duplicate disc id throws and stops processing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class LuckyShotConfigHandler : ConfigHandler 
{
    private Dictionary<int, LuckyShotDiscConfig> discsConfigsByID;
    private Dictionary<int, LuckyShotPrizeConfig> prizesConfigsByID;

    /// <summary>
    /// Radii are stored exactly as configured; missing numeric columns default to 0.
    /// </summary>
    public class LuckyShotDiscConfig
    {
        public int   DiscID;
        public float DiscInnerRadius;
        public float DiscOuterRadius;
        public float AdditionalOuterRadius;
        public Color DiscColor;
    }
    
    public class LuckyShotPrizeConfig
    {
        public int PrizeSetID;
        public string PrizeTag;
        /// <summary>
        /// Each entry pairs a type string with its amount; IconIDs holds the matching icon at the
        /// same index.
        /// </summary>
        public List<KeyValuePair<string, int>> PrizesList;
        public List<int> IconIDs;
    }
    
    public LuckyShotConfigHandler()
    { }
    
    public override void OnConfigFileProcessed()
    {
        discsConfigsByID = new Dictionary<int, LuckyShotDiscConfig>();
        var discConfigs  = ConfigurationParser.GetList("luckyShotDiscs");
        
        foreach (var config in discConfigs)
        {
            var newDiscConfig = new LuckyShotDiscConfig();
            
            newDiscConfig.DiscID              = config.GetInt("DiscID", 0);
            newDiscConfig.DiscInnerRadius     = config.GetFloat("DiscInnerRadius", 0.0f);
            newDiscConfig.DiscOuterRadius     = config.GetFloat("DiscOuterRadius", 0.0f);
            newDiscConfig.AdditionalOuterRadius = config.GetFloat("AdditionalOuterRadius", 0.0f);
            newDiscConfig.DiscColor           = config.GetColor("DiscColor");
            
            // Add sits outside any try block, so a repeated DiscID throws ArgumentException and
            // the prize list is never read.
            discsConfigsByID.Add(newDiscConfig.DiscID, newDiscConfig);
        }
        
        prizesConfigsByID       = new Dictionary<int, LuckyShotPrizeConfig>();
        var luckyShotConfigs    = ConfigurationParser.GetList("luckyShotPrizes");
        
        foreach (var config in luckyShotConfigs)
        {
            LuckyShotPrizeConfig newLuckyShotPrizesConfig = new LuckyShotPrizeConfig();
            
            newLuckyShotPrizesConfig.PrizeSetID     = config.GetInt("PrizeSetID", 0);
            newLuckyShotPrizesConfig.PrizeTag       = config.GetString("PrizeTag");
            
            // Any exception in this block, whether a parse error, mismatched counts or a repeated
            // PrizeSetID, skips only the current row.
            try
            {
                string prizeType    = config.GetString("PrizesType");
                string prizeAmount  = config.GetString("PrizesAmount");
                string prizeIconID  = config.GetString("PrizesIconID");
                
                List<KeyValuePair<string, int>> prizesList = new List<KeyValuePair<string, int>>();
                List<int> iconIDs = new List<int>();
                
                string[] prizeTypesArray    = prizeType.Split(',');
                string[] prizeAmountArray   = prizeAmount.Split(',');
                string[] prizeIconIDsArray  = prizeIconID.Split(',');
                
                // Throws only when both the amount and icon counts differ from the type count; if
                // just one is shorter, the loop's indexing throws IndexOutOfRangeException
                // instead, and extra entries beyond the type count are ignored.
                if(prizeAmountArray.Length != prizeTypesArray.Length && prizeIconIDsArray.Length != prizeTypesArray.Length)
                    throw new UnityException("Amount and Type are not of the same count!");
                
                // Types "a,b", amounts "100,5" and icons "3,7" give PrizesList [(a,100),(b,5)] and
                // IconIDs [3,7].
                for (int i = 0; i < prizeTypesArray.Length; ++i)
                {
                    string typeAux    = prizeTypesArray[i];
                    // int.Parse throws FormatException on blank or non-numeric items, such as
                    // after a trailing comma, which drops the whole row.
                    int amountAux     = int.Parse(prizeAmountArray[i]);
                    int iconIDAux     = int.Parse(prizeIconIDsArray[i]);
                    
                    KeyValuePair<string, int> valuesSet = new KeyValuePair<string, int>(typeAux, amountAux);
                    
                    prizesList.Add(valuesSet);
                    iconIDs.Add(iconIDAux);
                }
                
                newLuckyShotPrizesConfig.PrizesList = prizesList;
                newLuckyShotPrizesConfig.IconIDs    = iconIDs;
                
                // Added only after every item parsed; with a repeated PrizeSetID the first row is
                // kept and the later one is discarded by the catch.
                prizesConfigsByID.Add(newLuckyShotPrizesConfig.PrizeSetID, newLuckyShotPrizesConfig);
            }
            catch (Exception)
            { }
        }
    }
    
    /// <summary>
    /// Number of configured discs, not the highest DiscID.
    /// </summary>
    public int GetGoldenShotDiscCount()
    {
        return discsConfigsByID.Values.Count;
    }
    
    public LuckyShotDiscConfig GetGoldenShotDiscConfig(int discID)
    {
        if(discsConfigsByID.ContainsKey(discID))
            return discsConfigsByID[discID];
        
        return null;
    }
    
    public LuckyShotPrizeConfig GetGoldenShotPrizesConfig(int id)
    {
        if(prizesConfigsByID.ContainsKey(id))
            return prizesConfigsByID[id];
        
        return null;
    }
}
