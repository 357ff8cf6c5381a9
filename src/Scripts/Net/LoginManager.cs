/*
 * Decides how the player signs in, either as a guest in the Usr realm or through Facebook in the
 * Fb realm. It stores the realm, token and last login choice through LoginDataPersistence and
 * leaves the actual server connection to GolfNetworkManager. Awake restores the saved realm and
 * token. InitialLogin then shows the login page, takes the Facebook path once the SDK is
 * initialized, or connects straight away. The State set from outside through SetState decides what
 * a successful Facebook login does: start a login, only raise a pending flag, or upgrade the
 * current account.
 */
using System.Collections;
using UnityEngine;

public class LoginManager : Manager<LoginManager>
{
    /// <summary>
    /// Holds the realm and token used for the next server login. It is replaced as a whole whenever
    /// the realm changes; only UpdateToken and OnHostChanged edit the token in place.
    /// </summary>
    public LoginData PlayerLoginData;

    public static LoginManager Instance
    {
        get { return Get(); }
    }

    /// <summary>
    /// Set when a Facebook login finishes while a guest login is running or about to start, so
    /// other code can finish the switch later. LoginOnServerWithFacebook clears it.
    /// </summary>
    public bool DoFbLoginAtNextSessionState
    {
        get { return doFbLoginAtNextSessionState; }
    }

    private void Awake()
    {
        base.Awake();

        // InitialLogin relies on this restored choice, so Awake must run before it.
        lastLoginChoice = LoginDataPersistence.GetLastLoginChoice();

        golf.create_session.realm_enum realm = LoginDataPersistence.GetSavedRealm();

        LoginDataPersistence.SaveRealm(realm, true);
        PlayerLoginData = new LoginData(realm, LoginDataPersistence.GetSavedToken(realm));
    }

    public State GetState()
    {
        return state;
    }

    public void SetState(State state)
    {
        this.state = state;
    }

    public void UpdateToken(string token)
    {
        // A null or empty token is ignored, so the stored token is never overwritten with nothing.
        if (string.IsNullOrEmpty(token))
            return;

        // The token is stored under the current realm, so the next Awake loads it back for that
        // same realm.
        LoginDataPersistence.SaveToken(PlayerLoginData.realm, token, true);
        PlayerLoginData.authentication_token = token;
    }

    public void InitialLogin()
    {
        // An explicit logout wins over everything else: the login page is shown even if a Facebook
        // realm and token are still saved.
        if (lastLoginChoice == LoginChoice.LoggedOut)
        {
            ShowUiLoginPage();
        }
        else if (PlayerLoginData.realm == golf.create_session.realm_enum.Fb)
        {
            StartCoroutine(HandleInitialFacebookLogin());
        }
        else
        {
            // Any realm other than Fb, such as a returning guest, connects at once with the
            // restored token.
            GolfNetworkManager.Instance.TryToLoginToServer(true);
        }
    }

    /// <summary>
    /// Polls once per frame until the Facebook SDK is initialized, because IsLoggedIn is only read
    /// after that. If the SDK session is still live, it logs in on the server; if Facebook was the
    /// last choice but the session is gone, it asks the SDK to log in again; otherwise it shows the
    /// login page.
    /// </summary>
    private IEnumerator HandleInitialFacebookLogin()
    {
        while (!GolfFacebook.Instance.IsInitialized)
        {
            yield return null;
        }

        if (GolfFacebook.Instance.IsLoggedIn)
        {
            LoginOnServerWithFacebook();
        }
        else if (lastLoginChoice == LoginChoice.Facebook)
        {
            LoginWithFacebook();
        }
        else
        {
            ShowUiLoginPage();
        }
    }

    public void LoginAsGuest()
    {
        UpdateLastLoginChoice(LoginChoice.Guest);

        golf.create_session.realm_enum realm = golf.create_session.realm_enum.Usr;
        LoginDataPersistence.SaveRealm(realm, true);
        // The guest token saved for the Usr realm is reloaded, so a returning guest presents the
        // same token as before.
        PlayerLoginData = new LoginData(realm, LoginDataPersistence.GetSavedToken(realm));

        UIWaitConnectPopup.ShowConnectingMessage();

        GolfNetworkManager.Instance.TryToLoginToServer(true);
    }

    public void LoginWithFacebook()
    {
        UIWaitConnectPopup.ShowConnectingMessage();

        // The connection timeout is off while the SDK login runs. It is turned back on in the
        // callback whatever the outcome.
        OnTimeOutState.DisableConnectionTimeout();
        GolfFacebook.Instance.LogIn(success =>
        {
            OnTimeOutState.EnableConnectionTimeout();

            if (success)
            {
                OnFacebookLoginSuccess();
            }
            else
            {
                OnFacebookLoginFailure();
            }
        });
    }

    private void OnFacebookLoginSuccess()
    {
        // The previous choice is kept before it is overwritten, because it tells whether the
        // player came from a guest account.
        LoginChoice lastChoice = lastLoginChoice;
        UpdateLastLoginChoice(LoginChoice.Facebook);

        // For example, a Disconnected guest who taps Facebook starts a guest login with the flag
        // set, so the Facebook switch can follow once that session starts. A player whose last
        // choice was not Guest goes straight to a Facebook server login.
        if (state == State.Disconnected)
        {
            if (lastChoice == LoginChoice.Guest)
            {
                doFbLoginAtNextSessionState = true;
                LoginAsGuest();
            }
            else
            {
                LoginOnServerWithFacebook();
            }
        }
        else if (state == State.Connecting)
        {
            // A connection attempt is already running, so it is left alone and only the flag is
            // recorded.
            doFbLoginAtNextSessionState = true;
        }
        else // state == State.SessionStarted
        {
            // Every state other than Disconnected and Connecting lands here, where the live
            // session's account is upgraded.
            UpgradeGuestToFacebookAndLogin();
        }
    }

    private void OnFacebookLoginFailure()
    {
        // A failure in the Fb realm leaves no usable login, so the login page is shown. In other
        // realms the guest login still stands and only an error message is shown.
        if (PlayerLoginData.realm == golf.create_session.realm_enum.Fb)
        {
            ShowUiLoginPage();
        }
        else
        {
            ShowLoginErrorAndRestoreGuestConnection();
        }
    }

    public void UpgradeGuestToFacebookAndLogin()
    {
        // The guest token is deleted only when the upgrade succeeds, but the Facebook server login
        // runs in both cases.
        OnUpgradeGuest.Send(GolfFacebook.Instance.Token, success =>
        {
            if (success)
            {
                LoginDataPersistence.DeleteGuestToken();

                if (GolfAdjust.Instance != null)
                {
                    GolfAdjust.Instance.OnConnectedToFacebook();
                }
            }

            LoginOnServerWithFacebook();
        });
    }

    private void LoginOnServerWithFacebook()
    {
        doFbLoginAtNextSessionState = false;

        PlayerLoginData = new LoginData(golf.create_session.realm_enum.Fb, GolfFacebook.Instance.Token);
        LoginDataPersistence.SaveRealmAndToken(golf.create_session.realm_enum.Fb, GolfFacebook.Instance.Token);

        // The current session is dropped first, so the next login uses the new Fb realm and token.
        GolfNetworkManager.Instance.DisconnectFromServer(false, string.Empty);
        GolfNetworkManager.Instance.TryToLoginToServer(true);
    }

    public void OnIncorrectLogin()
    {
        // Called when the server rejects the credentials. For Facebook, the stored alternate token
        // is dropped and the login is retried through the SDK only if it still has a live session;
        // otherwise the realm and guest token are wiped and the login data is rebuilt from
        // whatever is still stored.
        bool loggedWithFacebook = PlayerLoginData.realm == golf.create_session.realm_enum.Fb;
        if (loggedWithFacebook)
        {
            LoginDataPersistence.DeleteAlternateToken();
        }

        bool canLoginWithFacebook = loggedWithFacebook && GolfFacebook.Instance.IsInitialized && GolfFacebook.Instance.IsLoggedIn;
        if (canLoginWithFacebook)
        {
            LoginWithFacebook();
        }
        else
        {
            WipePlayerPrefsAndReconnect();
        }
    }

    public void FacebookLogOut()
    {
        // Does nothing at all, not even showing the login page, unless the SDK is initialized and
        // logged in.
        if (!GolfFacebook.Instance.IsInitialized)
            return;
        if (!GolfFacebook.Instance.IsLoggedIn)
            return;
        
        // Storing LoggedOut makes InitialLogin show the login page on the next launch.
        UpdateLastLoginChoice(LoginChoice.LoggedOut);

		FriendsManager.Instance.OnFacebookLogOut();

		LoginDataPersistence.DeleteRalm();
        LoginDataPersistence.DeleteAlternateToken();

        GolfNetworkManager.Instance.DisconnectFromServer(false, string.Empty);

        GolfFacebook.Instance.LogOut ();

        ShowUiLoginPage();
    }

    public void LogOutFromFacebookWithoutSaving()
    {
        // Unlike FacebookLogOut, this always shows the page first and leaves the stored choice,
        // realm and token untouched, so the next launch restores them.
        ShowUiLoginPage();

        if (!GolfFacebook.Instance.IsInitialized)
            return;
        if (!GolfFacebook.Instance.IsLoggedIn)
            return;

        FriendsManager.Instance.OnFacebookLogOut();

        GolfNetworkManager.Instance.DisconnectFromServer(false, string.Empty);

        GolfFacebook.Instance.LogOut();
    }

    public void OnHostChanged()
    {
        // Cleared both in memory and in storage, so no token kept from before the host change is
        // sent on the next login.
        PlayerLoginData.authentication_token = string.Empty;
        LoginDataPersistence.DeleteTokens();
    }

    private void ShowUiLoginPage()
    {
        UIManager ui = UIManager.Instance;
        
        ui.Hide<UIWaitConnectPopup>();

        ui.Hide<UIFooter>();
        ui.Hide<UIHeader>();
        // The game state changes to Login before the page is shown.
        GameManager.Instance.State.ChangeState(GameState.GameStateTypes.Login);
        ui.Show<UILoginPage>();
    }

    private void ShowLoginErrorAndRestoreGuestConnection()
    {
        UIWaitConnectPopup.CloseFacebookLoginErrorMessageWithDelay();
    }

    private void WipePlayerPrefsAndReconnect()
    {
        LoginDataPersistence.DeleteRalm();
        LoginDataPersistence.DeleteGuestToken();

        // The realm is read back after the deletions, so whatever GetSavedRealm returns when
        // nothing is stored becomes the realm.
        golf.create_session.realm_enum realm = LoginDataPersistence.GetSavedRealm();
        PlayerLoginData = new LoginData(realm, LoginDataPersistence.GetSavedToken(realm));
    }

    private void UpdateLastLoginChoice(LoginChoice choice)
    {
        lastLoginChoice = choice;
        // Memory and storage are updated together, so the next launch sees the same choice as this
        // session.
        LoginDataPersistence.SaveLastLoginChoice(choice);
    }

    public enum LoginChoice
    {
        LoggedOut,
        Guest,
        Facebook,
    }

    /// <summary>
    /// Set only from outside through SetState; OnFacebookLoginSuccess branches on it.
    /// </summary>
    public enum State
    {
        Disconnected, // default value
        Connecting,
        SessionStarted
    }

    private State state;
    private LoginChoice lastLoginChoice;
    private bool doFbLoginAtNextSessionState;
}
