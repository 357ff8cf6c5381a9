/*
 * Loads leaderboard prize tables from "leaderboardsPrizesBonus" and league level brackets from
 * "leaguesList", then answers prize amount, currency type and placement-range queries for the
 * world, country and friends boards and for each league. OnConfigFileProcessed creates both
 * dictionaries, so it must run before any getter. Each board row becomes a configuration with four
 * prizes ordered 1 to 4. The public getters pass either a fixed board name or a league's name into
 * shared private helpers, which find the prize whose order equals the requested step. Placement
 * ranges come from brackets: a step ends at its own bracket and starts one past the previous
 * step's bracket.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderboardsConfigurationHandler : ConfigHandler
{
    //id is Name conversiion to ID
    private Dictionary<int, LeaderboardsConfiguration> leaderboardsDictionary;
    /// <summary>
    /// Keyed by each row's "id" column; GetLeagueIdFromLevel indexes it as 0 to Count-1, so ids are
    /// expected to run contiguously from 0.
    /// </summary>
    private Dictionary<int, LeaderboardLeague> leaguesById;

    public LeaderboardsConfigurationHandler()
    { }

    public override void OnConfigFileProcessed()
    {
        leaderboardsDictionary = new Dictionary<int, LeaderboardsConfiguration>();

        List<ConfigurationRow> configRows = ConfigurationParser.GetList("leaderboardsPrizesBonus", false);
        foreach (ConfigurationRow row in configRows)
        {
            LeaderboardsConfiguration leaderboardsConfig = parseLeaderboardConfig(row);
            // A repeated board name makes Add throw ArgumentException, which ends processing
            // before the league list is read.
            leaderboardsDictionary.Add(leaderboardsConfig.ID, leaderboardsConfig);
        }


        leaguesById = new Dictionary<int, LeaderboardLeague>();

        configRows = ConfigurationParser.GetList("leaguesList", false);
        foreach (ConfigurationRow row in configRows)
        {
            LeaderboardLeague league = parseLeaderboardLeague(row);
            // A repeated league id throws here the same way.
            leaguesById.Add(league.ID, league);
        }
    }

    private LeaderboardsConfiguration parseLeaderboardConfig(ConfigurationRow row)
    {
        LeaderboardsConfiguration leaderboardsConfig = new LeaderboardsConfiguration();
        leaderboardsConfig.name = row.GetString("name");
        // Same hash that GetLeaderboardPrize computes from the requested name, which is how
        // board-specific getters find this entry.
        leaderboardsConfig.ID = leaderboardsConfig.name.GetHashCode();

        leaderboardsConfig.leaderboardPrizes = new List<LeaderboardPrize>();

        // Exactly four slots are built per row; prizeOrder is the step value callers later pass
        // in.
        LeaderboardPrize prize = new LeaderboardPrize();
        prize.prizeOrder = 1;
        prize.prizeValue = (uint)row.GetInt("first_prize_value");
        prize.prizeType = row.GetString("first_prize_type");
        // The bracket is the last placement this prize covers; brackets 1, 3, 10, 50 give ranges
        // 1-1, 2-3, 4-10 and 11-50.
        prize.bracket = row.GetInt("first_bracket");
        leaderboardsConfig.leaderboardPrizes.Add(prize);

        prize = new LeaderboardPrize();
        prize.prizeOrder = 2;
        prize.prizeValue = (uint)row.GetInt("second_prize_value");
        prize.prizeType = row.GetString("second_prize_type");
        prize.bracket = row.GetInt("second_bracket");
        leaderboardsConfig.leaderboardPrizes.Add(prize);

        prize = new LeaderboardPrize();
        prize.prizeOrder = 3;
        prize.prizeValue = (uint)row.GetInt("third_prize_value");
        prize.prizeType = row.GetString("third_prize_type");
        prize.bracket = row.GetInt("third_bracket");
        leaderboardsConfig.leaderboardPrizes.Add(prize);

        prize = new LeaderboardPrize();
        prize.prizeOrder = 4;
        prize.prizeValue = (uint)row.GetInt("fourth_prize_value");
        prize.prizeType = row.GetString("fourth_prize_type");
        prize.bracket = row.GetInt("fourth_bracket");
        leaderboardsConfig.leaderboardPrizes.Add(prize);

        return leaderboardsConfig;
    }

    private LeaderboardLeague parseLeaderboardLeague(ConfigurationRow row)
    {
        LeaderboardLeague league = new LeaderboardLeague();
        league.ID = row.GetInt("id");
        league.name = row.GetString("name");
        // Highest player level belonging to this league; the next league starts one level above
        // it.
        league.bracket = row.GetInt("leagueBracket");
        return league;
    }

    public bool IsLeaderboardWorldEnabled()
    {
        // Passes true as the fallback, so an absent key keeps the world board on.
        bool enabled = ConfigurationManager.Instance.GeneralConfigs.GetBoolValue("leaderboardWorldEnabled", true);
        return enabled;
    }

    public bool IsLeaderboardFriendsEnabled()
    {
        // Friends board counts as enabled only if its first prize is positive; a missing "friends"
        // board yields 0 and so disables it.
        return GetLeaderboardFriendsPrizeAmount(1) > 0;
    }

    /// <summary>
    /// Min level is the previous league's bracket plus one; with league 0 bracket 10, league 1
    /// starts at 11. League 0, or a missing predecessor, starts at 1.
    /// </summary>
    public int GetLeagueLevelRangeMin(int leagueIdx)
    {
        if (leagueIdx == 0)
        {
            return 1;
        }

        if (leaguesById.ContainsKey(leagueIdx - 1))
        {
            return leaguesById[leagueIdx - 1].bracket + 1;
        }

        return 1;
    }

    /// <summary>
    /// Max level is the league's own bracket, or 1 for an unknown league.
    /// </summary>
    public int GetLeagueLevelRangeMax(int leagueIdx)
    {
        if (leaguesById.ContainsKey(leagueIdx))
        {
            return leaguesById[leagueIdx].bracket;
        }

        return 1;
    }

    /// <summary>
    /// Scans leagues by id from 0 upward and takes the first whose bracket is at least the level;
    /// with brackets 10, 20, 30, level 15 gives league 1. Levels above every bracket fall back to
    /// 1.
    /// </summary>
    public int GetLeagueIdFromLevel(int level)
    {
        int leagueId = 1;

        for (int i = 0; i < leaguesById.Count; i++)
        {
            if (level <= leaguesById[i].bracket)
            {
                leagueId = leaguesById[i].ID;
                break;
            }
        }

        return leagueId;
    }

    /// <summary>
    /// League lookups use the league's name as the board name, so a league row's name must equal a
    /// prize row's name to get prizes.
    /// </summary>
    public int GetLeaderboardLeaguePrizeAmount(int leagueIdx, int step)
    {
        if (!leaguesById.ContainsKey(leagueIdx))
        {
            return 0;
        }

        string boardName = leaguesById[leagueIdx].name;
        
        return this.GetLeaderboardPrizeAmount(boardName, step);
    }

    public CostData.CurrencyTypes GetLeaderboardLeaguePrizeType(int leagueIdx, int step)
    {
        if (!leaguesById.ContainsKey(leagueIdx))
        {
            return CostData.CurrencyTypes.SoftCurrency;
        }

        string boardName = leaguesById[leagueIdx].name;
        
        return this.GetLeaderboardPrizeType(boardName, step);
    }

    public int GetLeaderboardLeaguePrizePlacementMin(int leagueIdx, int step)
    {
        if (!leaguesById.ContainsKey(leagueIdx))
        {
            return 0;
        }

        string boardName = leaguesById[leagueIdx].name;
        
        return this.GetLeaderboardPrizePlacementMin(boardName, step);
    }

    public int GetLeaderboardLeaguePrizePlacementMax(int leagueIdx, int step)
    {
        if (!leaguesById.ContainsKey(leagueIdx))
        {
            return 0;
        }

        string boardName = leaguesById[leagueIdx].name;
        
        return this.GetLeaderboardPrizePlacementMax(boardName, step);
    }

    /// <summary>
    /// The world, country and friends getters differ only by the fixed board name they pass to the
    /// shared helpers.
    /// </summary>
    public int GetLeaderboardWorldPrizeAmount(int step)
    {
        const string boardName = "world";
        
        return this.GetLeaderboardPrizeAmount(boardName, step);
    }

    public CostData.CurrencyTypes GetLeaderboardWorldPrizeType(int step)
    {
        const string boardName = "world";
        
        return this.GetLeaderboardPrizeType(boardName, step);
    }

    public int GetLeaderboardWorldPrizePlacementMin(int step)
    {
        const string boardName = "world";

        return this.GetLeaderboardPrizePlacementMin(boardName, step); 
    }
    
    public int GetLeaderboardWorldPrizePlacementMax(int step)
    {
        const string boardName = "world";

        return this.GetLeaderboardPrizePlacementMax(boardName, step);
    }

    public int GetLeaderboardCountryPrizeAmount(int step)
    {
        const string boardName = "country";
        
        return this.GetLeaderboardPrizeAmount(boardName, step);
    }

    public CostData.CurrencyTypes GetLeaderboardCountryPrizeType(int step)
    {
        const string boardName = "country";
        
        return this.GetLeaderboardPrizeType(boardName, step);
    }

    public int GetLeaderboardCountryPrizePlacementMin(int step)
    {
        const string boardName = "country";

        return this.GetLeaderboardPrizePlacementMin(boardName, step);
    }
    
    public int GetLeaderboardCountryPrizePlacementMax(int step)
    {
        const string boardName = "country";

        return this.GetLeaderboardPrizePlacementMax(boardName, step);
    }
    
    public int GetLeaderboardFriendsPrizeAmount(int step)
    {
        const string boardName = "friends";
        
        return this.GetLeaderboardPrizeAmount(boardName, step);
    }

    public CostData.CurrencyTypes GetLeaderboardFriendsPrizeType(int step)
    {
        const string boardName = "friends";
        
        return this.GetLeaderboardPrizeType(boardName, step);
    }

    public int GetLeaderboardFriendsPrizePlacementMin(int step)
    {
        const string boardName = "friends";

        return this.GetLeaderboardPrizePlacementMin(boardName, step);
    }
    
    public int GetLeaderboardFriendsPrizePlacementMax(int step)
    {
        const string boardName = "friends";

        return this.GetLeaderboardPrizePlacementMax(boardName, step);
    }

    /// <summary>
    /// 0 when the board or the step is not configured.
    /// </summary>
    private int GetLeaderboardPrizeAmount(string name, int step)
    {
        LeaderboardPrize prize = this.GetLeaderboardPrize(name, step);

        if (prize != null)
        {
            return (int)prize.prizeValue;
        }
        
        return 0;
    }

    /// <summary>
    /// Falls back to SoftCurrency when no prize matches; otherwise the prize converts its stored
    /// type string.
    /// </summary>
    private CostData.CurrencyTypes GetLeaderboardPrizeType(string name, int step)
    {
        LeaderboardPrize prize = this.GetLeaderboardPrize(name, step);

        if (prize != null)
        {
            return prize.GetPrizeType();
        }

        return CostData.CurrencyTypes.SoftCurrency;
    }

    /// <summary>
    /// Step 1 returns its own bracket as the minimum, so with first bracket 1 first place is 1-1;
    /// step 3 with brackets 1, 3, 10 returns 3+1 = 4. A missing prize gives 1.
    /// </summary>
    private int GetLeaderboardPrizePlacementMin(string name, int step)
    {
        // Server API: Position going from 1 to 4 => 1- Firts; 4- Forth
        if (step == 1)
        {
            LeaderboardPrize prize = this.GetLeaderboardPrize(name, step);
            
            if (prize != null)
            {
                return prize.bracket;
            }    
        }
        else
        {
            LeaderboardPrize prize = this.GetLeaderboardPrize(name, step - 1);
            
            if (prize != null)
            {
                return prize.bracket + 1;
            }      
        }
        
        return 1;
    }
    
    /// <summary>
    /// Upper end of a step's placement range; 1 when the prize is absent.
    /// </summary>
    private int GetLeaderboardPrizePlacementMax(string name, int step)
    {
        LeaderboardPrize prize = this.GetLeaderboardPrize(name, step);
        
        if (prize != null)
        {
            return prize.bracket;
        }
        
        return 1;
    }
    
    /// <summary>
    /// Returns null for an unknown board or a step outside 1 to 4; the matching board is found by
    /// hash, then prizes are scanned linearly by prizeOrder.
    /// </summary>
    private LeaderboardPrize GetLeaderboardPrize(string name, int step)
    {
        if (!leaderboardsDictionary.ContainsKey(name.GetHashCode()))
        {
            return null;
        }
        
        // Server API: Position going from 1 to 4 => 1- Firts; 4- Forth
        List<LeaderboardPrize> prizes = leaderboardsDictionary[name.GetHashCode()].leaderboardPrizes;
        
        for (int i = 0; i < prizes.Count; ++i)
        {
            if (prizes[i].prizeOrder == step)
            {
                return prizes[i];
            }
        }

        return null;
    }
}
