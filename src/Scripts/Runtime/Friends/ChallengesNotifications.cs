/*
 * Keeps a first-in, first-out queue of friend-challenge toasts for room invites and room match
 * starts, plus a side list of requests postponed while a match is running. ShowChallengeToast
 * passes at most one queued item per call to NotificationsManager, and only while CanShowToast
 * allows it. OnMatchFinished moves every postponed request to the end of the queue, flagged as
 * postponed, so these requests come out after items that were queued earlier.
 */
using System.Collections.Generic;
using GolfNotification;
using UnityEngine;

public class ChallengesNotifications {

    /// <summary>
    /// Pairs a request with a flag that is true only when the request was requeued from the
    /// postponed list.
    /// </summary>
    public class ChallengeNotification
    {
        public ChallengeNotification(FriendsChallengesRequestData request, bool wasPostponed)
        {
            Request = request;
            WasPostponed = wasPostponed;
        }

        public FriendsChallengesRequestData Request { get; private set; }
        public bool WasPostponed { get; private set; }
    }

    private List<ChallengeNotification> notifications = new List<ChallengeNotification>();
    /// <summary>
    /// Holds bare requests; the WasPostponed flag is attached only when OnMatchFinished moves them
    /// back into the queue.
    /// </summary>
    private List<FriendsChallengesRequestData> postponedNotifications = new List<FriendsChallengesRequestData>();

    public ChallengesNotifications()
    {
    }

    public void Clear()
    {
        notifications.Clear();
        postponedNotifications.Clear();
    }

    public void AddRoomInvite(RoomInviteData roomInviteData)
    {
        FriendsChallengesRequestData request = new FriendsChallengesRequestData
        {
            RequestType = FriendsChallengesRequestData.Type.RoomInvite,
            RoomId = roomInviteData.RoomId,
            HostId = roomInviteData.HostId,
            SenderId = roomInviteData.UserId
        };

        notifications.Add(new ChallengeNotification(request, false));
    }

    /// <summary>
    /// Reads FriendsManager.Instance.Challenges.RoomHostId, which dereferences the current room, so
    /// a challenge room must exist when this is called.
    /// </summary>
    public void AddRoomMatchStart(string roomId, string senderId)
    {
        FriendsChallengesRequestData request = new FriendsChallengesRequestData
        {
            RequestType = FriendsChallengesRequestData.Type.RoomMatchStart,
            RoomId = roomId,
            HostId = FriendsManager.Instance.Challenges.RoomHostId,
            SenderId = senderId
        };

        notifications.Add(new ChallengeNotification(request, false));
    }

    public void ShowChallengeToast()
    {
        // When toasts are blocked, the queue is left untouched, so the same item is tried again on
        // a later call.
        if (!CanShowToast())
        {
            return;
        }

        if (notifications.Count > 0)
        {
            ChallengeNotification notification = notifications[0];
            notifications.RemoveAt(0);

            NotificationsManager.Instance.EnqueueNotification(new FriendChallengeNotifData(notification.Request,
                notification.WasPostponed, 5));
        }
    }

    public static bool CanShowToast()
    {
        // Blocks toasts while a free-coins reward is being collected, in the Reward, Login and
        // PlayingLuckyShot states, and while the matchmaking or connecting page is active. While
        // UIIngame is active, toasts pass only if there is no player or the player is before the
        // last hole. For example, with 9 holes, HoleCounter 8 passes and 9 blocks.
        return !UIManager.Instance.Get<UIFreeCoinsPopup>().IsCollectingReward
            && GameManager.Instance.State.CurrentGameStateType != GameState.GameStateTypes.Reward
            && !UIManager.Instance.Get<UIMatchmaking>().gameObject.activeInHierarchy
               && !UIManager.Instance.Get<UIConnectingPage>().gameObject.activeInHierarchy
               && (!UIManager.Instance.IsActiveInScene<UIIngame>()
                   || GameManager.Instance.ThePlayer == null
                   || GameManager.Instance.ThePlayer.HoleCounter < StageManager.Instance.CurrentHolesCount)
            && GameManager.Instance.State.CurrentGameStateType != GameState.GameStateTypes.Login
            && GameManager.Instance.State.CurrentGameStateType != GameState.GameStateTypes.PlayingLuckyShot;
    }

    public void OnPostponed(FriendsChallengesRequestData notification)
    {
        postponedNotifications.Add(notification);
    }

    public void OnMatchFinished()
    {
        // Postponed requests are appended after anything already queued, and the list is then
        // cleared, so each postponed request is requeued exactly once.
        int numPostponed = postponedNotifications.Count;
        for (int i = 0; i < numPostponed; i++)
        {
            notifications.Add(new ChallengeNotification(postponedNotifications[i], true));
        }

        postponedNotifications.Clear();
    }
}
