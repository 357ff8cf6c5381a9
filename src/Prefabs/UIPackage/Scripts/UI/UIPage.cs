/// <summary>
/// A full screen (main menu, shop, login...). Pages stack on the canvas by their Offset.
/// </summary>
public class UIPage : UIObject
{
    public override OffsetType BaseOffset
    {
        get { return OffsetType.Page; }
    }
}
