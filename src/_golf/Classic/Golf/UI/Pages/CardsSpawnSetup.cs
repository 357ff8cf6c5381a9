/// <summary>
/// How many cards a box reveals; the value is the number of cards, its name that of their places' parent.
/// </summary>
public enum CardsSpawnSetup
{
    Invalid = -1,
    _2Card = 2,
    _3Card = 3,
    _4Card = 4
}
