// Stand-in for the game's server: one client's TLS connection, its user, its match and its UDP address.
using System.Net;
using System.Net.Security;
using System.Net.Sockets;

namespace GameServer
{
    public class Session
    {
        public ulong Id;
        public TcpClient Client;
        public SslStream Stream;
        public User User;
        public string MatchId;
        // The tier the player queues for or plays on (0: none), for the tiers' population
        public int TierId;
        public string UdpToken;
        public IPEndPoint UdpEndPoint;
        public readonly object WriteLock = new object();
    }
}
