// Stand-in for Mit_ServicesUtils.TimeOut: told when a time-out with the given id runs out.
namespace Mit_ServicesUtils.TimeOut
{
    public interface TimeOutListener
    {
        void OnTimeOut(string timeoutId);
    }
}
