/// <summary>
/// A debug screen, drawn over everything else.
/// </summary>
public class UIDebugObject : UIObject
{
    public override OffsetType BaseOffset
    {
        get { return OffsetType.Debug; }
    }
}
