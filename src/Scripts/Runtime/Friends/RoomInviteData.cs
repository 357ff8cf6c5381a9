public class RoomInviteData
{
    public string RoomId { get; private set; }
    public string HostId { get; private set; }
    public string UserId { get; private set; }

    public RoomInviteData(string roomId, string hostId, string userId)
    {
        RoomId = roomId;
        HostId = hostId;
        UserId = userId;
    }
}
