using golf;

// A friend came online (the server tells the friends who receive friends' status).
public class OnFriendOnline : BaseCallbackHandler
{
	public OnFriendOnline() : base()
	{
		RegisterEvent(req.type_enum.FRIEND_ONLINE, this.Receive);
	}

	void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		friend_info friend = e.response.friend_online_data;
		if (friend != null)
		{
			FriendsManager.Instance.OnFriendOnlineReceived(friend.user_id, friend.display_name);
		}
	}
}
