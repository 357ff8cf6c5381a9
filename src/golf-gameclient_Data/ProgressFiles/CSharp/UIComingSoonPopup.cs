/// <summary>
/// Tells that a part of the game is not open yet; the back key closes it.
/// </summary>
public class UIComingSoonPopup : UIPopup
{
}
