/*
 * Coordinates the friends feature by building the friend list, the online-time records, the
 * notification settings and queues, and the challenge objects in Awake. Settings are wired to the
 * friend-notification queue there. Server events update the friend list first, then the time
 * records, and then feed the notification queues. Two one-second timeouts start when a friends
 * list arrives and are restarted from OnTimeOut. Each tick of a timeout can show one toast from
 * its queue. Logout and disconnect stop both timeouts. The static Instance is null until Awake
 * runs, and FriendsNotifications and FriendsOnlineTimeRecords reach the friend list through it.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalvitix_ServicesUtils.TimeOut;

public class FriendsManager : MonoBehaviour, TimeOutListener
{
    /// <summary>
    /// Overwritten on every Awake with no check for an earlier instance, so the last object to wake
    /// is the one returned.
    /// </summary>
    private static FriendsManager instance;

    #region Entities/Managers/Controllers

    public UserFriends UserFriends;
    public FriendsOnlineTimeRecords OnlineTimeRecords;
    public FriendsNotifications FriendsNotifs;
    public FriendsNotificationsSettings NotificationSettings;
    public FriendsChallenges Challenges;
    public ChallengesNotifications ChallengesNotifs;

    #endregion

    #region TimeOut Keys & References
    /// <summary>
    /// Both names double as the ids that OnTimeOut switches on, so the two constants must stay
    /// distinct or one poll would run the other's branch.
    /// </summary>
    private const string FRIENDONLINE_NOTIF_POLL_TIMEOUT_NAME = "friendOnlineNotificationPoll";
    private TimeOut friendOnlineNotifPollTimeout;

    private const string CHALLENGES_NOTIF_POLL_TIMEOUT_NAME = "challengesNotificationPoll";
    private TimeOut challengesNotifPollTimeout;

    #endregion

    #region Instance

    public static FriendsManager Instance
    {
        get { return instance; }
    }

    #endregion
    #region Exposed Props

    public List<FriendData> AllFriends
    {
        get { return UserFriends.AllFriends; }
    }
    #endregion


    // -------------------------
    // Event Handling
    // -------------------------

    #region Awake

    private void Awake()
    {
        // Set first so that any code path reaching FriendsManager.Instance from the helpers built
        // below finds this object.
        instance = this;

        UserFriends = new UserFriends();

        OnlineTimeRecords = new FriendsOnlineTimeRecords();
        NotificationSettings = new FriendsNotificationsSettings();
        // The settings must exist before the notification queue, which takes them in its
        // constructor; SetListener then lets any change of the receive setting clear the pending
        // friend queue.
        FriendsNotifs = new FriendsNotifications(NotificationSettings);
        NotificationSettings.SetListener(FriendsNotifs);
        Challenges = new FriendsChallenges();
        ChallengesNotifs = new ChallengesNotifications();
        // Both timeouts are only configured here; nothing is polled until OnFriendsListReceived
        // starts them.
        SetupChallengesNotificationPollTimeout();
        SetupOnlineNotificationPollTimeout();
    }

    private void SetupOnlineNotificationPollTimeout()
    {
        friendOnlineNotifPollTimeout = new TimeOut(FRIENDONLINE_NOTIF_POLL_TIMEOUT_NAME);
        friendOnlineNotifPollTimeout.SetComponent(this);
        friendOnlineNotifPollTimeout.SetTimeOutListener(this);
        // A one-second period; because OnTimeOut restarts the timeout and each toast call pops at
        // most one friend, the queue drains at most one friend per second.
        friendOnlineNotifPollTimeout.SetTimeOutSeconds(1f);
    }

    private void SetupChallengesNotificationPollTimeout()
    {
        challengesNotifPollTimeout = new TimeOut(CHALLENGES_NOTIF_POLL_TIMEOUT_NAME);
        challengesNotifPollTimeout.SetComponent(this);
        challengesNotifPollTimeout.SetTimeOutListener(this);
        challengesNotifPollTimeout.SetTimeOutSeconds(1f);
    }

    #endregion


    // ---------------
    // Public
    // ---------------

    #region Friends List

    public long GetSortingIndex(FriendData friend)
    {
        // Records return 0 for a friend who is not recently online and the negated last-seen
        // timestamp otherwise. For example, stamps 1000 and 2000 give -1000 and -2000, so an
        // ascending sort puts the later one first, ahead of the zeros.
        return OnlineTimeRecords.GetSortingIndex(friend.CoreDetails.Id);
    }

    #endregion

    #region Events From Server

    public void OnSessionStateReceived(bool isSuccessiveLoginWithNewUser)
    {
        // Challenges hear about every session, but history and queues are wiped only when a
        // different user logged in, so a relogin by the same user keeps them.
        Challenges.OnSessionStateReceived();

        if (isSuccessiveLoginWithNewUser)
        {
            OnlineTimeRecords.Clear();
            FriendsNotifs.Clear();
            ChallengesNotifs.Clear();
        }
    }

    public void OnFriendsListReceived(List<global::golf.friend_info> friendsList)
    {
        // The list must be updated before the records, because UpdateOnlineTimeRecords passes
        // UserFriends.OnlineFriends, and those friends are dropped from the recently-online view.
        UserFriends.OnFriendsListReceived(friendsList);

        UpdateOnlineTimeRecords(UserFriends.OnlineFriendsCoreDetails);

        // Starting the polls here means no friend or challenge toast is attempted before the first
        // friends list arrives.
        challengesNotifPollTimeout.StartTimeOut();
        friendOnlineNotifPollTimeout.StartTimeOut();
    }

    public void OnRecentlyOnlineFriendsReceived(List<CoreUserDetails> recentlyOnlineFriends)
    {
        UserFriends.OnRecentlyOnlineFriendsReceived(recentlyOnlineFriends);

        UpdateOnlineTimeRecords(recentlyOnlineFriends);

        // A pending remote notification takes precedence over a local pick. PickFriendToNotify may
        // return an empty string, which AddFriendToNotify ignores.
        if (FriendsRemoteNotifications.DidReceiveNotification)
        {
            HandleFriendsRemoteNotifications();
        }
        else
        {
            FriendsNotifs.AddFriendToNotify(PickFriendToNotify());
        }
    }

    public void OnFriendOnlineReceived(string userId, string displayName)
    {
        UserFriends.OnFriendOnlineReceived(userId);

        // One friend is wrapped in a list to reuse the same record-update path, and the toast is
        // attempted at once instead of waiting for the next poll tick.
        var friendCoreDetails = new List<CoreUserDetails>();
        friendCoreDetails.Add(new CoreUserDetails(userId, displayName));
        UpdateOnlineTimeRecords(friendCoreDetails);

        FriendsNotifs.AddFriendToNotify(userId);
        FriendsNotifs.ShowFriendOnlineToast();
    }

    public void OnChallengesReceived(List<ChallengeData> challengesData)
    {
        int listSize = challengesData.Count;
        // For each challenge, OnRoomStartMatchReceived first removes the queued friend-online and
        // challenge notifications and then enqueues one match-start notification.
        for (int i = 0; i < listSize; ++i)
        {
            OnRoomStartMatchReceived(challengesData[i].RoomId, challengesData[i].CoreDetails.Id);
        }
    }

    private void HandleFriendsRemoteNotifications()
    {
        // The flag is checked again, so a call with no pending notification does nothing. Types
        // other than Challenge and FriendOnline add nothing.
        if (FriendsRemoteNotifications.DidReceiveNotification)
        {
            switch (FriendsRemoteNotifications.ReceivedType)
            {
                case FriendsRemoteNotifications.Type.Challenge:
                    ChallengesNotifs.AddRoomInvite(FriendsRemoteNotifications.ChallengeData);
                    break;

                case FriendsRemoteNotifications.Type.FriendOnline:
                    FriendsNotifs.AddFriendToNotify(FriendsRemoteNotifications.SenderUserId);
                    break;
            }
        }
    }


    public void RefreshRecentlyOnlineTimeRecords()
    {
        // Stamps nothing new; it only drops friends who are now online or expired from the recent
        // view and saves the records.
        OnlineTimeRecords.RefreshRecentlyOnline(UserFriends.OnlineFriends);
    }

    private void UpdateOnlineTimeRecords(List<CoreUserDetails> recordsToUpdate)
    {
        // The current online list is always passed, so friends online right now leave the
        // recently-online view.
        OnlineTimeRecords.UpdateRecords(recordsToUpdate, UserFriends.OnlineFriends);
    }

    #endregion

    #region Notifications

    /// <summary>
    /// Picks in this order: a random online friend, else the first key of the recently-online view,
    /// else an empty string meaning no one.
    /// </summary>
    private string PickFriendToNotify()
    {
        if (UserFriends.IsAnyOnline)
        {
            return PickRandomOnlineFriend().CoreDetails.Id;
        }
        else
        {
            List<string> recentlyOnlineFriends = OnlineTimeRecords.GetRecentlyOnlineFriends();
            if (recentlyOnlineFriends.Count > 0)
            {
                return recentlyOnlineFriends[0];
            }
            else
            {
                return string.Empty;
            }
        }
    }

    private FriendData PickRandomOnlineFriend()
    {
        List<FriendData> onlineFriends = UserFriends.OnlineFriends;

        // With integer arguments the upper bound is exclusive, so 3 online friends give an index
        // of 0, 1 or 2.
        int randomIndex = UnityEngine.Random.Range(0, onlineFriends.Count);
        return onlineFriends[randomIndex];
    }

    #endregion


    // ---------------
    // Protected
    // ---------------

    #region Timeout Management

    public void OnTimeOut(string timeoutId)
    {
        // Each expiry shows at most one toast and then restarts the same timeout, which makes a
        // repeating poll until it is stopped. Unknown ids are ignored.
        switch(timeoutId)
        {
            case FRIENDONLINE_NOTIF_POLL_TIMEOUT_NAME:
                FriendsNotifs.ShowFriendOnlineToast();
                friendOnlineNotifPollTimeout.StartTimeOut();
                break;

            case CHALLENGES_NOTIF_POLL_TIMEOUT_NAME:
                ChallengesNotifs.ShowChallengeToast();
                challengesNotifPollTimeout.StartTimeOut();
                break;
        }
    }

    #endregion

    public void OnFacebookLogOut()
    {
        // Logout stops polling but keeps the challenges and queued notifications;
        // OnDisconnectReceived below also clears the challenges.
        challengesNotifPollTimeout.StopTimeOut();
        friendOnlineNotifPollTimeout.StopTimeOut();
    }

    public void OnDisconnectReceived()
    {
        Challenges.Clear();

        challengesNotifPollTimeout.StopTimeOut();
        friendOnlineNotifPollTimeout.StopTimeOut();
    }

    public void OnRoomInviteReceived(RoomInviteData roomData)
    {
        ChallengesNotifs.AddRoomInvite(roomData);
    }

    public void OnRoomStartMatchReceived(string roomId, string senderId)
    {
        // Both notification types are removed before the match-start notification is enqueued.
        GolfNotification.NotificationsManager.Instance.RemoveNotificationsOfType(GolfNotification.NotificationType.FriendOnline);
        GolfNotification.NotificationsManager.Instance.RemoveNotificationsOfType(GolfNotification.NotificationType.FriendChallange);

        GolfNotification.NotificationsManager.Instance.EnqueueNotification(new GolfNotification.FriendChallengeMatchStartNotifData(roomId, senderId, 10, -1f));
    }

    public void OnMatchFinished()
    {
        ChallengesNotifs.OnMatchFinished();
    }

    public bool IsFriend(string userId)
    {
        return UserFriends.IsFriend(userId);
    }

    public FriendData GetFriend(string userId)
    {
        return UserFriends.GetFriendData(userId);
    }

    public string GetFbIdFromUserId(string userId)
    {
        // Returns an empty string for users who are not friends.
        FriendData friend = UserFriends.GetFriendData(userId);
        if(friend != null)
        {
            return friend.StatusDetails.FacebookId;
        }

        return string.Empty;
    }
}
