/*
 * Tells the server the local player is leaving the given room, sending the player's id together
 * with the room id. No reply handler is registered.
 */
using UnityEngine;
using PB = global::golf;

public class OnRoomLeave : BaseCallbackHandler
{
    public OnRoomLeave()
    {
    }

    public static void Send(string roomId)
    {
        PB.room_leave roomLeave = new PB.room_leave();
        roomLeave.user_id = PlayerData.Instance.Id;
        roomLeave.room_pid = roomId;

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.ROOM_LEAVE_ROOM_REQUEST;
        req.room_leave_data = roomLeave;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }
}
