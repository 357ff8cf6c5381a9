using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ProtoBuf;
using UnityEngine;

public class GolfNetworkManager : NetworkManager
{
    public const string CLIENT_VERSION = "3.3";

    const float frequencyRTTTime = 1f;
    const float reconnectDelay = 3f;
    const byte udpMovePacket = 0x49;
    const byte udpPingPacket = 0x0B;

    // UDP packets that are not envelopes go by their first byte to these receivers
    static readonly Dictionary<byte, Action<byte[]>> udpReceivers = new Dictionary<byte, Action<byte[]>>
    {
        { udpMovePacket, OnMove.ReceiveUdp },
        { udpPingPacket, OnPang.ReceiveUdp }
    };

    public static GolfNetworkManager Instance { get; private set; }

    public ServerData CurrentServerData;
    public bool networkPopupActive;
    public uint ClientID { get; set; }

    public NetworkManager NetworkManager
    {
        get { return this; }
    }

    private readonly List<BaseCallbackHandler> callbackHandlers = new List<BaseCallbackHandler>();
    private readonly Envelope envelope = new Envelope();
    private readonly Stopwatch pingWatch = new Stopwatch();

    private bool tcpRunning;
    private bool tcpConnected;
    private bool closing;
    private bool loginRequested;
    private bool retryOnFail;
    private Coroutine pingPangRoutine;
    private int lastPingId;
    private float rawRtt;

    public GolfNetworkManager()
    {
        Instance = this;

        CurrentServerData = new ServerData();
        CurrentServerData.Category = ServerData.ServerCategory.Local;
        CurrentServerData.DisplayName = "Local";
        CurrentServerData.Url = Setting("GOLF_SERVER_HOST", "localhost");
        int port;
        CurrentServerData.ServerPort = int.TryParse(Setting("GOLF_SERVER_PORT", "7777"), out port) ? port : 7777;

        RegisterToEvent(EventType.ConnectionSuccess, OnConnectionSuccess);
        RegisterToEvent(EventType.ConnectionLost, OnConnectionLost);
        RegisterToEvent(EventType.UdpMessage, OnUdpMessage);

        CreateCallbackHandlers();
    }

    private static string Setting(string name, string defaultValue)
    {
        string value = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(value) ? defaultValue : value;
    }

    // Every callback class registers itself for its message types when created
    private void CreateCallbackHandlers()
    {
        Assembly assembly = typeof(BaseCallbackHandler).Assembly;
        foreach (Type type in assembly.GetTypes())
        {
            if (type.IsSubclassOf(typeof(BaseCallbackHandler)) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                callbackHandlers.Add((BaseCallbackHandler)Activator.CreateInstance(type));
            }
        }
    }

    public bool IsConnected()
    {
        return IsConnected(ConnectionType.Tcp);
    }

    public void TryToLoginToServer(bool retryOnFail)
    {
        loginRequested = true;
        this.retryOnFail = retryOnFail;

        if (!tcpRunning)
        {
            Connect();
        }
        else if (IsConnected())
        {
            DisconnectFromServer(true, "login again");
        }
    }

    public void DisconnectFromServer(bool reconnect, string reason)
    {
        UnityEngine.Debug.Log("GolfNetworkManager: disconnect from server (" + reason + ")");
        loginRequested = reconnect;
        if (LoginManager.Instance != null)
        {
            LoginManager.Instance.SetState(LoginManager.State.Disconnected); // its ConnectionLost is dropped below
        }
        StopPingPang();
        CloseConnections();

        if (!tcpRunning)
        {
            if (loginRequested)
            {
                Connect();
            }
        }
        else if (!closing)
        {
            closing = true;
            TaskExecutorScript.Instance.StartCoroutine(FinishClosing());
        }
    }

    // Waits for the TCP thread to end; its ConnectionLost is dropped (the UDP close empties the task queue anyway), so the next connection starts clean
    private IEnumerator FinishClosing()
    {
        NetStatus status = GetConnectionStatus(ConnectionType.Tcp);
        while (status != NetStatus.NotConnected && status != NetStatus.Initializing)
        {
            if (status == NetStatus.Connected)
            {
                CloseConnections();
            }
            yield return null;
            status = GetConnectionStatus(ConnectionType.Tcp);
        }

        TaskExecutorScript.Instance.ResetQueue();
        closing = false;
        tcpRunning = false;
        if (loginRequested)
        {
            Connect();
        }
    }

    public void Disconnect()
    {
        DisconnectFromServer(true, "Disconnect");
    }

    private void Connect()
    {
        tcpRunning = true;
        InitializeConnection(ConnectionType.Tcp, CurrentServerData.ServerPort, CurrentServerData.Url, true);
    }

    private void OnConnectionSuccess(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        if (e.message != "tcp")
        {
            return;
        }
        tcpConnected = true;

        // The same token on both channels ties this UDP socket to the TCP session
        string udpToken = Guid.NewGuid().ToString("N");
        OnUdpHandshake.Send(ConnectionType.Tcp, udpToken);
        InitializeConnection(ConnectionType.Udp, CurrentServerData.ServerPort, CurrentServerData.Url, true);
        OnUdpHandshake.Send(ConnectionType.Udp, udpToken);
    }

    // Comes last from a TCP connection's thread when it failed or was lost
    private void OnConnectionLost(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        if (closing)
        {
            return;
        }

        tcpRunning = false;
        StopPingPang();
        CloseConnections();

        if (loginRequested && retryOnFail)
        {
            ShowNetworkPopup(tcpConnected ? "network_error_lost" : "network_error_connect");
            TaskExecutorScript.Instance.StartCoroutine(ReconnectAfterDelay());
        }
        tcpConnected = false;
    }

    // What failed, while the game retries; the next session state hides it
    private void ShowNetworkPopup(string reason)
    {
        string message = string.Format(LocalizationManager.Instance.GetLocaleString(reason), CurrentServerData.Url + ":" + CurrentServerData.ServerPort);
        UnityEngine.Debug.LogWarning("GolfNetworkManager: " + message);
        networkPopupActive = true;
        UIManager.Instance.Show<UINetworkPopup>().SetMessage(message);
    }

    private IEnumerator ReconnectAfterDelay()
    {
        yield return new WaitForSeconds(reconnectDelay);

        if (loginRequested && !tcpRunning)
        {
            Connect();
        }
    }

    private void OnUdpMessage(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        byte[] data = e.byteArray;
        if (data == null || data.Length == 0)
        {
            return;
        }

        Action<byte[]> receiver;
        if (udpReceivers.TryGetValue(data[0], out receiver))
        {
            receiver(data);
            return;
        }

        golf.envelope env = Serializer.DeserializeWithLengthPrefix<golf.envelope>(new MemoryStream(data), PrefixStyle.Fixed32BigEndian);
        golf.req request = env != null ? envelope.RemoveEnvelope(env) : null;
        if (request != null && request.type == golf.req.type_enum.UDP_HANDSHAKE && GolfAnalytics.Instance != null)
        {
            // the server answered on UDP: the match's moves go that way
            GolfAnalytics.Instance.OnUdpConnectionStarted();
        }
        if (request != null)
        {
            OnServerResponse(this, new NetworkEventHandler.OnMessageReceivedEventArgs(request));
        }
    }

    public void StartTcpPingPangLogic()
    {
        if (pingPangRoutine == null)
        {
            pingPangRoutine = TaskExecutorScript.Instance.StartCoroutine(PingPang());
        }
    }

    private void StopPingPang()
    {
        if (pingPangRoutine != null && TaskExecutorScript.Instance != null)
        {
            TaskExecutorScript.Instance.StopCoroutine(pingPangRoutine);
        }
        pingPangRoutine = null;
    }

    private IEnumerator PingPang()
    {
        while (IsConnected())
        {
            lastPingId++;
            pingWatch.Restart();
            OnPing.Send(ConnectionType.Tcp, lastPingId, rawRtt);
            yield return new WaitForSeconds(frequencyRTTTime);
        }
        pingPangRoutine = null;
    }

    public void UpdateRTT(golf.pang pang)
    {
        if (pang == null || pang.id != lastPingId)
        {
            return;
        }

        rawRtt = (float)pingWatch.Elapsed.TotalMilliseconds;
        UpdateRTT(ConnectionType.Tcp, (int)Math.Ceiling(rawRtt));
    }

    // Called by OnGameStarting; nothing reads the largest round trip here
    public void UpdateMAXRTT(golf.game_starting gameStarting)
    {
    }

    public float GetRawRTT()
    {
        return rawRtt;
    }
}
