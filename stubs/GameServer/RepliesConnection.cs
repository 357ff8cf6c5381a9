// Stand-in for the game's server: replies that keep a connection going (ping and pang, the UDP handshake).
using System.Collections.Generic;
using System.Net;
using golf;

namespace GameServer
{
    public partial class Server
    {
        readonly Dictionary<string, IPEndPoint> udpTokensWaiting = new Dictionary<string, IPEndPoint>();

        [Reply(req.type_enum.ping)]
        void Ping(Session session, req request)
        {
            Send(session, new req
            {
                type = req.type_enum.pang,
                pang_data = new pang { id = request.ping_data != null ? request.ping_data.id : 0 }
            });
        }

        // The client sends one token over TCP and over UDP: that ties its UDP address to its session
        [Reply(req.type_enum.UDP_HANDSHAKE)]
        void UdpHandshake(Session session, req request)
        {
            if (request.udp_handshake_field == null || string.IsNullOrEmpty(request.udp_handshake_field.token))
            {
                return;
            }
            session.UdpToken = request.udp_handshake_field.token;
            IPEndPoint endPoint;
            if (udpTokensWaiting.Remove(session.UdpToken, out endPoint))
            {
                JoinUdp(session, endPoint);
            }
        }

        void UdpHandshake(IPEndPoint from, string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return;
            }
            Session session = sessions.Find(s => s.UdpToken == token);
            if (session != null)
            {
                JoinUdp(session, from);
            }
            else
            {
                udpTokensWaiting[token] = from;
            }
        }

        void JoinUdp(Session session, IPEndPoint endPoint)
        {
            session.UdpEndPoint = endPoint;
            SendUdp(endPoint, new req
            {
                type = req.type_enum.UDP_HANDSHAKE,
                udp_handshake_field = new udp_handshake { token = session.UdpToken, ipAddress = endPoint.Address.ToString(), port = endPoint.Port }
            });
        }
    }
}
