// Stand-in for PluginsUtils (the native platform plugin): answers from this process; no push notification unless a test sets one.
using System.Globalization;
using UnityEngine;

public static class PluginsUtils
{
    public static bool IsJailbroken
    {
        get { return false; }
    }

    public static string GetBundleIdentifier()
    {
        return Application.identifier;
    }

    public static bool IsDevelopmentBuild()
    {
        return Debug.isDebugBuild;
    }

    public static float GetNativeRealtimeSinceStartup()
    {
        return Time.realtimeSinceStartup;
    }

    public static string GetLocale()
    {
        return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
    }

    public static bool AreNotificationsEnabled()
    {
        return false;
    }

    public static string GetRemoteNotificationToken()
    {
        return string.Empty;
    }

    public static string GetStartNotificationMessageId()
    {
        return string.Empty;
    }

    public static void InvalidateStartNotificationData()
    {
    }

    // The push notification the app was launched from: none, unless a test's own call sets one
    private static string remoteType = string.Empty;
    private static string remoteRecipientId = string.Empty;
    private static string remoteRecipientName = string.Empty;
    private static string remoteRoomId = string.Empty;

    public static void SetRemoteNotification(string type, string recipientId, string recipientName, string roomId)
    {
        remoteType = type;
        remoteRecipientId = recipientId;
        remoteRecipientName = recipientName;
        remoteRoomId = roomId;
    }

    public static bool GetRemoteNotificationDataIsAvailable()
    {
        return remoteType.Length > 0;
    }

    public static string GetRemoteNotificationType()
    {
        return remoteType;
    }

    public static string GetRemoteNotificationRecipientId()
    {
        return remoteRecipientId;
    }

    public static string GetRemoteNotificationRecipientName()
    {
        return remoteRecipientName;
    }

    public static string GetRemoteNotificationRoomId()
    {
        return remoteRoomId;
    }

    public static void InvalidateRemoteNotificationData()
    {
        SetRemoteNotification(string.Empty, string.Empty, string.Empty, string.Empty);
    }
}
