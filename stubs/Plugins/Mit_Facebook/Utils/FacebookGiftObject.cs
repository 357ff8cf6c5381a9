// Stand-in for the Mit_Facebook app request record: a gift or gift request sent to this user.
namespace Mit_Facebook.Utils
{
    public class FacebookGiftObject
    {
        public string RequestId { get; private set; }
        public string FromUserId { get; private set; }
        public string FromUserName { get; private set; }

        public FacebookGiftObject(string requestId, string fromUserId, string fromUserName)
        {
            RequestId = requestId;
            FromUserId = fromUserId;
            FromUserName = fromUserName;
        }
    }
}
