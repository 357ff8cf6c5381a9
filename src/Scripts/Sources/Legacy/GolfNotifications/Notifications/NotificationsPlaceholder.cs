using System;
using UnityEngine;

namespace GolfNotification
{
    /// <summary>
    /// What the editor set in the toasts' prefab: one toast object for each type of notification (before the manager wakes).
    /// </summary>
    public static class NotificationsPlaceholder
    {
        public static void Build(NotificationsManager manager)
        {
            foreach (NotificationType type in Enum.GetValues(typeof(NotificationType)))
            {
                GameObject toast = new GameObject("Toast" + type);
                toast.transform.SetParent(manager.transform, false);
                manager.NotificationGameObjectsList.Add(new NotificationsManager.GameObjectData { type = type, notificationGameObject = toast.AddComponent<UINotificationToast>() });
            }
        }
    }
}
