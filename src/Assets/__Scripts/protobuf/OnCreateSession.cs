using PB = global::golf;

public class OnCreateSession : BaseCallbackHandler
{
    public OnCreateSession()
    {
        RegisterEvent(PB.req.type_enum.INCORRECT_LOGIN, ReceiveIncorrectLogin);
        GolfNetworkManager.Instance.RegisterToEvent(NetworkManager.EventType.ConnectionSuccess, OnConnected);
        GolfNetworkManager.Instance.RegisterToEvent(NetworkManager.EventType.ConnectionLost, OnConnectionLost);
    }

    // Every TCP connection starts its session with the realm and token the login saved
    public static void Send()
    {
        LoginData loginData = LoginManager.Instance.PlayerLoginData;
        LoginManager.Instance.SetState(LoginManager.State.Connecting);

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.CREATE_SESSION;
        req.create_session_data = new PB.create_session { realm = loginData.realm, authentication_token = loginData.authentication_token };
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void OnConnected(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        if (e.message == "tcp")
        {
            Send();
        }
    }

    private void OnConnectionLost(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        LoginManager.Instance.SetState(LoginManager.State.Disconnected);
    }

    // The server refused the token: the login wipes it and the session starts again, unless Facebook logs in anew
    private void ReceiveIncorrectLogin(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        LoginManager.Instance.SetState(LoginManager.State.Disconnected);
        LoginManager.Instance.OnIncorrectLogin();

        if (LoginManager.Instance.PlayerLoginData.realm != PB.create_session.realm_enum.Fb)
        {
            Send();
        }
    }
}
