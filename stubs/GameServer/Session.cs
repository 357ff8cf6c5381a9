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
        public string UdpToken;
        public IPEndPoint UdpEndPoint;
        public readonly object WriteLock = new object();
    }
}
