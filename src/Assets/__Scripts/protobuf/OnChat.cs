using PB = global::golf;

public class OnChat : BaseCallbackHandler
{
    public OnChat()
    {
        RegisterEvent(PB.req.type_enum.CHAT_MESSAGE, Receive);
    }

    public static void Send(uint playerId, int chatId, int chatCategory, string userId)
    {
        PB.chat_message_notification chatData = new PB.chat_message_notification();
        chatData.user_id_from = playerId.ToString();
        chatData.unique_user_id = userId;
        chatData.message_type = chatId;
        chatData.message_category = chatCategory;

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.CHAT_MESSAGE;
        req.chat_message_notification_data = chatData;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        Manager<ChatManager>.Instance.OnChatReceived(e.response.chat_message_notification_data);
    }
}
