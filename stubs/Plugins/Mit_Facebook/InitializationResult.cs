// Stand-in for the Mit_Facebook SDK initialization result.
namespace Mit_Facebook
{
    public enum InitializationResult
    {
        OK,
        ERROR
    }
}
