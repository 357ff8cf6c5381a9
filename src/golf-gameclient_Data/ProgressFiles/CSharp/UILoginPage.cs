/// <summary>
/// Shown when the player logged out: log in as a guest or with Facebook.
/// </summary>
public class UILoginPage : UIPage
{
    public void OnBtGuestRelease()
    {
        LoginManager.Instance.LoginAsGuest();
    }

    public void OnBtFacebookRelease()
    {
        LoginManager.Instance.LoginWithFacebook();
    }

    public override void OnBackButton()
    {
        BackButtonManager.Instance.QuitGame();
    }
}
