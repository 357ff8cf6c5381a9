/*
 * Loads XP progression rows into a dictionary keyed by level id and turns a level into a localized
 * rank name.
 */
using System.Collections.Generic;
using UnityEngine;

public class XPProgressionConfigurationHandler : ConfigHandler
{
	public Dictionary<int, XpProgressionConfig> progressDictionary = new Dictionary<int, XpProgressionConfig>();

	public override void OnConfigFileProcessed()
	{
		List<ConfigurationRow> list = ConfigurationParser.GetList("xpProgressionList");
		foreach (ConfigurationRow item in list)
		{
			XpProgressionConfig xpProgressionConfig = ParseRow(item);
			// A repeated id makes Add throw.
			progressDictionary.Add(xpProgressionConfig.ID, xpProgressionConfig);
		}
	}

	private XpProgressionConfig ParseRow(ConfigurationRow row)
	{
		return new XpProgressionConfig
		{
			ID = row.GetInt("id"),
			XpNeededForNextLevel = row.GetInt("xpNeeded"),
			RankingId = row.GetInt("rankingID"),
			SoftCurrencyAward = row.GetInt("softCurrencyAward"),
			HardCurrencyAward = row.GetInt("hardCurrencyAward")
		};
	}

	public string GetUserRank(int level)
	{
		// Clamping assumes ids run from 0 to Count-1, and a gap makes the indexer throw. Ranking 7
		// becomes rank_07_tag and 12 becomes rank_12_tag.
		level = Mathf.Clamp(level, 0, progressDictionary.Count - 1);
		int rankingId = progressDictionary[level].RankingId;
		string rankTag = "rank_" + ((rankingId >= 10) ? string.Empty : "0") + rankingId + "_tag";
		return LocalizationManager.Instance.GetLocaleString(rankTag);
	}
}
