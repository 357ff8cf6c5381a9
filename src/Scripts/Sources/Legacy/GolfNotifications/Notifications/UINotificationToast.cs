using UnityEngine;
using UnityEngine.UI;

namespace GolfNotification
{
    // An in-app toast: shows its notification's message and, for challenges, the buttons to answer it.
    // It ends after the notification's Timeout (seconds; negative: when answered).
    public class UINotificationToast : Notification
    {
        public Text TfMessage;
        public Button BtAccept;
        public Button BtDecline;
        public Button BtLater;

        private float shownAt;

        private void Awake()
        {
            BtAccept.onClick.AddListener(() => Answer(true));
            BtDecline.onClick.AddListener(() => Answer(false));
            BtLater.onClick.AddListener(Postpone);
        }

        public override void OnShow(NotificationData notificationData)
        {
            base.OnShow(notificationData);
            shownAt = Time.time;

            LocalizationManager localization = LocalizationManager.Instance;
            bool canAnswer = false;
            bool canPostpone = false;
            string message = string.Empty;

            if (notificationData is FriendOnlineNotifData)
            {
                message = localization.GetLocaleString("friend_online_toast").Replace("$n", UIRoomPage.FindUserName(((FriendOnlineNotifData)notificationData).UserId));
            }
            else if (notificationData is FriendChallengeNotifData)
            {
                FriendsChallengesRequestData request = ((FriendChallengeNotifData)notificationData).Data;
                message = localization.GetLocaleString("friends_challenge_invite_toast").Replace("$n", UIRoomPage.FindUserName(request.HostId));
                canAnswer = true;
                canPostpone = GameManager.Instance.IsOffgame == false;
            }
            else if (notificationData is FriendChallengeMatchStartNotifData)
            {
                message = localization.GetLocaleString("friends_challenge_match_start_toast").Replace("$n", UIRoomPage.FindUserName(((FriendChallengeMatchStartNotifData)notificationData).SenderId));
                canAnswer = !FriendsManager.Instance.Challenges.PlayerIsHost();
            }
            else if (notificationData is FriendChallengeHostChangedNotifData)
            {
                message = localization.GetLocaleString("friends_challenge_host_changed_toast").Replace("$n", UIRoomPage.FindUserName(FriendsManager.Instance.Challenges.RoomHostId));
            }
            else if (notificationData is ChallengeSentNotifData)
            {
                message = localization.GetLocaleString("friends_challenge_sent_toast").Replace("$n", UIRoomPage.FindUserName(((ChallengeSentNotifData)notificationData).UserId));
            }

            TfMessage.text = message;
            Debug.Log("[Toast] " + message);
            BtAccept.gameObject.SetActive(canAnswer);
            BtDecline.gameObject.SetActive(canAnswer);
            BtLater.gameObject.SetActive(canPostpone);
        }

        private void Update()
        {
            if (notificationData != null && notificationData.Timeout >= 0f && Time.time - shownAt >= notificationData.Timeout)
            {
                OnHide();
            }
            else if (notificationData is FriendChallengeMatchStartNotifData && !IsMatchStartPending())
            {
                OnHide();
            }
        }

        // A match start is answered while the room waits for it, until its countdown ends
        private static bool IsMatchStartPending()
        {
            FriendsChallenges challenges = FriendsManager.Instance.Challenges;
            return challenges.HasRoom && challenges.GetCurrentMatchStatus() == golf.room_status_changed.status_enum.WAITING_MATCH_START
                && PluginsUtils.GetNativeRealtimeSinceStartup() < challenges.GetMatchRequestTimeOut();
        }

        public override void OnHide()
        {
            NotificationData data = notificationData;
            notificationData = null;
            gameObject.SetActive(false);
            if (data != null)
            {
                NotificationsManager.Instance.OnNotificationEnd(data);
            }
        }

        private void Answer(bool accept)
        {
            FriendsChallenges challenges = FriendsManager.Instance.Challenges;
            if (notificationData is FriendChallengeNotifData)
            {
                FriendsChallengesRequestData request = ((FriendChallengeNotifData)notificationData).Data;
                challenges.RespondToRoomInvite(new RoomInviteData(request.RoomId, request.HostId, request.SenderId), accept, request.TierId);
            }
            else if (notificationData is FriendChallengeMatchStartNotifData)
            {
                challenges.RespondToRoomMatchStart(accept);
            }
            OnHide();
        }

        private void Postpone()
        {
            if (notificationData is FriendChallengeNotifData)
            {
                FriendsManager.Instance.ChallengesNotifs.OnPostponed(((FriendChallengeNotifData)notificationData).Data);
            }
            OnHide();
        }
    }
}
