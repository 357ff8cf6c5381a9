// A friend as a friends list item shows it.
public class UIFriendData
{
    public FriendData friendData;

    public UIFriendData(FriendData friendData)
    {
        this.friendData = friendData;
    }
}
