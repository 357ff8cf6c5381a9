/// <summary>
/// Four positions: visible, hidden above or below, and temp.
/// </summary>
public enum SARelativePosition
{
    upperHidden,
    visible,
    lowerHidden,
    temp
}
