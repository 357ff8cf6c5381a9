/*
 * Starts the Goliath service in Awake and clears its static instance when destroyed.
 * SendClientInit gathers device and notification data, plus Facebook profile data when logged in,
 * into a client-init event. It posts that event and then invalidates the launch notification data.
 * The environment is Development for development builds and Live otherwise.
 */
using System;
using System.Collections.Generic;
using Mit_Goliath_Native;

public class GolfGoliath : GoliathManager
{
    public static new GolfGoliath Instance
    {
        get { return ( GolfGoliath )GoliathManager.instance; }
    }
    
    //  Unity methods -----------------------------
    void Awake()
    {
        base.Awake();
        base.GoliathStart();
    }

    void OnDestroy()
    {
        // Cleared so Instance reads null once this object is gone.
        GoliathManager.instance = null;
    }

    public void SendClientInit()
    {
        ClientInitData clientInitData = new ClientInitData();
        clientInitData.deviceIsJailbroken = PluginsUtils.IsJailbroken;
        clientInitData.pushNotificationsAreEnabled = PluginsUtils.AreNotificationsEnabled();
        clientInitData.pushNotificationsToken = PluginsUtils.GetRemoteNotificationToken();
        clientInitData.launchingNotificationId = PluginsUtils.GetStartNotificationMessageId();
        // When no Facebook instance exists or the user is logged out, the Facebook fields keep
        // their defaults.
        if( GolfFacebook.Instance != null && GolfFacebook.Instance.IsLoggedIn )
        {
            clientInitData.facebookUserId = GolfFacebook.Instance.UserId;
            clientInitData.facebookTokenForBusiness = GolfFacebook.Instance.TokenForBusiness;
            clientInitData.dateOfBirth = GolfFacebook.Instance.UserDetails.Birthday;
            clientInitData.gender = GolfFacebook.Instance.UserDetails.Gender;
            clientInitData.email = GolfFacebook.Instance.UserDetails.Email;
        }
        PostClientInitEvent( clientInitData );
        // Invalidated only after the launch notification id was read into the event.
        PluginsUtils.InvalidateStartNotificationData();
    }

    protected override GoliathManager.Environment GetEnvironment()
    {
        if( PluginsUtils.IsDevelopmentBuild() )
        {
            return GoliathManager.Environment.Development;
        }
        else
        {
            return GoliathManager.Environment.Live;
        }
    }

    private void LogEvent( string name, Dictionary<string, object> parameters )
    {
        string log = "Event " + name + System.Environment.NewLine;
        foreach( KeyValuePair<string, object> param in parameters )
        {
            log = log + param.Key + " -> " + param.Value + System.Environment.NewLine;
        }
    }

    /// <summary>
    /// Calls are compiled out unless UNITY_EDITOR or MIT_DEBUG is defined; the body is empty.
    /// </summary>
    [System.Diagnostics.Conditional( "UNITY_EDITOR" )]
    [System.Diagnostics.Conditional( "MIT_DEBUG" )]
    private static void Log( string logStr )
    {
    }
}
