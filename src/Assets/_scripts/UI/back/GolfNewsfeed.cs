/// <summary>
/// The news board. Its news come from a newsfeed service that is not in this build, so no board opens here;
/// one that is open closes with the back key, and when the connection changes (its news were that session's).
/// </summary>
public class GolfNewsfeed : Manager<GolfNewsfeed>
{
    public bool IsShowingNewsfeed { get; private set; }

    public void OnConnectionStateChanged()
    {
        DismissBoard();
    }

    public void DismissBoard()
    {
        IsShowingNewsfeed = false;
    }
}
