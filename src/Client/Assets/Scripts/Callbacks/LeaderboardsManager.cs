using System;
using golf;

// Holds the last leaderboard the server sent; a new session asks for it again.
public class LeaderboardsManager : Manager<LeaderboardsManager>
{
    public leaderboard CurrentLeaderboard { get; private set; }

    public event Action<leaderboard> LeaderboardReceived;

    public void SessionStateReceived(session_state data)
    {
        CurrentLeaderboard = null;
        OnLeaderboard.Send();
    }

    public void OnLeaderboardDataReceived(leaderboard data)
    {
        CurrentLeaderboard = data;

        if (LeaderboardReceived != null)
        {
            LeaderboardReceived(data);
        }
    }
}
