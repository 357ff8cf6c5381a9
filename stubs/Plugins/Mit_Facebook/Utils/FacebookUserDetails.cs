// Stand-in for the Mit_Facebook user details: what the signed-in user shares (nothing is known here, so empty).
namespace Mit_Facebook.Utils
{
    public class FacebookUserDetails
    {
        public string Birthday = string.Empty;
        public string Gender = string.Empty;
        public string Email = string.Empty;
    }
}
