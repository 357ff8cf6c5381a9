/*
 * Holds two friend-status preferences, receive friends' status and send my status. Both are loaded
 * from PlayerPrefs, read as false when never stored, and written back on each change. UI setters
 * persist a value and then call OnUpdateSettings.Send; server settings lists persist a value
 * without sending. Writing the receive flag calls the single listener, which FriendsManager sets
 * to the friend-notification queue.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendsNotificationsSettings
{
    #region Player Prefs

    private const string pprefsKey_receiveFriendsStatus = "receive_friends_status";
    private const string pprefsKey_sendMyStatus = "send_my_status";

    #endregion


    // ---------------
    // Additionals
    // ---------------

    #region Attributes

    private SettingsChangesListener listener;

    #endregion


    // ---------------
    // Exposed Props
    // ---------------

    #region Accessors

    public bool ShouldReceiveFriendsStatus { get; private set; }
    public bool ShouldSendMyStatus { get; private set; }

    #endregion

    #region Constructor

    public FriendsNotificationsSettings()
    {
        // Stored as the int 1 or 0; a missing key or any other value reads as false.
        ShouldReceiveFriendsStatus = PlayerPrefs.GetInt(pprefsKey_receiveFriendsStatus, 0) == 1;
        ShouldSendMyStatus = PlayerPrefs.GetInt(pprefsKey_sendMyStatus, 0) == 1;
    }

    #endregion


    // ---------------
    // Public
    // ---------------

    #region Listeners

    public void SetListener(SettingsChangesListener listener)
    {
        this.listener = listener;
    }

    #endregion

    #region Public Triggers

    /// <summary>
    /// Persists the value first so the send that follows sees the new state.
    /// </summary>
    public void SetReceiveFriendsStatus(bool value)
    {
        Update_ReceiveFriendsStatus(value);
        OnUpdateSettings.Send();
    }

    public void SetSendMyStatus(bool value)
    {
        Update_SendMyStatus(value);
        OnUpdateSettings.Send();
    }

    #endregion


    // ---------------
    // Data From Server
    // ---------------

    public void UpdateSettings(List<global::golf.setting> settingsList)
    {
        // A null list leaves both settings unchanged.
        if(settingsList == null)
        {
            return;
        }

        int settingsCount = settingsList.Count;
        for(int i = 0; i < settingsCount; i++)
        {
            // The server names are negated, so a bool_value of true means disabled. For example,
            // true for SHOULD_NOT_RECEIVE_FRIENDS_STATUS sets ShouldReceiveFriendsStatus to false;
            // setting names not listed are skipped.
            bool isDisabled = settingsList[i].value.bool_value;
            switch(settingsList[i].name)
            {
                case global::golf.setting.setting_enum.SHOULD_NOT_RECEIVE_FRIENDS_STATUS:
                    Update_ReceiveFriendsStatus(!isDisabled);
                    break;

                case global::golf.setting.setting_enum.SHOULD_NOT_SEND_MY_STATUS:
                    Update_SendMyStatus(!isDisabled);
                    break;
            }
        }
    }


    // ---------------
    // Protected
    // ---------------

    #region Updates

    private void Update_ReceiveFriendsStatus(bool value)
    {
        ShouldReceiveFriendsStatus = value;
        PlayerPrefs.SetInt(pprefsKey_receiveFriendsStatus, value ? 1 : 0);

        // The listener is null until SetListener is called. It is called for both true and false,
        // so enabling the setting also clears the pending queue.
        if(listener != null)
        {
            listener.OnFriendsStatusReceptionDisabled();
        }
    }

    private void Update_SendMyStatus(bool value)
    {
        // Unlike the receive flag, this setting has no listener callback.
        ShouldSendMyStatus = value;
        PlayerPrefs.SetInt(pprefsKey_sendMyStatus, value ? 1 : 0);
    }

    #endregion
}
