/// <summary>
/// A box in one of the timed slots. Its state names are those of the server's status (golf.user_timed_bag.status_enum).
/// </summary>
public class TimedBox
{
    public enum TimedBoxState
    {
        waiting,
        ready,
        collected
    }

    public TimedBoxConfig timedBoxConfig;
    public int timeMax;
    public TimedBoxState state;
    public int slotId;
    public int expirationTimeReceived;
    public int remainingTimeReceived;
}
