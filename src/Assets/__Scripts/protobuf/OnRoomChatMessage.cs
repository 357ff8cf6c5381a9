/*
 * Sends a room chat message identified by a numeric message id and category, and hands every
 * incoming room chat message to ChatManager. The same message type is used for both sending and
 * receiving.
 */
using UnityEngine;
using PB = global::golf;

public class OnRoomChatMessage : BaseCallbackHandler
{
    public OnRoomChatMessage()
    {
        RegisterEvent(PB.req.type_enum.ROOM_SEND_CHAT_MESSAGE, Receive);
    }

    public static void Send(string playerId, int chatId, int chatCategory)
    {
        PB.req req = new PB.req();
        req.type = PB.req.type_enum.ROOM_SEND_CHAT_MESSAGE;
        PB.room_chat_message chatData = new PB.room_chat_message();
        chatData.message_type = chatId;
        chatData.message_category = chatCategory;
        chatData.user_id = playerId;
        req.room_chat_message_data = chatData;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        // The chat payload is passed on as received, with no filtering here of messages that came
        // from this client.
        Manager<ChatManager>.Instance.OnChatReceived(e.response.room_chat_message_data);
    }
}
