/*
 * Turns each "coefficients" row into a MonkeyConfig of reaction-time ranges and outcome
 * calibrations for classic and rush modes, stored by the difficulty named in the row's
 * "Difficulty" column. Processing must happen before Get, which throws KeyNotFoundException for
 * any difficulty with no row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using golf;



public class MonkeyConfigHandler : ConfigHandler
{
    /// <summary>
    /// One entry per difficulty; a repeated difficulty makes Add throw and stops processing the
    /// remaining rows.
    /// </summary>
    private Dictionary<ownership_info.level_type, MonkeyConfig> botConfigsByBotLevel;
    
    public MonkeyConfigHandler()
    { }
    
    public override void OnConfigFileProcessed()
    {
        botConfigsByBotLevel = new Dictionary<ownership_info.level_type, MonkeyConfig>();
        List<ConfigurationRow> configRows = ConfigurationParser.GetList("coefficients");
        
        for(int i = 0; i < configRows.Count; i++)
        {
            ConfigurationRow row = configRows[i];
            
            MonkeyConfig botLevelConfig  = new MonkeyConfig();

            // Each min/max pair is copied as-is, with no check that min is below max.
            botLevelConfig.MinReactionTimeForFirstShotInClassic = row.GetFloat("MinReactionTimeForFirstShotInClassic");
            botLevelConfig.MaxReactionTimeForFirstShotInClassic = row.GetFloat("MaxReactionTimeForFirstShotInClassic");
            
            botLevelConfig.MinReactionTimeForFirstShotInRush    = row.GetFloat("MinReactionTimeForFirstShotInRush");
            botLevelConfig.MaxReactionTimeForFirstShotInRush    = row.GetFloat("MaxReactionTimeForFirstShotInRush");
            
            botLevelConfig.MinReactionTimeInClassic = row.GetFloat("MinReactionTimeInClassic");
            botLevelConfig.MaxReactionTimeInClassic = row.GetFloat("MaxReactionTimeInClassic");
            
            botLevelConfig.MinReactionTimeInRush    = row.GetFloat("MinReactionTimeInRush");
            botLevelConfig.MaxReactionTimeInRush    = row.GetFloat("MaxReactionTimeInRush");

            botLevelConfig.MaxTimeForNextStep       = row.GetFloat("MaxTimeForNextStep");
            botLevelConfig.ReactionTimeMultiplierSuddenDeath = row.GetFloat("ReactionTimeMultiplierSuddenDeath");

            // Six calibrations in fixed order; the integer argument runs from -2 to 3, matching
            // the Minus2 through Plus3 column names, with the row's rate as the second argument.
            botLevelConfig.CalibrationsClassic      = new MonkeyBrain.Calibration[6];
            botLevelConfig.CalibrationsClassic[0]   = new MonkeyBrain.Calibration(-2, row.GetFloat("Minus2ParRate"));
            botLevelConfig.CalibrationsClassic[1]   = new MonkeyBrain.Calibration(-1, row.GetFloat("Minus1ParRate"));
            botLevelConfig.CalibrationsClassic[2]   = new MonkeyBrain.Calibration( 0, row.GetFloat("Minus0ParRate"));
            botLevelConfig.CalibrationsClassic[3]   = new MonkeyBrain.Calibration( 1, row.GetFloat("Plus1ParRate"));
            botLevelConfig.CalibrationsClassic[4]   = new MonkeyBrain.Calibration( 2, row.GetFloat("Plus2ParRate"));
            botLevelConfig.CalibrationsClassic[5]   = new MonkeyBrain.Calibration( 3, row.GetFloat("Plus3ParRate"));
            
            // Rush mode uses the same offsets, read from the columns with the "Rush" suffix.
            botLevelConfig.CalibrationsRush         = new MonkeyBrain.Calibration[6];
            botLevelConfig.CalibrationsRush[0]      = new MonkeyBrain.Calibration(-2, row.GetFloat("Minus2ParRateRush"));
            botLevelConfig.CalibrationsRush[1]      = new MonkeyBrain.Calibration(-1, row.GetFloat("Minus1ParRateRush"));
            botLevelConfig.CalibrationsRush[2]      = new MonkeyBrain.Calibration( 0, row.GetFloat("Minus0ParRateRush"));
            botLevelConfig.CalibrationsRush[3]      = new MonkeyBrain.Calibration( 1, row.GetFloat("Plus1ParRateRush"));
            botLevelConfig.CalibrationsRush[4]      = new MonkeyBrain.Calibration( 2, row.GetFloat("Plus2ParRateRush"));
            botLevelConfig.CalibrationsRush[5]      = new MonkeyBrain.Calibration( 3, row.GetFloat("Plus3ParRateRush"));

            // Enum.Parse is case-sensitive here and throws ArgumentException for an unknown name;
            // it runs after the config is built, so a bad Difficulty loses the row and aborts the
            // loop.
            ownership_info.level_type botLevel = (ownership_info.level_type) System.Enum.Parse(typeof(ownership_info.level_type), row.GetString("Difficulty"));
            
            botConfigsByBotLevel.Add(botLevel, botLevelConfig);
        }
    }

    /// <summary>
    /// Uses the indexer, so an unconfigured level throws instead of returning null.
    /// </summary>
    public MonkeyConfig Get(ownership_info.level_type botLevel)
    {
        return botConfigsByBotLevel[botLevel];
    }
}
