/// <summary>The flyer for the hole reached in a rush match (or in the tutorial).</summary>
public class UIFlyerScoreRush : UIFlyer
{
}
