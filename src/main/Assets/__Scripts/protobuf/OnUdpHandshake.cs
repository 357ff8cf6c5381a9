/*
 * Sends UDP handshake messages over a connection type chosen by the caller, either with a token or
 * with an address and port. The constructor registers Receive for incoming handshake messages.
 */
using UnityEngine;
using PB = global::golf;

public class OnUdpHandshake : BaseCallbackHandler
{
    public OnUdpHandshake()
    {
        RegisterEvent(PB.req.type_enum.UDP_HANDSHAKE, Receive);
    }

    public static void Send(NetworkManager.ConnectionType type, string udpToken)
    {
        // Nothing is sent when no network manager instance exists.
        if (GolfNetworkManager.Instance != null)
        {
            PB.udp_handshake udpHandshake = new PB.udp_handshake();
            udpHandshake.token = udpToken;

            PB.req req = new PB.req();
            req.type = PB.req.type_enum.UDP_HANDSHAKE;
            req.udp_handshake_field = udpHandshake;
            GolfNetworkManager.Instance.SendRequest(type, req);
        }
    }

    public static void Send(NetworkManager.ConnectionType type, string address, int port)
    {
        if (GolfNetworkManager.Instance != null)
        {
            PB.udp_handshake udpHandshake = new PB.udp_handshake();
            // The address form sends an empty token together with the ip address and port.
            udpHandshake.token = string.Empty;
            udpHandshake.ipAddress = address;
            udpHandshake.port = port;

            PB.req req = new PB.req();
            req.type = PB.req.type_enum.UDP_HANDSHAKE;
            req.udp_handshake_field = udpHandshake;
            GolfNetworkManager.Instance.SendRequest(type, req);
        }
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
    }
}
