// Stand-in for the game's server: TLS TCP and UDP on one loopback port, framed as the client frames them; each Replies*.cs file adds the replies to its request types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ProtoBuf;
using golf;

namespace GameServer
{
    public partial class Server
    {
        const int packetCompressTreshold = 80;
        const byte udpMovePacket = 0x49;
        const byte udpPingPacket = 0x0B;

        public int Port { get; private set; }
        public string CertificatePath { get; private set; }

        readonly object sync = new object();
        readonly Dictionary<req.type_enum, Action<Session, req>> replies = new Dictionary<req.type_enum, Action<Session, req>>();
        readonly List<Session> sessions = new List<Session>();
        readonly List<TcpListener> listeners = new List<TcpListener>();
        readonly List<UdpClient> udpSockets = new List<UdpClient>();
        readonly Envelope envelope = new Envelope();
        UserStore users;
        ulong lastSessionId;
        volatile bool running;

        public Server()
        {
            foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ReplyAttribute reply = method.GetCustomAttribute<ReplyAttribute>();
                if (reply != null)
                {
                    replies[reply.Type] = (Action<Session, req>)Delegate.CreateDelegate(typeof(Action<Session, req>), this, method);
                }
            }
        }

        static string Setting(string name, string defaultValue)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        // Listens on 127.0.0.1 (and ::1 where it can) for TLS TCP and UDP on the same port; answers the bound port (a free one when 0 is given).
        public int Start(int port)
        {
            users = new UserStore(Environment.GetEnvironmentVariable("GOLF_SERVER_STORE"));
            CertificatePath = Setting("GOLF_SERVER_CERT", "/tmp/golf-server-cert.pem");
            ServerCertificate.Load(CertificatePath);

            for (int attempt = 0; ; attempt++)
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                int bound = ((IPEndPoint)listener.LocalEndpoint).Port;
                try
                {
                    udpSockets.Add(new UdpClient(new IPEndPoint(IPAddress.Loopback, bound)));
                }
                catch (SocketException)
                {
                    listener.Stop();
                    if (port != 0 || attempt >= 10)
                    {
                        throw;
                    }
                    continue;
                }
                listeners.Add(listener);
                Port = bound;
                break;
            }

            try
            {
                TcpListener listener6 = new TcpListener(IPAddress.IPv6Loopback, Port);
                listener6.Start();
                listeners.Add(listener6);
                udpSockets.Add(new UdpClient(new IPEndPoint(IPAddress.IPv6Loopback, Port)));
            }
            catch (SocketException)
            {
            }

            running = true;
            StartAvatars();
            foreach (TcpListener listener in listeners)
            {
                StartThread(() => AcceptLoop(listener, Serve));
            }
            foreach (UdpClient socket in udpSockets)
            {
                StartThread(() => UdpLoop(socket));
            }
            return Port;
        }

        public void Stop()
        {
            running = false;
            foreach (TcpListener listener in listeners)
            {
                listener.Stop();
            }
            foreach (UdpClient socket in udpSockets)
            {
                socket.Close();
            }
            listeners.Clear();
            udpSockets.Clear();
            StopAvatars();

            Session[] open;
            lock (sync)
            {
                open = sessions.ToArray();
                sessions.Clear();
            }
            foreach (Session session in open)
            {
                Close(session);
            }
        }

        static void StartThread(ThreadStart loop)
        {
            Thread thread = new Thread(loop);
            thread.IsBackground = true;
            thread.Start();
        }

        void AcceptLoop(TcpListener listener, Action<TcpClient> serve)
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                StartThread(() => serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            Session session = new Session { Client = client };
            try
            {
                session.Stream = new SslStream(client.GetStream(), false);
                session.Stream.AuthenticateAsServer(ServerCertificate.Get());
                lock (sync)
                {
                    session.Id = ++lastSessionId;
                    sessions.Add(session);
                }
                Console.WriteLine("session " + session.Id + ": connected from " + client.Client.RemoteEndPoint);

                while (running)
                {
                    envelope env = Serializer.DeserializeWithLengthPrefix<envelope>(session.Stream, PrefixStyle.Fixed32BigEndian);
                    if (env == null)
                    {
                        break;
                    }
                    req request = envelope.RemoveEnvelope(env);
                    if (request != null)
                    {
                        Handle(session, request);
                    }
                }
            }
            catch (Exception e)
            {
                if (running)
                {
                    Console.WriteLine("session " + session.Id + ": " + e.GetType().Name + " " + e.Message);
                }
            }

            lock (sync)
            {
                sessions.Remove(session);
                SessionClosed(session);
                MatchSessionClosed(session);
            }
            Close(session);
            Console.WriteLine("session " + session.Id + ": closed");
        }

        void Handle(Session session, req request)
        {
            lock (sync)
            {
                Action<Session, req> reply;
                if (replies.TryGetValue(request.type, out reply))
                {
                    reply(session, request);
                }
                else
                {
                    Console.WriteLine("session " + session.Id + ": no reply for " + request.type);
                }
            }
        }

        // Sends one message to a client over TCP, framed as TcpConnection reads it
        public void Send(Session session, req message)
        {
            lock (session.WriteLock)
            {
                try
                {
                    envelope env = envelope.AddEnvelope(message, packetCompressTreshold);
                    Serializer.SerializeWithLengthPrefix(session.Stream, env, PrefixStyle.Fixed32BigEndian);
                    session.Stream.Flush();
                }
                catch (Exception)
                {
                }
            }
        }

        // Sends one message to a client over UDP, framed as UdpConnection sends them
        void SendUdp(IPEndPoint endPoint, req message)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serializer.SerializeWithLengthPrefix(stream, envelope.AddEnvelope(message, packetCompressTreshold), PrefixStyle.Fixed32BigEndian, 0);
                SendUdp(endPoint, stream.ToArray());
            }
        }

        void SendUdp(IPEndPoint endPoint, byte[] packet)
        {
            UdpClient socket = udpSockets.FirstOrDefault(s => s.Client.AddressFamily == endPoint.AddressFamily);
            try
            {
                if (socket != null)
                {
                    socket.Send(packet, packet.Length, endPoint);
                }
            }
            catch (Exception)
            {
            }
        }

        // Closes with a reset, so the client's read fails and it notices the lost connection
        static void Close(Session session)
        {
            try
            {
                session.Client.Client.Close(0);
            }
            catch (Exception)
            {
            }
        }

        void UdpLoop(UdpClient socket)
        {
            while (running)
            {
                IPEndPoint from = null;
                byte[] packet;
                try
                {
                    packet = socket.Receive(ref from);
                }
                catch (SocketException e)
                {
                    if (e.SocketErrorCode == SocketError.ConnectionReset)
                    {
                        continue;
                    }
                    return;
                }
                catch (Exception)
                {
                    return;
                }
                if (packet.Length == 0)
                {
                    continue;
                }

                lock (sync)
                {
                    try
                    {
                        HandleUdp(from, packet);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("udp " + from + ": " + e.GetType().Name + " " + e.Message);
                    }
                }
            }
        }

        void HandleUdp(IPEndPoint from, byte[] packet)
        {
            if (packet[0] == udpPingPacket)
            {
                SendUdp(from, packet);
                return;
            }

            if (packet[0] == udpMovePacket)
            {
                Session sender = sessions.Find(s => from.Equals(s.UdpEndPoint));
                if (sender == null)
                {
                    return;
                }
                foreach (Session other in sessions)
                {
                    if (other != sender && other.UdpEndPoint != null && other.MatchId == sender.MatchId)
                    {
                        SendUdp(other.UdpEndPoint, packet);
                    }
                }
                return;
            }

            envelope env = Serializer.DeserializeWithLengthPrefix<envelope>(new MemoryStream(packet), PrefixStyle.Fixed32BigEndian);
            req request = env != null ? envelope.RemoveEnvelope(env) : null;
            if (request != null && request.type == req.type_enum.UDP_HANDSHAKE && request.udp_handshake_field != null)
            {
                UdpHandshake(from, request.udp_handshake_field.token);
            }
        }
    }
}
