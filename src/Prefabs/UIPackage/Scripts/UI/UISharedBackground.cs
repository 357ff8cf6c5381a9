/// <summary>
/// The background shared by the menu pages; SkipAnimation shows or hides it at once, the next time only.
/// </summary>
public class UISharedBackground : UISharedObject
{
    public bool SkipAnimation;

    public override OffsetType BaseOffset
    {
        get { return OffsetType.Background; }
    }

    protected override void InvokeShowEnd()
    {
        SkipAnimation = false;
        base.InvokeShowEnd();
    }

    protected override void InvokeHideEnd()
    {
        SkipAnimation = false;
        base.InvokeHideEnd();
    }
}
