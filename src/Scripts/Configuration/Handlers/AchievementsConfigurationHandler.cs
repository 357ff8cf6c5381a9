/*
 * Turns each row of the "achievementsList" configuration list into an Achievement and keeps them
 * in one list that callers read through GetAchievementsList. OnConfigFileProcessed rebuilds that
 * list from scratch on every call, so readers see only the achievements from the most recent
 * processing. Per-level Android IDs are mapped to level slots by a static helper before each
 * Achievement is built.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AchievementsConfigurationHandler : ConfigHandler 
{
    private List<Achievement> achies = new List<Achievement>();

    public override void OnConfigFileProcessed()
    {
        // Clearing the same list instance, not replacing it, means a list already handed out by
        // GetAchievementsList shows the reloaded contents.
        achies.Clear();
        List<ConfigurationRow> achiRows = ConfigurationParser.GetList("achievementsList", false);
        foreach (ConfigurationRow cRow in achiRows)
        {
            int id                              = cRow.GetInt("id", 0);
            bool isHidden                       = cRow.GetBool("hidden");
            Type actionType                 = Type.GetType(cRow.GetString("actionType"));
            string actionData                   = cRow.GetString("actionData");
            bool progr                          = cRow.GetBool("progressBar");
            String locname                      = cRow.GetString("localizationTag");
            // For a tag "win5", the title key is "win5_title" and the description key is
            // "win5_desc".
            String loctitle                     = locname + "_title";
            String locdesc                      = locname + "_desc";
            int[] levelIds                      = cRow.GetIntArray("levelIds", ',');
            int[] levelObj                      = cRow.GetIntArray("levelObjectives", ',');
            int[] prizes                        = cRow.GetIntArray("prizes", ',');
            String[] prizeCurrencies            = cRow.GetStringArray("prizeCurrencies", ',');
            Achievement.AchiReward[] rew        = new Achievement.AchiReward[prizes.Length];
            for (int i = 0; i < prizes.Length; i++)
            {
                // Fewer currencies than prizes makes the last currency repeat: prizes 10,20,30
                // with currencies "soft,hard" give soft, hard, hard. Only "hard", trimmed and
                // case-insensitive, marks a reward as hard currency.
                rew[i] = new Achievement.AchiReward(prizes[i], prizeCurrencies[Math.Min(i, prizeCurrencies.Length - 1)].Trim().ToLower().Equals("hard"));
            }
            int order                           = cRow.GetInt("sortingOrder", 0);
            int minVersion                      = cRow.GetInt("minVersion", 0);
            int maxVersion                      = cRow.GetInt("maxVersion", 0);

            string[] androidIdByLevel           = cRow.GetStringArray("idAndroid", ',');
            string[] androidIds                 = ParseAndroidAchievementsIds(androidIdByLevel, levelIds.Length);

            Achievement achi                    = new Achievement(id, androidIds, isHidden, actionType, actionData, progr, loctitle, locdesc,
                                                                    levelIds, levelObj, rew, order, minVersion, maxVersion);
            achies.Add(achi);
        }
    }

    /// <summary>
    /// Returns one slot per level: "abc" fills slot 0, "2:abc" fills slot 2, and slots with no
    /// entry stay null. A later entry for the same slot overwrites an earlier one.
    /// </summary>
    private static string[] ParseAndroidAchievementsIds(string[] androidIdsByLevel, int numberOfLevels)
    {
        string[] parsedAndroidIdsByLevel = new string[numberOfLevels];
        
        for (int i = 0; i < androidIdsByLevel.Length; i++)
        {
            if (!string.IsNullOrEmpty(androidIdsByLevel[i]))
            {
                string[] AndroidIdMap = androidIdsByLevel[i].Split(':');
                int levelIndex = -1;
                string androidId = string.Empty;
                if (AndroidIdMap.Length == 1)
                {
                    levelIndex = 0;
                    androidId = AndroidIdMap[0];
                }
                else if (AndroidIdMap.Length == 2 && int.TryParse(AndroidIdMap[0], out levelIndex))
                {
                    androidId = AndroidIdMap[1];
                }

                // Entries with more than two colon-separated parts keep levelIndex at -1, and
                // indices past the level count are dropped.
                if (levelIndex >= 0 && levelIndex < parsedAndroidIdsByLevel.Length)
                {
                    parsedAndroidIdsByLevel[levelIndex] = androidId;
                }
            }
        }

        return parsedAndroidIdsByLevel;
    }
	
	public List<Achievement> GetAchievementsList()
	{
		// Returns the live list, not a copy.
		return achies;
	}
}
