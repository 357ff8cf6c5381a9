/*
 * Sends the local player's shot as a position and a velocity, and replays shots from other players
 * on their GolfPlayer objects. Vectors are copied component by component into the message's vector
 * type.
 */
using UnityEngine;
using PB = global::golf;

public class OnShotTaken : BaseCallbackHandler
{
    public OnShotTaken()
    {
        RegisterEvent(PB.req.type_enum.SHOT_TAKEN, Receive);
    }

    public static void Send(uint playerId, Vector3 kPos, Vector3 kVelocity)
    {
        // The packet id is the game time in milliseconds, rounded. For example, Time.time 12.3456
        // gives 12346.
        int packetId = Mathf.RoundToInt(Time.time * 1000.0f);

		PB.vector position = new PB.vector();
		PB.vector velocity = new PB.vector();


        PB.shot_taken shotTaken = new PB.shot_taken();
        shotTaken.packet_id = (uint)packetId;
        shotTaken.match_id = playerId;
        // The player must be known to GameManager, because the hole number comes from that
        // player's HoleCounter.
        shotTaken.hole_id = (uint)GameManager.Instance.GetPlayerById(playerId).HoleCounter;
        position.x = kPos.x;
        position.y = kPos.y;
        position.z = kPos.z;
        shotTaken.position = position;
        velocity.x = kVelocity.x;
        velocity.y = kVelocity.y;
        velocity.z = kVelocity.z;
        shotTaken.velocity = velocity;

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.SHOT_TAKEN;
        req.shot_taken_data = shotTaken;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        PB.shot_taken shotTaken = e.response.shot_taken_data;
        // The message components are cast to float to build Unity vectors.
        Vector3 position = new Vector3((float)shotTaken.position.x,
                                        (float)shotTaken.position.y,
                                        (float)shotTaken.position.z);
        Vector3 velocity = new Vector3((float)shotTaken.velocity.x,
                                        (float)shotTaken.velocity.y,
                                        (float)shotTaken.velocity.z);
        uint playerId = shotTaken.match_id;
        float rtt = (float)shotTaken.rtt;

        // Shots carrying this client's own id are skipped, so only other players' shots are
        // replayed.
        if (playerId == GolfNetworkManager.Instance.ClientID)
        {
            return;
        }

        GolfPlayer player = GameManager.Instance.GetPlayerById(playerId);
        if (player != null)
        {
            // The round-trip time from the message is passed along with the velocity and position.
            player.OnShootFromNetwork(velocity, position, rtt);
        }
    }
}
