/// <summary>
/// Three record statuses with implicit values NotTested 0, Tested 1, Discarded 2.
/// </summary>
public enum MonkeyRecordStatus
{
    NotTested,
    Tested,
    Discarded
}
