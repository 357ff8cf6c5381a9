/// <summary>
/// Three modes with implicit values Learning 0, Testing 1, Playing 2.
/// </summary>
public enum MonkeyMode
{
    Learning,
    Testing,
    Playing
}
