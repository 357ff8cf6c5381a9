// Stand-in for Dalvitix_ServicesUtils.TimeOut (the Mit_ServicesUtils suite under another name): a one-shot timer on the engine's frames.
namespace Dalvitix_ServicesUtils.TimeOut
{
    public class TimeOut : Mit_ServicesUtils.TimeOut.TimeOut
    {
        public TimeOut(string id) : base(id)
        {
        }
    }
}
