/*
 * Sends the local player's accept or decline of a room match start, along with customization,
 * session id and client version. Unlike the start request, it carries no room id or user id, and
 * no reply handler is registered.
 */
using UnityEngine;
using PB = global::golf;

public class OnRoomStartMatchResponse : BaseCallbackHandler
{
    public OnRoomStartMatchResponse()
    {
    }

    public static void Send(bool isAcceptingRequest)
    {
        PB.room_start_match_response startMatchResponseData = new PB.room_start_match_response()
        {
            accept = isAcceptingRequest,
            player_customization = GolfPlayerHelper.BuildPlayerCustomization(),
            session_id = PlayerData.Instance.SessionId,
            client_version = ConfigurationManager.Instance.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION)
        };

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.ROOM_START_MATCH_RESPONSE;
        req.room_start_match_response_data = startMatchResponseData;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }
}
