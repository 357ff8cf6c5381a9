/*
 * Adapts the shared Facebook manager to the game: logins carry an optional result callback, friend
 * invites feed achievements and analytics, feed posts go out only while logged in, and pending app
 * requests are routed to referral rewards and the gift manager. A permission request runs in two
 * steps. It first shows a native alert, and then, on the OK button, logs in with the stored
 * permission and runs the stored callback. Pending work lives in instance fields: one login
 * callback at a time, cleared after each login result, and one permission callback with its
 * permission string, cleared when the permission login returns.
 */
using System;
using System.Collections.Generic;
using Mit_Facebook;
using Mit_Facebook.Utils;

public class GolfFacebook : FacebookManager
{
    //  Constants --------------------------------------
    public const string USER_FRIENDS_PERMISSION = "user_friends";

    //  Callbacks --------------------------------------
    private Action< bool > loginAction = null;
    private Action callbackrequestPermission = null;


    //  Variables --------------------------------------
    private string feedPageLink = string.Empty;
    private string feedLinkName = string.Empty;
    private string feedPictureLink = string.Empty;

    /// <summary>
    /// Set by RequestPermission and reset to empty once the permission login returns; a cancelled
    /// alert leaves it set until the next request overwrites it.
    /// </summary>
    private string loginPermission = string.Empty;

    

    //  Properties -------------------------------------
    public static GolfFacebook Instance
    {
        // Casts the base singleton; a null base instance yields null, and a base instance of
        // another FacebookManager subtype throws InvalidCastException.
        get { return ( GolfFacebook )FacebookManager.instance ;}
    }

    public bool IsAskingForPendingApprequests { get; private set; }
    
    public static string GiftObjectId
    {
        get
        {
            // Returns an empty id when the configuration manager, its social config or the current
            // gifting data is missing.
            if ( ConfigurationManager.Instance == null                ||
                 ConfigurationManager.Instance.SocialConfigHandler == null ||
                  ConfigurationManager.Instance.SocialConfigHandler.CurrentGiftingConfigData == null )
            {
                return string.Empty;
            }
            return ConfigurationManager.Instance.SocialConfigHandler.CurrentGiftingConfigData.ObjectId;
        }
    }
    //  Unity methods ----------------------------------
    void Awake()
    {
        base.Awake() ;
        // When nested, the parent is kept across scene loads so the whole hierarchy survives, not
        // just this object.
        if( this.transform.parent != null ){
            DontDestroyOnLoad( transform.parent.gameObject ) ;
        } else {
            DontDestroyOnLoad( gameObject ) ;
        }
       
        SetFeedOptions( feedPageLink , feedLinkName , feedPictureLink );

        // Starts as true, so the flag reads as asking until the first pending-request response
        // clears it, even before AskForPendingApprequests is called.
        IsAskingForPendingApprequests = true;
    }


    //  FacebookManager methods ------------------------
    protected override void OnInitializationResult( InitializationResult result )
    {
        
        
    }
 
    public void LogIn( Action<bool> callback )
    {
        // A null callback keeps any earlier pending callback; a non-null one replaces it, so only
        // the latest caller hears the result.
        SaveLoginAction( callback );
        LogIn();
    }

    public void LogIn( Action<bool> callback, string permission )
    {
        SaveLoginAction( callback );
        LogIn( permission );
    }
    
    protected override void OnLoginResult( LoginResult result , string message )
    {
        // Runs the saved callback before analytics; both treat only LoginResult.OK as success.
        TriggerLoginAction( result );
        GolfAnalytics.Instance.OnFacebookLogin( result == LoginResult.OK );
    }

    private void SaveLoginAction( Action<bool> callback )
    {
        if( callback != null )
        {
            loginAction = callback;
        }
    }

    private void TriggerLoginAction( LoginResult result )
    {
        if( loginAction != null )
        {
            loginAction( result == LoginResult.OK );    
        }

        // Cleared whatever the result, so a later login does not re-run this callback.
        loginAction = null;
    }

    public void LogOut()
    {
        base.LogOut() ;
    }

    public void InviteFriends()
    {
        string title = LocalizationManager.Instance.GetLocaleString( "facebook_invite_title" );
        string message = LocalizationManager.Instance.GetLocaleString( "facebook_invite_msg" );

        // The timeout is turned back on inside the invite callback.
        OnTimeOutState.DisableConnectionTimeout();
        
        base.InviteFriends(  title , message , delegate( bool success , string requestId , List<string> invitedIds )
        {
            OnTimeOutState.EnableConnectionTimeout();
            int totalIds = 0;
            if( invitedIds != null )
            {
                totalIds = invitedIds.Count;
            }

            // Null and empty ids are dropped, so ["a", "", "b"] counts as 2 invited friends.
            List<string> cleanedInvitedIds = new List<string>() ;
            for( int i = 0 ; i < totalIds ; i++ )
            {
                if ( string.IsNullOrEmpty( invitedIds[ i ] ) )
                {
                    continue ;
                }

                cleanedInvitedIds.Add( invitedIds[ i ] );
            }

            int totalCleanedIds = cleanedInvitedIds.Count;

            // Achievement and analytics fire only for a successful invite with a request id and at
            // least one remaining id.
            if( success && !string.IsNullOrEmpty( requestId ) && totalCleanedIds > 0 )
            {
                Dictionary< string, object > achievementData = new Dictionary< string, object >() ;
                achievementData.Add( "friendsCount" , totalCleanedIds ) ;
                AchievementsManager.Instance.AchievementEvent< invite >( achievementData );
                if ( GolfAnalytics.Instance != null )
                {
                    GolfAnalytics.Instance.OnFacebookInviteSent( totalCleanedIds );
                }
            }
        }  );
    }
    
    /// <summary>
    /// Does nothing, and never calls the callback, when there is no instance or the user is logged
    /// out; when logged in the callback must be non-null since it is invoked directly.
    /// </summary>
    public static void SafeFeed( string feedMessage, Action< bool > callback )
    {
        if ( Instance == null )
        {
            return ;
        }

        if ( Instance.IsLoggedIn )
        {
            Instance.Feed( feedMessage, ( bool success ) =>
            {
                callback( success );

            });
        }
    }

    protected override void Game_OnInvitableFriendsParsingFinished()
    {
        

    }

    public void RequestPermission( Action callback, string permissionRequest )
    {
        loginPermission = permissionRequest ;

        callbackrequestPermission =  callback;

        // The alert has one cancel button and one OK button; its click arrives through the native
        // dispatcher event registered next.
        AlertViewBindings.AlertBox( GetQuitConfirmTitle() , GetQuitConfirmText(), GetQuitNoText() ,  new []{ GetQuitYesText()} , false ) ;
        NativeDispatcher.Instance.RegisterEvent( "alertButtonClicked" , onConfirmPopupClicked ) ;
    }
    
    private void onConfirmPopupClicked( string clickedButton )
    {           
        // Unregistered first so each alert is handled once.
        NativeDispatcher.Instance.RemoveEvent( "alertButtonClicked" );

        // Buttons are told apart by their localized text; anything other than the OK text ends the
        // flow without calling the stored callback.
        if ( clickedButton.Equals( GetQuitYesText()) ) 
        {   
            LogIn( ( bool success ) => 
            {
                if( callbackrequestPermission != null )
                {
                    // Runs after the login returns whether or not it succeeded.
                    callbackrequestPermission() ;
                    callbackrequestPermission = null;
                }

                loginPermission = string.Empty;
            } , loginPermission);
        }
    }

    protected string GetQuitConfirmTitle()
    {
        return LocalizationManager.Instance.GetLocaleString("facebook_friends_permission_popup_title");
    }
    
    protected string GetQuitConfirmText()
    {
        return LocalizationManager.Instance.GetLocaleString("facebook_friends_permission_popup_text");
    }
    
    protected string GetQuitNoText()
    {
        return LocalizationManager.Instance.GetLocaleString("facebook_friends_permission_popup_cancel");
    }
    
    protected string GetQuitYesText()
    {
        return LocalizationManager.Instance.GetLocaleString("facebook_friends_permission_popup_ok");
    }

    public void AskForPendingApprequests()
    {
        IsAskingForPendingApprequests = true;
        
        // The response clears the flag, then passes invites to referral rewards and gifts with
        // gift requests to GolfGifts.
        base.AskForPendingApprequests( ( FacebookAppRequestResponse apprequestResponse ) =>
        {
            IsAskingForPendingApprequests = false;
            
            OnRewardFacebookReferrals.Send( apprequestResponse.invites );
            
            GolfGifts.Instance.OnPendingApprequestsResponse( apprequestResponse.gifts, apprequestResponse.giftRequests );
        } );
    }

    /// <summary>
    /// Calls are compiled out unless UNITY_EDITOR or MIT_DEBUG is defined, and the body is empty.
    /// </summary>
    [System.Diagnostics.Conditional( "UNITY_EDITOR" )]
    [System.Diagnostics.Conditional( "MIT_DEBUG" )]
    private void Log( string logStr )
    {
    }
}
