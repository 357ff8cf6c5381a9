/*
 * Base view driven by NotificationsManager. OnShow stores the data and calls
 * FriendsRemoteNotifications.InvalidateData, and OnHide reports the end back to the manager.
 * OnChangeTimeOut rewrites the stored data's Timeout.
 */
using UnityEngine;

namespace GolfNotification
{
    public abstract class Notification : MonoBehaviour
    {
        protected NotificationData notificationData;

        public virtual void OnShow(NotificationData notificationData)
        {
            this.notificationData = notificationData;

			FriendsRemoteNotifications.InvalidateData ();
        }

        public virtual void OnHide()
        {
            NotificationsManager.Instance.OnNotificationEnd(notificationData);
        }

        public virtual void OnChangeTimeOut(float newTimeout)
        {
            notificationData.Timeout = newTimeout;
        }

    }
}
