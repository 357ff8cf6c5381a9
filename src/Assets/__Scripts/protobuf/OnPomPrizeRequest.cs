/*
 * Sends a player-of-the-match prize request over TCP carrying the promo id. It registers no
 * receive handler of its own.
 */
using UnityEngine;
using PB = global::golf;

public class OnPomPrizeRequest : BaseCallbackHandler
{
    public OnPomPrizeRequest()
    {
    }

    public static void Send(string pomPromoId)
    {
        PB.req req = new PB.req();
        req.type = PB.req.type_enum.PROM_PLAYER_OF_THE_MATCH_REQ;
        req.pom_id = pomPromoId;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }
}
