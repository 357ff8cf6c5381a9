using golf;

/// <summary>
/// The match's holes are loaded here: the server is told, and when every player's are (its FIELD_READY back)
/// the match starts with the countdown.
/// </summary>
public class OnFieldReady : BaseCallbackHandler
{
	public OnFieldReady() : base()
	{
		RegisterEvent(req.type_enum.FIELD_READY, this.Receive);
	}

	public static void Send()
	{
		golf.req request = new golf.req();
		request.type = req.type_enum.FIELD_READY;
		GolfNetworkManager.Instance.SendRequest(GolfNetworkManager.ConnectionType.Tcp, request);
	}

	void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		GameManager.Instance.StartGame();
	}
}
