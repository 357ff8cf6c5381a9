/*
 * Asks the server to start the match in a room, and passes start requests coming from other
 * players to FriendsManager. Send bundles the player id, room id, customization, session id and
 * client version.
 */
using System;
using UnityEngine;
using PB = global::golf;

public class OnRoomStartMatchRequest : BaseCallbackHandler
{
    public OnRoomStartMatchRequest()
    {
        RegisterEvent(PB.req.type_enum.ROOM_START_MATCH_REQUEST, Receive);
    }

    public static void Send(string roomId, int tierId)
    {
        // Customization and client version are built at send time, so they reflect the player's
        // state at the moment the start is requested.
        PB.room_start_match_request roomStartMatch = new PB.room_start_match_request()
        {
            user_id = PlayerData.Instance.CoreDetails.Id,
            room_pid = roomId,
            player_customization = GolfPlayerHelper.BuildPlayerCustomization(),
            session_id = PlayerData.Instance.SessionId,
            client_version = ConfigurationManager.Instance.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION)
        };

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.ROOM_START_MATCH_REQUEST;
        req.room_start_match_request_data = roomStartMatch;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        // Only the room id and the starting player's id are passed on to FriendsManager.
        PB.room_start_match_request startMatchData = e.response.room_start_match_request_data;
        string roomPi = startMatchData.room_pid;
        string starterPlayerId = startMatchData.user_id;

        FriendsManager.Instance.OnRoomStartMatchReceived(roomPi, starterPlayerId);
    }
}
