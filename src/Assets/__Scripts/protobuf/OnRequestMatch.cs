/*
 * Sends a match request naming an opponent user id and a tier id. It registers no receive handler.
 */
using UnityEngine;
using PB = global::golf;

public class OnRequestMatch : BaseCallbackHandler
{
    public OnRequestMatch()
    {
    }

    public static void Send(string userId, int tierId)
    {
        // Both values go into one request_match object, which is attached to the generic req
        // envelope.
        PB.request_match requestMatchData = new PB.request_match() { opponent_id = userId, tier_id = tierId };

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.REQUEST_MATCH;
        req.request_match_data = requestMatchData;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }
}
