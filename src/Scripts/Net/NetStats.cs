/// <summary>
/// Per-connection counters: endpoint, bytes sent and received, and last round-trip time.
/// </summary>
public class NetStats {
	public string address;
	public int port;
	public int bytesSent;
	public int bytesReceived;
	public int currentRtt;

	public NetStats(){
		this.bytesSent = 0;
		this.bytesReceived = 0;
		this.currentRtt = 0;
	}
}
