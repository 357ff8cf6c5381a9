public class LeaderboardLeague
{
    public int ID;
    public string name;
    public int bracket;
}
