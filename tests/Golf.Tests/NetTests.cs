extern alias server;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;
using GameServer = server::GameServer.Server;
using ServerCertificate = server::GameServer.ServerCertificate;

// The game's network layer against the stand-in server on a free loopback port (the run trusts its certificate through SSL_CERT_FILE, see golf.runsettings).
public class NetTests : IDisposable
{
    readonly GameServer server = new GameServer();
    readonly int port;

    public NetTests()
    {
        Engine.Reset();
        new GameObject("TaskExecutor").AddComponent<TaskExecutorScript>();
        port = server.Start(0);
    }

    public void Dispose()
    {
        if (GolfNetworkManager.Instance != null)
        {
            GolfNetworkManager.Instance.DisconnectFromServer(false, "test end");
        }
        server.Stop();
        Engine.Reset();
    }

    static bool Wait(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.Elapsed < TimeSpan.FromSeconds(5))
        {
            if (condition())
            {
                return true;
            }
            Engine.Frame();
            Thread.Sleep(2);
        }
        return condition();
    }

    // The game's network manager, joined to the server as the game joins it (TLS TCP, then UDP and the handshake)
    GolfNetworkManager Join()
    {
        GolfNetworkManager net = new GolfNetworkManager();
        net.CurrentServerData.ServerPort = port;
        bool udpJoined = false;
        net.RegisterToEvent(NetworkManager.EventType.UdpMessage, (s, e) => udpJoined |= e.byteArray[0] == 0);
        net.TryToLoginToServer(false);
        Assert.True(Wait(() => udpJoined), "the server answers the UDP handshake");
        return net;
    }

    [Fact]
    public void PingIsAnsweredWithPangAndTheStatsPopupShowsTheRoundTrip()
    {
        using (GameRun run = new GameRun())
        {
            Assert.True(run.Until(() => run.InMenu));
            UINetStats popup = UIManager.Instance.Show<UINetStats>();
            Func<int> rtt = () => GolfNetworkManager.Instance.GetStats(NetworkManager.ConnectionType.Tcp).currentRtt;

            Assert.True(run.Until(() => rtt() > 0 && popup.CurrRtt.text == rtt().ToString("F1") + "ms"));
            Assert.True(GolfNetworkManager.Instance.GetRawRTT() > 0f);
            Assert.NotEqual("0.0 ms", popup.MaxRTTEver.text);
        }
    }

    [Fact]
    public void MessageOverThresholdCrossesCompressedAndComesBackWhole()
    {
        GolfNetworkManager net = Join();
        List<golf.session_state> states = new List<golf.session_state>();
        net.RegisterToEventByType(NetworkManager.EventType.Message, golf.req.type_enum.SESSION_STATE, (s, e) => states.Add(e.response.session_state_data));
        net.SendRequest(NetworkManager.ConnectionType.Tcp, CreateSession(""));
        Assert.True(Wait(() => states.Count > 0));
        golf.session_state guest = states[0];

        golf.req again = CreateSession(guest.authentication_token);
        Assert.Equal(golf.envelope.compression_type_enum.zlib, new Envelope().AddEnvelope(again, 80).compression_type);
        net.SendRequest(NetworkManager.ConnectionType.Tcp, again);

        Assert.True(Wait(() => states.Count(s => s.authentication_token == guest.authentication_token) > 1));
        Assert.All(states.Where(s => s.authentication_token == guest.authentication_token), s => Assert.Equal(guest.user_id, s.user_id));
    }

    // A server that hangs up: before the TLS handshake the connection fails; after it, once connected, a clean close loses the connection
    [Fact]
    public void AServerThatHangsUpBeforeTheTlsHandshakeFailsTheConnectionAndAfterItLosesIt()
    {
        foreach (bool handshake in new[] { false, true })
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            ManualResetEventSlim hangUp = new ManualResetEventSlim(!handshake);
            listener.Start();
            listener.BeginAcceptTcpClient(accepted =>
            {
                using (TcpClient client = listener.EndAcceptTcpClient(accepted))
                using (SslStream tls = new SslStream(client.GetStream()))
                {
                    if (handshake)
                    {
                        tls.AuthenticateAsServer(ServerCertificate.Get());
                    }
                    hangUp.Wait();
                }
            }, null);
            NetworkManager net = new NetworkManager();
            bool connected = false, failed = false, lost = false;
            net.RegisterToEvent(NetworkManager.EventType.ConnectionSuccess, (s, e) => connected = true);
            net.RegisterToEvent(NetworkManager.EventType.ConnectionFail, (s, e) => failed = true);
            net.RegisterToEvent(NetworkManager.EventType.ConnectionLost, (s, e) => lost = true);
            net.InitializeConnection(NetworkManager.ConnectionType.Tcp, ((IPEndPoint)listener.LocalEndpoint).Port, "localhost", true);

            Assert.True(Wait(() => connected || failed));
            Assert.Equal(handshake, connected);
            hangUp.Set();
            Assert.True(Wait(() => lost));
            Assert.Equal(!handshake, failed);
            listener.Stop();
        }
    }

    static golf.req CreateSession(string token)
    {
        return new golf.req
        {
            type = golf.req.type_enum.CREATE_SESSION,
            create_session_data = new golf.create_session { realm = golf.create_session.realm_enum.FREETOPLAY, authentication_token = token }
        };
    }

    [Fact]
    public void UdpMovePacketMovesThatPlayerInTheOtherGame()
    {
        using (GameRun run = new GameRun())
        {
            Assert.True(run.Until(() => run.InMenu));
            GameManager.Instance.AddPlayer(7, 0, "Other", "other");
            GolfPlayer opponent = GameManager.Instance.GetPlayerById(7);

            NetworkManager other = new NetworkManager();
            bool otherConnected = false, otherJoined = false;
            other.RegisterToEvent(NetworkManager.EventType.ConnectionSuccess, (s, e) => otherConnected = true);
            other.RegisterToEvent(NetworkManager.EventType.UdpMessage, (s, e) => otherJoined |= e.byteArray[0] == 0);
            other.InitializeConnection(NetworkManager.ConnectionType.Tcp, run.Port, "localhost", true);
            Assert.True(run.Until(() => otherConnected));
            golf.req handshake = new golf.req { type = golf.req.type_enum.UDP_HANDSHAKE, udp_handshake_field = new golf.udp_handshake { token = "other" } };
            other.SendRequest(NetworkManager.ConnectionType.Tcp, handshake);
            other.InitializeConnection(NetworkManager.ConnectionType.Udp, run.Port, "localhost", true);
            other.SendRequest(NetworkManager.ConnectionType.Udp, handshake);
            Assert.True(run.Until(() => otherJoined));

            byte[] move = new byte[] { 0x49 }
                .Concat(BitConverter.GetBytes(1)).Concat(BitConverter.GetBytes(7u))
                .Concat(BitConverter.GetBytes(30f)).Concat(BitConverter.GetBytes(0f)).Concat(BitConverter.GetBytes(-20f))
                .Concat(BitConverter.GetBytes(3f)).Concat(BitConverter.GetBytes(0f)).Concat(BitConverter.GetBytes(4f)).ToArray();
            other.SendRequest(NetworkManager.ConnectionType.Udp, move);

            Assert.True(run.Until(() => opponent.BallRigidbody.position == new Vector3(30f, 0f, -20f)));
            other.CloseConnections();
        }
    }
}
