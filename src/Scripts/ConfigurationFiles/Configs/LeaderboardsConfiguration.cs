using System.Collections.Generic;

public class LeaderboardsConfiguration
{
    public int ID;
    public string name;
    public List<LeaderboardPrize> leaderboardPrizes;
}
