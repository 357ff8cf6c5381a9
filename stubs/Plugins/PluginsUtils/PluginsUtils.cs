// Stand-in for PluginsUtils (the native platform plugin): answers from this process, no push notifications.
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

    public static bool GetRemoteNotificationDataIsAvailable()
    {
        return false;
    }

    public static string GetRemoteNotificationType()
    {
        return string.Empty;
    }

    public static string GetRemoteNotificationRecipientId()
    {
        return string.Empty;
    }

    public static string GetRemoteNotificationRecipientName()
    {
        return string.Empty;
    }

    public static string GetRemoteNotificationRoomId()
    {
        return string.Empty;
    }

    public static void InvalidateRemoteNotificationData()
    {
    }
}
