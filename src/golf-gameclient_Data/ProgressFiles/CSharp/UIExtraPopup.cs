/// <summary>
/// The main menu's "extra" popup; the back key closes it.
/// </summary>
public class UIExtraPopup : UIPopup
{
}
