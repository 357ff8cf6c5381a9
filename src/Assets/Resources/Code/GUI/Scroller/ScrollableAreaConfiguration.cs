/// <summary>
/// An area to put in a UIRoyaleScroller: the prefab to copy, its name, its data and the space below it.
/// </summary>
public class ScrollableAreaConfiguration
{
    public UIScrollableArea Prefab;
    public string Name;
    public object Data;
    public float Spacing;
}
