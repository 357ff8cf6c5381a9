// Stand-in for Dalvitix_ServicesUtils.TimeOut (the Mit_ServicesUtils suite under another name): told when a time-out runs out.
namespace Dalvitix_ServicesUtils.TimeOut
{
    public interface TimeOutListener : Mit_ServicesUtils.TimeOut.TimeOutListener
    {
    }
}
