/// <summary>
/// A part of the screen shared by the pages (the in-app toasts, backgrounds), drawn over the pages.
/// </summary>
public class UISharedObject : UIObject
{
    public override OffsetType BaseOffset
    {
        get { return OffsetType.Shared; }
    }
}
