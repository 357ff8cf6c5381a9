using System.Collections.Generic;
using golf;

// The friends who were online lately, sent after the friends list.
public class OnRecentlyOnlineFriends : BaseCallbackHandler
{
	public OnRecentlyOnlineFriends() : base()
	{
		RegisterEvent(req.type_enum.RECENTLY_ONLINE_FRIENDS, this.Receive);
	}

	void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		List<CoreUserDetails> friends = new List<CoreUserDetails>();
		foreach (friend_info friend in e.response.recently_online_friends_data)
		{
			friends.Add(new CoreUserDetails(friend.user_id, friend.display_name));
		}
		FriendsManager.Instance.OnRecentlyOnlineFriendsReceived(friends);
	}
}
