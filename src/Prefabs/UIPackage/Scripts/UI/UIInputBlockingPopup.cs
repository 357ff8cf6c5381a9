/// <summary>
/// An empty popup over everything: while it is shown the player's taps go nowhere.
/// </summary>
public class UIInputBlockingPopup : UIPopup
{
    public override void OnBackButton()
    {
    }
}
