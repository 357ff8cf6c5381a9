/// <summary>
/// Value type pairing a player's numeric ID with display name and long user id.
/// </summary>
public struct PlayerLeftInfo
{
    public uint ID;
    public string displayName;
    public string longUserId;

    public PlayerLeftInfo(uint ID, string displayName, string longUserId)
    {
        this.ID = ID;
        this.displayName = displayName;
        this.longUserId = longUserId;
    }
}
