/// <summary>
/// Five footer button ids, implicitly numbered Shop 0 through Leaderboard 4.
/// </summary>
public enum FooterButtonIds
{
    Shop,
    Customize,
    Home,
    Friends,
    Leaderboard
}
