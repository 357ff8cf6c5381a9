using golf;

public class GameActivityUserDetails
{
    public int Level;
    public int Xp;
    public string CountryCode = string.Empty;
    public int TotalWinnings;
    public int GamesPlayed;
    public int GamesWon;
    public int WinStreak;
    public int BestWinStreak;
    public int LossStreak;
    public int BestRankGlobal;
    public int BestRankCountry;
    public int HolesInOne;

    public GameActivityUserDetails()
    {
    }

    public GameActivityUserDetails(session_state data)
    {
        Level = data.user_level;
        Xp = data.user_xp;
    }

    public void OnUserInfoResponse(user_data data)
    {
        Level = data.level;
        CountryCode = data.country_code;
        TotalWinnings = data.total_winnings;
        GamesPlayed = data.games_played;
        GamesWon = data.games_won;
        WinStreak = data.win_streak;
        BestWinStreak = data.best_win_streak;
        LossStreak = data.loss_streak;
        BestRankGlobal = data.best_rank_global;
        BestRankCountry = data.best_rank_country;
        HolesInOne = data.holes_in_one;
    }

    public void IncreaseLevel()
    {
        Level++;
        GolfAdjust.Instance.OnLevelUpdate(Level);
    }

    public void SetXp(int xp)
    {
        Xp = xp;
    }

    public void IncreaseXp(int xp)
    {
        Xp += xp;
    }
}
