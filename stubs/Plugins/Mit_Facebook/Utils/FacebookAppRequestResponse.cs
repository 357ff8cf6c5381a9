// Stand-in for the Mit_Facebook pending app requests answer: invites (their senders' ids), gifts and gift requests.
using System.Collections.Generic;

namespace Mit_Facebook.Utils
{
    public class FacebookAppRequestResponse
    {
        public List<string> invites = new List<string>();
        public List<FacebookGiftObject> gifts = new List<FacebookGiftObject>();
        public List<FacebookGiftObject> giftRequests = new List<FacebookGiftObject>();
    }
}
