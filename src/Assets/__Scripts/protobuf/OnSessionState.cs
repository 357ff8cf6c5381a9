/*
 * Handles the session state message from the server and uses it to seed most client subsystems.
 * Receive marks the session as started and starts the TCP ping logic. It may then divert into a
 * Facebook upgrade login. Otherwise it loads server props, the token, configuration, player data
 * and each manager's state before switching the game to the menu state. The static previousUserId
 * separates a first login from a later login as a different user, and FriendsManager, gifts,
 * promotions and bundle syncing receive that distinction.
 */
using System;
using UnityEngine;
using PB = global::golf;

public class OnSessionState : BaseCallbackHandler
{
    /// <summary>
    /// Empty until the first session state is handled. After that it holds the user id of the last
    /// session across later session states.
    /// </summary>
    static string previousUserId = string.Empty;

    public OnSessionState()
    {
        RegisterEvent(PB.req.type_enum.SESSION_STATE, Receive);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        LoginManager.Instance.SetState(LoginManager.State.SessionStarted);
        GolfNetworkManager.Instance.StartTcpPingPangLogic();

        // When a Facebook upgrade is pending, the rest of the session state is skipped and
        // previousUserId stays unchanged.
        if (LoginManager.Instance.DoFbLoginAtNextSessionState)
        {
            LoginManager.Instance.UpgradeGuestToFacebookAndLogin();
            return;
        }

        // close the NETWORK panel after a disconnect - if needed
        if ( GolfNetworkManager.Instance.networkPopupActive )
        {
            GolfNetworkManager.Instance.networkPopupActive = false;
			UIManager.Instance.Hide<UINetworkPopup>();
        }

        golf.session_state sessionStateData = e.response.session_state_data;

        if (sessionStateData != null)
        {
            if (sessionStateData.lucky_shot_status != null && sessionStateData.lucky_shot_status.light_direction != null)
            {
                CameraPlanesManager.Instance.OnLightDirection(new Vector3((float)sessionStateData.lucky_shot_status.light_direction.x,
                                                                         (float)sessionStateData.lucky_shot_status.light_direction.y,
                                                                         (float)sessionStateData.lucky_shot_status.light_direction.z));
            }
        }

        GolfNetworkManager.Instance.CurrentServerData.SetProps(sessionStateData.server_props);

        // Example: a first session as user A gives userChanged true, isFirstLogin true and
        // isSuccessiveLoginWithNewUser false. A later session as A gives all three false. A later
        // session as B gives userChanged true, isFirstLogin false and isSuccessiveLoginWithNewUser
        // true.
        bool userChanged = !previousUserId.Equals(sessionStateData.user_id);
        bool isFirstLogin = string.IsNullOrEmpty(previousUserId);
        bool isSuccessiveLoginWithNewUser = !isFirstLogin && userChanged;

        // The field is updated before the subsystems run, so the steps below rely on the flags
        // computed above, not on this field.
        previousUserId = sessionStateData.user_id;

        //store just in case
        LoginManager.Instance.UpdateToken(sessionStateData.authentication_token);

        // Configuration is loaded first, ahead of the clubs and ball power initialisation and the
        // player data below.
        ConfigurationManager.Instance.Load(sessionStateData.latest_configuration);
        Manager<ClubsManager>.Get().initialize();
        Manager<BallPowerManager>.Get().initialize();

        PlayerData.Instance.Initialize(sessionStateData);
        UIManager.Instance.UIPopupPriorityManager.OnSessionStateReceived(sessionStateData);

        LoginDates.OnSessionState();

        // The alternate token is saved only when this session did not use one and the server sent
        // a non-empty value.
        if (!sessionStateData.using_alternate_token)
        {
            if (!string.IsNullOrEmpty(sessionStateData.alternate_token))
            {
                LoginDataPersistence.SaveAlternateToken(sessionStateData.alternate_token);
            }
        }

        Manager<LeaderboardsManager>.Instance.SessionStateReceived(sessionStateData);
        FriendsManager.Instance.OnSessionStateReceived(isSuccessiveLoginWithNewUser); // this before promotions !!!!!
        GolfGifts.Instance.OnSessionStateReceived(sessionStateData, isSuccessiveLoginWithNewUser);
        OnGetUserInfo.SendPlayerInfoRequest();

        FriendsRemoteNotifications.Analyze();

        if (LoginManager.Instance.PlayerLoginData.realm == PB.create_session.realm_enum.FB)
        {
            OnGetFriends.Send();
        }

        FriendsManager.Instance.NotificationSettings.UpdateSettings(sessionStateData.settings);

        GameManager.Instance.ThePlayer.InitializeThePlayer(0, sessionStateData.user_display_name);

        FreeCoinsDataHandler.Instance.UpdateData(sessionStateData.free_bonus_status);

        //TIMED BAGS
        Manager<BoxesManager>.Instance.InitTimedBoxes(sessionStateData.user_timed_bags);

        Manager<DealsManager>.Instance.SetupDeals(sessionStateData.shop_deal_status);
        Manager<CustomizationDataHolder>.Get().ReadPlayerDataFromServer(sessionStateData);

        ConfigurationManager.Instance.OnSessionStateReceived(sessionStateData.latest_configuration);
        AchievementsManager.completedAchiesLevels = sessionStateData.achievements;
        AchievementsManager.achiLevelsToCollect = sessionStateData.achievements_to_collect;
        if (AchievementsManager.Instance != null)
        {
            AchievementsManager.Instance.Initialize();
        }

        GameManager.Instance.SessionStateArrived = true;

        GolfInApps.Instance.OnSessionStateReceived(sessionStateData.is_paying_customer);

        GolfABTests.Instance.TreatABTestData(sessionStateData.user_abtests);

        GolfNewsfeed.Instance.OnConnectionStateChanged();

        GolfPromoBadgeManager.Instance.OnSessionState();

        // Promotion session events fire only on a first login or a user change, not when the same
        // user logs in again.
        if (userChanged)
        {
            GolfPromotions.Instance.TriggerOnSessionStateEvents(isFirstLogin);
        }

        GolfVideoAds.Instance.OnDataFromSessionStateReceived(sessionStateData.video_ads_status);    //AFTER HEADER INIT (button)
        
        StageManager.Instance.OnSessionStateReceived();
        
        TutorialManager.Instance.SessionStart(sessionStateData.tutorial_data.index, sessionStateData.tutorial_data.completed_states);
        
        GolfAnalytics.Instance.OnSessionStateReceived();
        GolfGDPR.Instance.OnSessionStateReceived(sessionStateData);
        GolfRateIt.Instance.OnSessionState(sessionStateData.rate_it_enabled);
        LuckyShotManager.Instance.OnSessionStateReceived(sessionStateData.lucky_shot_status);

        UIManager.Instance.Get<UIHeader>().UpdateCurrency();

        // Bundle ids are synced with the server on every session state after the first one seen
        // since previousUserId was empty.
        if (!isFirstLogin)
        {
            CustomizationDownloadsManager.Get().SynchBundleIdsWithServer();
        }

        // The menu state is entered only after every manager above has received its session data.
        GameManager.Instance.State.ChangeState(GameState.GameStateTypes.Menu);

        // For each tier's new-holes info, the stored index is keyed by player id plus tier id, and
        // -1 means nothing is stored yet.
        for (int i = 0; i < sessionStateData.new_holes_info_data.Count; i++)
        {
            int savedNewHolesIndex = PlayerPrefs.GetInt(PlayerData.Instance.Id + sessionStateData.new_holes_info_data[i].tier_id, -1);

            // The first index seen is stored without a timestamp. Only a later, higher index also
            // stores the current tick count under the header-time key. Example: with 3 stored, a
            // server value of 5 updates both, while 3 or lower changes nothing.
            if (savedNewHolesIndex == -1)
            {
                PlayerPrefs.SetInt(PlayerData.Instance.Id + sessionStateData.new_holes_info_data[i].tier_id, sessionStateData.new_holes_info_data[i].index);
            }
            else if (savedNewHolesIndex < sessionStateData.new_holes_info_data[i].index)
            {
                PlayerPrefs.SetInt(PlayerData.Instance.Id + sessionStateData.new_holes_info_data[i].tier_id, sessionStateData.new_holes_info_data[i].index);
                PlayerPrefs.SetString(UITierItem.headerTime + PlayerData.Instance.Id + sessionStateData.new_holes_info_data[i].tier_id, DateTime.Now.Ticks.ToString());
            }

        }
    }
}
