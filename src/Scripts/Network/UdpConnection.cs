/*
 * UDP transport: Connect opens a UdpClient on a system-chosen local port in the target address
 * family, records the remote endpoint and reports success at once, since no handshake happens.
 * Sends go straight to that endpoint, either as raw bytes or as a length-prefixed envelope.
 * Receiving is a chain of BeginReceive callbacks on worker threads, each datagram becoming a task
 * on TaskExecutorScript, whose FixedUpdate later raises the UdpMessage event on the main thread.
 * CloseConnection empties that queue and disposes the client, which ends the chain.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Ionic.Zlib;
using Ionic.Zip;
using ProtoBuf;
using System.IO;

public class UdpConnection : Connection {
	protected UdpClient clientUdp;
	private IPEndPoint remoteEndPoint;
	private int serverUdpPort;
	private TaskExecutorScript executorScript;
	/// <summary>
	/// Requests whose protobuf encoding exceeds 80 bytes are sent zlib-compressed.
	/// </summary>
	private const int packetCompressTreshold = 80;

	public UdpConnection ()
	{
		// Read once here, so TaskExecutorScript must have run Awake before a connection is
		// constructed.
		executorScript = TaskExecutorScript.Instance;
		this.LogActive = false;
		this.LogPrefix = "*** UDP CONNECTION: ";
		this.LogColor = "yellow";
		NetStatus = NetStatus.Initializing;
	}

	public override Socket GetClient()
	{
		return clientUdp.Client;
	}

	public NetStats GetNetStats() {
		return this.NetStats;
	}

	public override bool IsConnected() {
		// Only means a client exists; UDP has no link state to check.
		return clientUdp != null;
	}

	public AddressFamily CheckIpAddressFamily(string ipAddress) {
		IPAddress ipAddr;
		AddressFamily addressFamiliy = AddressFamily.InterNetwork;

		// Strings that do not parse, such as host names, fall back to IPv4, though Connect's
		// IPAddress.Parse then throws FormatException for them.
		if(IPAddress.TryParse(ipAddress, out ipAddr)) {
			switch(ipAddr.AddressFamily) {
			case AddressFamily.InterNetwork:
				addressFamiliy = AddressFamily.InterNetwork;
				break;
			case AddressFamily.InterNetworkV6:
				addressFamiliy = AddressFamily.InterNetworkV6;
				break;
			default:
				addressFamiliy = AddressFamily.InterNetwork;
				break;
			}
		}

		return addressFamiliy;
	}

	public override void ConnectOnly(string ipAddress, int port) {
		LogInternal("ConnectOnly - host: " + ipAddress + " - port: " + port);
		Connect(port, ipAddress);
	}

	public override void ConnectAndListen(string ipAddress, int port) {
		LogInternal("ConnectAndListen - port: " + port + " address: " + ipAddress);	
		Connect(port, ipAddress);
		StartListening(ipAddress, port);
	}
	
		
	private void Connect(int port, string ipAddress) {
		AddressFamily addressFamiliy = CheckIpAddressFamily(ipAddress);
		clientUdp = new UdpClient(0, addressFamiliy);
		remoteEndPoint = new IPEndPoint(System.Net.IPAddress.Parse(ipAddress), port);

		NetStats.address = remoteEndPoint.Address.ToString();
		NetStats.port = remoteEndPoint.Port;
		NetStatus = NetStatus.Connected;
		EventsHandler.OnConnectionSuccess(new NetworkEventHandler.OnMessageReceivedEventArgs("udp"));
	}
	
	public override void CloseConnection() {
		if(!IsConnected()) {
			return;
		}
		LogInternal("CloseConnection called");
		
		executorScript.ResetQueue();
		NetStatus = NetStatus.NotConnected;
		clientUdp.Close();
		clientUdp = null;
	}

	public override void Send(byte[] byteArray) {
		try {
			NetStats.bytesSent += byteArray.Length;
			clientUdp.Send(byteArray, byteArray.Length, remoteEndPoint);
			
		} catch(Exception exception) {
			LogInternal("--: UDP Exception " + exception.Message, "red");
		}
	}

	public override void Send(golf.req r) {
		try {
			byte[] byteArray;

			using(MemoryStream mem = new MemoryStream()){
				golf.envelope env = AddEnvelope(r, packetCompressTreshold);
				// Writes a 4-byte big-endian length before the envelope, so a 50-byte envelope
				// makes a 54-byte datagram.
				ProtoBuf.Serializer.SerializeWithLengthPrefix(mem,env, PrefixStyle.Fixed32BigEndian,0);
				if (r.type != golf.req.type_enum.player_update && r.type != golf.req.type_enum.player_input) {
					LogInternal("UdpConnection - Send: " + r.type);
				}
				byteArray = mem.ToArray();
			}

			clientUdp.Send(byteArray, byteArray.Length, remoteEndPoint);			
		} catch(Exception exception) {
			LogInternal("--: UDP Exception " + exception.Message, "red");
		}
	}

	public override void Receive(byte[] byteArray) {
		EventsHandler.OnUdpMessageReceived(new NetworkEventHandler.OnMessageReceivedEventArgs(byteArray));
	}

	public override void Receive(string message) {
		EventsHandler.OnUdpMessageReceived(new NetworkEventHandler.OnMessageReceivedEventArgs(message));
	}

	public override void Receive(golf.req r) {

	}

	// Received data arrives on a worker thread and is handed to the task executor.
	public override void StartListening(string ipAddress, int port) {
		clientUdp.BeginReceive(new AsyncCallback(OnUdpData), clientUdp);
	}

	private void OnUdpData(IAsyncResult result) {
		// get the received data
		UdpClient udpListener = result.AsyncState as UdpClient;
		IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
		// ObjectDisposedException means the client was closed, so the chain stops; any other
		// failure re-arms receiving only if this listener is still the current client.
		byte[] byteArray; try { byteArray = udpListener.EndReceive(result, ref sender); } catch (ObjectDisposedException) { return; } catch (Exception) { try { if (udpListener == clientUdp) { udpListener.BeginReceive(new AsyncCallback(OnUdpData), udpListener); } } catch (Exception) { } return; }

		// byteArray is captured so Receive runs later on the executor, not on this thread.
		Task t = new Task(delegate { Receive(byteArray); });
		if(t != null) {
			executorScript.ScheduleTask(t); 
		}
		//try receiving the next packet
		clientUdp.BeginReceive(new AsyncCallback(OnUdpData), clientUdp); 
	}
}
