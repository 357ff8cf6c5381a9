/// <summary>
/// Holds a static snapshot of the remote notification data reported by PluginsUtils. Analyze resets
/// every field, then fills them only for the exact type strings "friend_online" and "challenge".
/// Any other type leaves the snapshot cleared with DidReceiveNotification false. FriendsManager
/// reads the flag, the type, the sender id and ChallengeData. InvalidateData clears both the
/// snapshot and the plugin's stored data.
/// </summary>
public static class FriendsRemoteNotifications
{
    public enum Type
    {
        FriendOnline,
        Challenge,
        Unknown
    }

    #region Exposed Props

    public static bool DidReceiveNotification { get; private set; }

    public static string SenderUserId { get; private set; }
    public static string SenderDisplayName { get; private set; }

    public static string ReceivedRoomId { get; private set; }
    public static Type ReceivedType { get; private set; }

    public static RoomInviteData ChallengeData
    {
        // Built fresh on each read from the stored room id and sender id.
        get { return new RoomInviteData(ReceivedRoomId, SenderUserId, SenderUserId); }
    }

    #endregion


    #region Clear

    private static void Clear()
    {
        DidReceiveNotification = false;
        SenderUserId = string.Empty;
        SenderDisplayName = string.Empty;
        ReceivedRoomId = string.Empty;
        ReceivedType = global::FriendsRemoteNotifications.Type.Unknown;
    }

    #endregion

    #region Analyze

    public static void Analyze()
    {
        Clear();

        bool dataIsAvailable = PluginsUtils.GetRemoteNotificationDataIsAvailable();
        if(!dataIsAvailable)
        {
            return;
        }

        ReceivedType = GetType();
        if(ReceivedType == global::FriendsRemoteNotifications.Type.Unknown)
        {
            // Clears again because ReceivedType was already assigned, which leaves the type
            // Unknown and the flag false.
            Clear();
            return;
        }

        DidReceiveNotification = true;
        // Filled from the plugin's recipient-id call for both types. The display name and room id
        // are read only for challenges, so they stay empty for friend-online.
        SenderUserId = PluginsUtils.GetRemoteNotificationRecipientId();

        if(ReceivedType == global::FriendsRemoteNotifications.Type.Challenge)
        {
            SenderDisplayName = PluginsUtils.GetRemoteNotificationRecipientName();
            ReceivedRoomId = PluginsUtils.GetRemoteNotificationRoomId();
        }
    }

    private static Type GetType()
    {
        switch(PluginsUtils.GetRemoteNotificationType())
        {
            case "friend_online": return Type.FriendOnline;
            case "challenge": return Type.Challenge;
            default: return Type.Unknown;
        }
    }

    #endregion

    #region Invalidate

    public static void InvalidateData()
    {
        Clear();
        PluginsUtils.InvalidateRemoteNotificationData();
    }

    #endregion


    #region Debug

    /// <summary>
    /// Calls to this empty method are removed unless DALVITIX_DEBUG or UNITY_EDITOR is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DALVITIX_DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private static void Log(string str)
    {
    }

    #endregion
}
