/// <summary>The flyer for the hole reached in a classic match.</summary>
public class UIFlyerScoreClassic : UIFlyer
{
}
