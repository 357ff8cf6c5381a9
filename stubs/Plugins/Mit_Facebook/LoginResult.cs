// Stand-in for the Mit_Facebook login result.
namespace Mit_Facebook
{
    public enum LoginResult
    {
        OK,
        CANCELLED,
        ERROR
    }
}
