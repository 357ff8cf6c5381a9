public class OnlineTimeRecord
{
    public CoreUserDetails UserDetails;

    // Unix time in seconds when the friend was last seen online.
    public long ReceptionTimestamp;
}
