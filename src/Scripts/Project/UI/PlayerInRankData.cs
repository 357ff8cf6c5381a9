/// <summary>One player's line in a match's ranking.</summary>
public class PlayerInRankData
{
    public GolfPlayer Player;
    public string PlayerLongUserId;
    public int rank;
    public int score;
    public int time;
}
