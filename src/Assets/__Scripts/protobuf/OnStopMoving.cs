/*
 * Sends and receives the resting position of a ball once it stops, carried as one string. Receive
 * parses that string and places other, non-bot players at the parsed position.
 */
using System;
using System.Globalization;
using UnityEngine;
using PB = global::golf;

public class OnStopMoving : BaseCallbackHandler
{
    public OnStopMoving()
    {
        RegisterEvent(PB.req.type_enum.STOP_MOVING, Receive);
    }

    /// <summary>
    /// userId must parse as an unsigned integer or UInt32.Parse throws. position should be in x_y_z
    /// form with invariant-culture numbers, so that receivers can parse it.
    /// </summary>
    public static void Send(string userId, string position)
    {
        if (GolfNetworkManager.Instance != null)
        {
            // The packet id is the game time in milliseconds, rounded.
            int packetId = Mathf.RoundToInt(Time.time * 1000.0f);

            PB.stop_moving stopMovingData = new PB.stop_moving();
            stopMovingData.packet_id = (uint)packetId;
            stopMovingData.match_id = UInt32.Parse(userId);
            stopMovingData.position = position;

            PB.req req = new PB.req();
            req.type = PB.req.type_enum.STOP_MOVING;
            req.stop_moving_data = stopMovingData;
            GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
        }
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        PB.stop_moving stopMovingData = e.response.stop_moving_data;
        // Example: "1.5_0_-2.25" splits into 1.5, 0 and -2.25. Invariant culture keeps the dot as
        // the decimal separator whatever the device locale.
        float x = float.Parse(stopMovingData.position.Split('_')[0], CultureInfo.InvariantCulture);
        float y = float.Parse(stopMovingData.position.Split('_')[1], CultureInfo.InvariantCulture);
        float z = float.Parse(stopMovingData.position.Split('_')[2], CultureInfo.InvariantCulture);

        Vector3 position = new Vector3(x, y, z);
        uint playerId = stopMovingData.match_id;

        // This client's own id and bot players are skipped, so only other human players are moved.
        if (playerId == GolfNetworkManager.Instance.ClientID)
        {
            return;
        }

        GolfPlayer player = GameManager.Instance.GetPlayerById(playerId);

        if (player == null)
        {
            return;
        }

        if (player.IsBot())
        {
            return;
        }

        if (player != null)
        {
            player.MoveInstantly(position, false);
        }
    }
}
