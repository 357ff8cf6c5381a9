/*
 * Notification payload typed FriendOnline. It carries a user id and whether it came from a remote
 * notification. Priority defaults to 0 and timeout to -1.
 */
using System;

using UnityEngine;

namespace GolfNotification
{
    public class FriendOnlineNotifData : NotificationData
    {
        public string UserId { get; private set; }
        public bool IsComingFromRemoteNotification { get; private set; }

        public FriendOnlineNotifData(string userId, bool isComingFromRemoteNotification, int priority = 0, float timeout = -1f)
        {
            Type = NotificationType.FriendOnline;
            UserId = userId;
            IsComingFromRemoteNotification = isComingFromRemoteNotification;
            Priority = priority;
            Timeout = timeout;
        }
    }
}
