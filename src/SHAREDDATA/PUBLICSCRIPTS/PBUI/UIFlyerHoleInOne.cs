/// <summary>The flyer for a hole in one.</summary>
public class UIFlyerHoleInOne : UIFlyer
{
}
