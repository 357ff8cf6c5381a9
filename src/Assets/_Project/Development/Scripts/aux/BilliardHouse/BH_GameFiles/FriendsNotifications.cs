/*
 * Keeps a queue of friend user ids waiting for a "friend online" toast, plus a list marking which
 * of them came from a remote notification. AddFriendToNotify filters on the receive setting and on
 * friendship, and it never queues an id twice. ShowFriendOnlineToast is called by FriendsManager's
 * poll and on friend-online events. It pops the first id only when no blocking screen is open and
 * enqueues a notification carrying the remote flag. Both lists are cleared when the settings
 * change and when the user switches.
 */
using System.Collections.Generic;
using GolfNotification;


public class FriendsNotifications : SettingsChangesListener
{
    /// <summary>
    /// Kept in first-in first-out order: index 0 is the next friend shown.
    /// </summary>
    private List<string> friendsToNotify;
    /// <summary>
    /// Holds ids whose latest add came through the remote path; a later local add, or showing the
    /// toast, removes the id.
    /// </summary>
    private List<string> friendsAddedBecauseOfRemoteNotification;

    private FriendsNotificationsSettings settings;

    // ----------------

    #region Constructor

    public FriendsNotifications(FriendsNotificationsSettings settings)
    {
        friendsToNotify = new List<string>();
        friendsAddedBecauseOfRemoteNotification = new List<string>();

        this.settings = settings;
    }

    #endregion


    // ----------------
    // Public
    // ----------------

    #region Specific Methods

    public void OnFriendsStatusReceptionDisabled()
    {
        // The settings call this whenever the receive flag is written, whether it becomes true or
        // false, so any change drops every pending toast.
        Clear();
    }

    public void Clear()
    {
        friendsToNotify.Clear();
        friendsAddedBecauseOfRemoteNotification.Clear();
    }

    #endregion

    #region Add Friend To Notify

    public void AddFriendToNotify(string userId)
    {
        AddFriendToNotify(userId, false);
    }

    public void AddFriendToNotify(string userId, bool isComingFromRemoteNotification)
    {
        // An empty id is how PickFriendToNotify signals that it found no candidate.
        if(!settings.ShouldReceiveFriendsStatus || string.IsNullOrEmpty(userId))
        {
            return;
        }
        if(FriendsManager.Instance.UserFriends.IsFriend(userId) == false)
        {
            return;
        }

        // An id already queued keeps its place; only its remote mark is updated. For example, a
        // remote add of A followed by a local add of A leaves A queued once, shown as local.
        if(!friendsToNotify.Contains(userId))
        {
            friendsToNotify.Add(userId);
        }

        bool containedInRemote = friendsAddedBecauseOfRemoteNotification.Contains(userId);
        if(isComingFromRemoteNotification)
        {
            if(containedInRemote == false)
            {
                friendsAddedBecauseOfRemoteNotification.Add(userId);
            }
        }
        else
        {
            if(containedInRemote)
            {
                friendsAddedBecauseOfRemoteNotification.Remove(userId);
            }
        }
    }

    #endregion

    #region Notify

    public void ShowFriendOnlineToast()
    {
        // Shows at most one toast per call; while a blocking screen is open the queue is kept for
        // the next poll.
        if(CanShowToast() && friendsToNotify.Count > 0)
        {
            string firstFriend = friendsToNotify[0];
            friendsToNotify.RemoveAt(0);

            bool wasAddedBecauseOfRemoteNotification = friendsAddedBecauseOfRemoteNotification.Contains(firstFriend);
            if(wasAddedBecauseOfRemoteNotification)
            {
                friendsAddedBecauseOfRemoteNotification.Remove(firstFriend);
            }

            NotificationsManager.Instance.EnqueueNotification(
                new FriendOnlineNotifData(firstFriend, wasAddedBecauseOfRemoteNotification, 0, 2f));
        }
    }

    private static bool CanShowToast()
    {
        // A toast is allowed only off-game, when none of the listed pages is active, and when the
        // free-coins popup is not collecting a reward.
        return
            GameManager.Instance.IsOffgame &&
            UIManager.Instance.Get<UIRewardPage>().gameObject.activeInHierarchy == false &&
            UIManager.Instance.Get<UIRoomPage>().gameObject.activeInHierarchy == false &&
            UIManager.Instance.Get<UIMatchmaking>().gameObject.activeInHierarchy == false &&
            UIManager.Instance.Get<UILoginPage>().gameObject.activeInHierarchy == false &&
            UIManager.Instance.Get<UIOpenBoxPage>().gameObject.activeInHierarchy == false &&
            UIManager.Instance.Get<UIConnectingPage>().gameObject.activeInHierarchy == false &&
            UIManager.Instance.Get<UIFreeCoinsPopup>().IsCollectingReward == false;
    }

    #endregion
}
