using UnityEngine.UI;

// Asks a player who plays as a guest to connect with Facebook; shown once per configured level.
public class UIFacebookInviteLoginPopup : UIPopup
{
    public Button BtConnect;
    public Button BtClose;

    protected override void Awake()
    {
        base.Awake();
        BtConnect.onClick.AddListener(Signal_OnConnectRelease);
        BtClose.onClick.AddListener(OnBackButton);
    }

    protected override void InvokeShowStart()
    {
        FacebookInviteLogin.Instance.SetFacebookInviteLoginAlreadyShown(PlayerData.Instance.ActivityDetails.Level);
        base.InvokeShowStart();
    }

    public void Signal_OnConnectRelease()
    {
        UIManager.Instance.Hide(this);
        LoginManager.Instance.LoginWithFacebook();
    }
}
