// Stand-in for the Mit_Goliath_Native client-init record: the device and Facebook facts sent when a session starts.
namespace Mit_Goliath_Native
{
    public class ClientInitData
    {
        public bool deviceIsJailbroken;
        public bool pushNotificationsAreEnabled;
        public string pushNotificationsToken = string.Empty;
        public string launchingNotificationId = string.Empty;
        public string facebookUserId = string.Empty;
        public string facebookTokenForBusiness = string.Empty;
        public string dateOfBirth = string.Empty;
        public string gender = string.Empty;
        public string email = string.Empty;
    }
}
