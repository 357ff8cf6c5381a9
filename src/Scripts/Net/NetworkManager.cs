/*
 * Keeps at most one Connection per ConnectionType, TCP or UDP, created on the first
 * InitializeConnection call and reused after that. Each connection's events are relayed into one
 * shared NetworkEventHandler, where the rest of the game subscribes by event kind or by request
 * type. Queries and sends for a type that was never initialized return defaults or do nothing, and
 * never throw.
 */
using System.Net;
using System;
using System.Collections.Generic;
public class NetworkManager
{
	/// <summary>
	/// Fixed numeric codes, one per target platform.
	/// </summary>
	public const int PLATFORM_IOS = 0;
	public const int PLATFORM_ANDROID = 1;
	public const int PLATFORM_WEB = 2;
    public const int PLATFORM_AMAZON = 3;

    public static bool ReadExceptionOccurred = false;

    public enum ConnectionType
    {
    	Tcp,
    	Udp
    }

    public enum EventType
	{
		ConnectionSuccess,
		ConnectionFail,
		ConnectionLost,
		ExceptionCatched,
		Message,
		UdpMessage
	}

	private NetworkEventHandler eventsHandler;
	private Dictionary<ConnectionType, Connection> currentConnections;
	const float frequencyRTTTime = 1f;

	public NetworkManager()
	{
		eventsHandler = new NetworkEventHandler();
		// Maps each request type to exactly one handler; RegisterToEventByType replaces an
		// existing entry instead of adding a second one.
		eventsHandler.MessageReceived = new Dictionary<golf.req.type_enum, NetworkEventHandler.EventHandler>();
		currentConnections = new Dictionary<ConnectionType, Connection>();
	}

	public void InitializeConnection(ConnectionType type, int port, string ipAddress = "", bool listen = false)
	{
		if (type == ConnectionType.Tcp) {
			InitializeTcpConnection (type, ipAddress, port, listen);
		} else if (type == ConnectionType.Udp) {
			InitializeUdpConnection (type, ipAddress, port, listen);
		} else {
			UnityEngine.Debug.LogError ("Connection type not recognized");
		}
	}

	private void InitializeTcpConnection(ConnectionType type, string ipAddress, int port, bool listen)
	{
		TcpConnection tcpConnection = new TcpConnection();

		// A repeat call for the same type reuses the stored connection and its subscriptions, so
		// handlers are wired only once and only the connect step runs again.
		if(currentConnections.ContainsKey(type)) {
			tcpConnection = (currentConnections[type] as TcpConnection);
		} else {
			currentConnections.Add(type, tcpConnection);
			tcpConnection.SubscribeToEvent(EventType.ConnectionSuccess, ClientConnectedCallback);
			tcpConnection.SubscribeToEvent(EventType.ConnectionFail, OnConnectionFailed);
			tcpConnection.SubscribeToEvent(EventType.ConnectionLost, OnConnectionLost);
			tcpConnection.SubscribeToEvent(EventType.ExceptionCatched, OnExceptionCatched);
			tcpConnection.SubscribeToEvent(EventType.Message, OnServerResponse);

			tcpConnection.LogActive = true;
		}

		if (listen) {
			tcpConnection.ConnectAndListen (ipAddress, port);
		} else {
			tcpConnection.ConnectOnly (ipAddress, port);
		}
	}

	private void InitializeUdpConnection(ConnectionType type, string ipAddress, int port, bool listen)
	{
		UdpConnection udpConnection = new UdpConnection();
		// The host name is resolved through DNS and the first address is used. If resolution
		// fails, the exception propagates out of InitializeConnection, even when an existing UDP
		// connection would be reused.
		IPEndPoint host = GetIPEndPointFromHostName(ipAddress, port, false);
		string resolvedAddress = host.Address.ToString();
		
		if(currentConnections.ContainsKey(type)) 
		{
			udpConnection = (currentConnections[type] as UdpConnection);
		} 
		else
		{
			// UDP relays only success and UdpMessage events; TCP also relays fail, lost, exception
			// and message events.
			udpConnection.SubscribeToEvent(EventType.ConnectionSuccess, ClientConnectedCallback);
			udpConnection.SubscribeToEvent(EventType.UdpMessage, OnUdpMessageResponse);
			currentConnections.Add(type, udpConnection);

			udpConnection.LogActive = true;
		}

		if(listen)
		{
			udpConnection.ConnectAndListen(resolvedAddress, port);
		}
		else
		{
			udpConnection.ConnectOnly(resolvedAddress, port);
		}
	}

	public void Unregister(EventType type, NetworkEventHandler.EventHandler subscribeHandler) 
	{
		if(type == EventType.ConnectionSuccess) {
			eventsHandler.ConnectionSuccess -= subscribeHandler;
		} else if(type == EventType.ConnectionFail) {
			eventsHandler.ConnectionFail -= subscribeHandler;
		} else if(type == EventType.ConnectionLost) {
			eventsHandler.ConnectionLost -= subscribeHandler;
		} else if(type == EventType.ExceptionCatched) {
			eventsHandler.ExceptionMessage -= subscribeHandler;
		} else if(type == EventType.Message) {
			eventsHandler.GenericMessage -= subscribeHandler;
		} else if(type == EventType.UdpMessage) {
			eventsHandler.UdpMessage -= subscribeHandler;
		}
	}

	public void UnregisterToEventByType(golf.req.type_enum messageType)
	{
		if (eventsHandler.MessageReceived.ContainsKey(messageType)) {
			eventsHandler.MessageReceived.Remove(messageType);
		}
	}

	public void RegisterToEvent(EventType type, NetworkEventHandler.EventHandler subscribeHandler)
	{
		// Removing the handler first makes registration idempotent: registering the same handler
		// twice leaves one subscription, not two.
		Unregister(type, subscribeHandler);
		if(type == EventType.ConnectionSuccess) {
			eventsHandler.ConnectionSuccess += subscribeHandler;
		} else if(type == EventType.ConnectionFail) {
			eventsHandler.ConnectionFail += subscribeHandler;
		} else if(type == EventType.ConnectionLost) {
			eventsHandler.ConnectionLost += subscribeHandler;
		} else if(type == EventType.ExceptionCatched) {
			eventsHandler.ExceptionMessage += subscribeHandler;
		} else if(type == EventType.Message) {
			eventsHandler.GenericMessage += subscribeHandler;
		} else if(type == EventType.UdpMessage) {
			eventsHandler.UdpMessage += subscribeHandler;
		}
	}

	public void RegisterToEventByType(EventType type, golf.req.type_enum messageType, NetworkEventHandler.EventHandler subscribeHandler) 
	{
		// Dropping the old entry keeps Add from throwing on a duplicate key, so the last
		// registration for a request type wins.
		UnregisterToEventByType(messageType);
        eventsHandler.MessageReceived.Add(messageType, subscribeHandler);
    }

	public NetStats GetStats(ConnectionType connectionType) 
	{
		// For an uninitialized type, a fresh zeroed NetStats is returned and not stored, so writes
		// to it have no lasting effect.
		if (currentConnections.ContainsKey(connectionType)) {
			return currentConnections[connectionType].GetNetStats();
		} 
		else 
		{
			return new NetStats();
		}
	}

	public void UpdateRTT(ConnectionType connectionType, int rtt) 
	{
		if (currentConnections.ContainsKey(connectionType)) {
			// Written into the connection's own stats object; ignored for a type never
			// initialized.
			currentConnections[connectionType].GetNetStats().currentRtt = rtt;
		}
	}

	public bool IsConnected(ConnectionType connectionType) 
	{
		if (currentConnections.ContainsKey(connectionType)) {
			return currentConnections[connectionType].IsConnected();
		} 
		else 
		{
			return false;
		}
	}

	public NetStatus GetConnectionStatus(ConnectionType connectionType) {
		if (currentConnections.ContainsKey(connectionType)) {
			// A type never initialized reports NotConnected.
			return currentConnections[connectionType].NetStatus;
		} else {
			return NetStatus.NotConnected;
		}
	}

	public void SendRequest(ConnectionType connectionType, byte[] byteArray) {
		if (currentConnections.ContainsKey(connectionType)) {
			// Silently dropped when no connection of this type exists.
			currentConnections[connectionType].Send(byteArray);
		}
	}

	public void SendRequest(ConnectionType connectionType, golf.req r) {
		if (currentConnections.ContainsKey(connectionType)) {
			currentConnections[connectionType].Send(r);
		}
	}

	public void CloseConnections() {
		// Connections are closed but stay in the dictionary, so a later InitializeConnection
		// reuses the same objects.
		foreach (KeyValuePair<ConnectionType, Connection> connection in currentConnections) {
			connection.Value.CloseConnection();
		}
	}

	public IPEndPoint GetIPEndPointFromHostName(string hostName, int port, bool throwIfMoreThanOneIP) {
		
		// A literal IP string resolves to itself. A name that resolves to several addresses yields
		// the first one unless throwIfMoreThanOneIP is set, in which case it throws.
		IPAddress[] addresses = Dns.GetHostAddresses(hostName);
		if (addresses.Length == 0) {
			throw new ArgumentException(
				"Unable to retrieve address from specified host name.",
				"hostName"
			);
		}
		else if (throwIfMoreThanOneIP && addresses.Length > 1) {
			throw new ArgumentException(
				"There is more that one IP address to the specified host.",
				"hostName"
			);
		}
		return new IPEndPoint(addresses[0], port); // Port gets validated here.
	}

	/// <summary>
	/// These relays pass each connection's event args through unchanged; TCP tags its connection
	/// events with "tcp".
	/// </summary>
	public void ClientConnectedCallback(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		eventsHandler.OnConnectionSuccess (e);
	}

	public void OnConnectionFailed(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		eventsHandler.OnConnectionFail(e);
	}

	public void OnConnectionLost(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		eventsHandler.OnConnectionLost (e);
	}

	public void OnExceptionCatched(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		eventsHandler.OnExceptionCatched (e);
	}

	public void OnServerResponse(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		eventsHandler.OnMessageReceived(e);
	}

	public void OnUdpMessageResponse(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		eventsHandler.OnUdpMessageReceived(e);
	}
}
