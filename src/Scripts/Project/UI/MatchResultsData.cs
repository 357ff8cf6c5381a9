using System.Collections.Generic;

/// <summary>How the last match ended: its mode, the players' lines by rank and the player's own rank.</summary>
public class MatchResultsData
{
    public GameManager.GameplayTypes GamePlayType;
    public List<PlayerInRankData> Ranks = new List<PlayerInRankData>();
    public int PlayerRank;
}
