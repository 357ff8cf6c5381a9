/// <summary>A short in-game banner (hole in one, score, sudden death...): shown over the match for a while, one at a time.</summary>
public class UIFlyer : UIObject
{
    public float Duration = 1.5f;

    public override OffsetType BaseOffset
    {
        get { return OffsetType.Flyer; }
    }
}
