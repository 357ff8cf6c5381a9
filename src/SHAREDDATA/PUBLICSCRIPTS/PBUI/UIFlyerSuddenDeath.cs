/// <summary>The flyer for the sudden death time is over.</summary>
public class UIFlyerSuddenDeath : UIFlyer
{
}
