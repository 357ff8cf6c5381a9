/// <summary>
/// A window over the pages; the back key closes it first.
/// </summary>
public class UIPopup : UIObject
{
    public override OffsetType BaseOffset
    {
        get { return OffsetType.Popup; }
    }
}
