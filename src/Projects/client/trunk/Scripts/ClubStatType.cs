/// <summary>
/// Four club stat kinds, implicitly numbered Accuracy 0 to Control 3.
/// </summary>
public enum ClubStatType
{
    Accuracy,
    Power,
    Guideline,
    Control
}
