using golf;

/// <summary>
/// Bots are played by one of the match's clients: the server gives this client a bot (its level, and the record
/// and hole it was playing when it changed hands), and the client tells which record its bot plays.
/// </summary>
public class OnChangeOwnership : BaseCallbackHandler
{
	public OnChangeOwnership() : base()
	{
		RegisterEvent(req.type_enum.CHANGE_OWNERSHIP, this.Receive);
	}

	public static void Send(int matchId, int holeId, int recordId)
	{
		golf.ownership_info data = new golf.ownership_info();
		data.match_id = matchId;
		data.hole_id = holeId;
		data.record_id = recordId;

		golf.req request = new golf.req();
		request.type = req.type_enum.CHANGE_OWNERSHIP;
		request.change_ownership_data = data;
		GolfNetworkManager.Instance.SendRequest(GolfNetworkManager.ConnectionType.Tcp, request);
	}

	void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		golf.ownership_info botInfo = e.response.change_ownership_data;
		GolfPlayer bot = GameManager.Instance.GetPlayerById((uint)botInfo.match_id);
		if (bot == null || bot == GameManager.Instance.ThePlayer)
		{
			return;
		}

		bot.EnableBotAI(botInfo.level, botInfo.match_id, botInfo.hole_id, botInfo.record_id);

		if (Manager<ChatManager>.Instance != null)
		{
			Manager<ChatManager>.Instance.OnChangeOwnershipReceived(botInfo);
		}
	}
}
