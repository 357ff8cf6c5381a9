/*
 * Sends room invitations to a friend and passes incoming invitations to FriendsManager. Send logs
 * every attempt and refuses an empty user id. Receive wraps the incoming invite in a
 * RoomInviteData.
 */
using UnityEngine;
using PB = global::golf;

public class OnRoomInviteRequest : BaseCallbackHandler
{
    public OnRoomInviteRequest()
    {
        RegisterEvent(PB.req.type_enum.ROOM_SEND_REQUEST_INVITE_USER, Receive);
    }

    public static void Send(string roomId, string hostId, string userId)
    {
        Debug.Log("OnRoomInviteRequest ---> roomId " + roomId + " hostId " + hostId + " userId " + userId);

        // A null or empty friend id is logged as an error and no request is sent.
        if (string.IsNullOrEmpty(userId))
        {
            Debug.LogError("OnRoomInviteRequest::Send --> empty user id!");
            return;
        }

        PB.room_invite_request roomInviteRequestData = new PB.room_invite_request();
        roomInviteRequestData.room_pid = roomId;
        roomInviteRequestData.host_id = hostId;
        roomInviteRequestData.friend_id = userId;

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.ROOM_SEND_REQUEST_INVITE_USER;
        req.room_invite_request_data = roomInviteRequestData;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        // The fields start as empty strings, so a message without invite data still yields empty
        // strings rather than nulls.
        string roomId = string.Empty;
        string hostId = string.Empty;
        string userId = string.Empty;

        PB.room_invite_request data = e.response.room_invite_request_data;
        if (data != null)
        {
            roomId = data.room_pid;
            hostId = data.host_id;
            userId = data.friend_id;
        }

        FriendsManager.Instance.OnRoomInviteReceived(new RoomInviteData(roomId, hostId, hostId));
    }
}
