using PB = global::golf;

public class OnUpdateSettings : BaseCallbackHandler
{
    public OnUpdateSettings()
    {
    }

    // Sends the friends-status switches as the server keeps them (as "should not" flags).
    public static void Send()
    {
        FriendsNotificationsSettings settings = FriendsManager.Instance.NotificationSettings;

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.UPDATE_SETTINGS;
        req.update_settings_data.Add(BuildSetting(PB.setting.setting_enum.SHOULD_NOT_RECEIVE_FRIENDS_STATUS, !settings.ShouldReceiveFriendsStatus));
        req.update_settings_data.Add(BuildSetting(PB.setting.setting_enum.SHOULD_NOT_SEND_MY_STATUS, !settings.ShouldSendMyStatus));
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private static PB.setting BuildSetting(PB.setting.setting_enum name, bool value)
    {
        return new PB.setting
        {
            name = name,
            value = new PB.setting_value { bool_value = value }
        };
    }
}
