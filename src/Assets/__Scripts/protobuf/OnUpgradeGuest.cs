using System;
using PB = global::golf;

public class OnUpgradeGuest : BaseCallbackHandler
{
    private static Action<bool> receiveCallback = null;

    public OnUpgradeGuest()
    {
        RegisterEvent(PB.req.type_enum.UPGRADE_GUEST, Receive);
    }

    // Links the guest account of this session to the Facebook user of the token.
    public static void Send(string facebookToken, Action<bool> callback)
    {
        receiveCallback = callback;

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.UPGRADE_GUEST;
        req.upgrade_guest_data = new PB.upgrade_guest { facebook_token = facebookToken };
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        bool success = e.response.upgrade_guest_data != null && e.response.upgrade_guest_data.success;

        Action<bool> callback = receiveCallback;
        receiveCallback = null;
        if (callback != null)
        {
            callback(success);
        }
    }
}
