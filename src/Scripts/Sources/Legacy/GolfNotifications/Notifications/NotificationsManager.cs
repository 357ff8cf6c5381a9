/*
 * Queues notification payloads and shows one at a time by activating the view registered for its
 * type. PendingNotifications is kept in ascending priority and its last entry is shown next.
 * Enqueuing priority 5 or more hides a current payload below 5, and the hidden view's
 * OnNotificationEnd call then shows the next entry. Every enqueued type needs a view in
 * NotificationGameObjectsList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using GolfUI;

namespace GolfNotification
{
    public class NotificationsManager : UISharedObject
    {
        public static NotificationsManager Instance;

        [SerializeField]
		public List<GameObjectData> NotificationGameObjectsList;

		public List<NotificationData> PendingNotifications;
        public NotificationData CurrentNotification;

		// Mappings
		Dictionary<NotificationType, Notification> notificationGameObjectsByType;

        /// <summary>
        /// Deactivates every listed view and maps each type to its first listed view. Later
        /// duplicates stay inactive and unused.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            Instance = this;

			// Init members
			PendingNotifications = new List<NotificationData>();
            notificationGameObjectsByType = new Dictionary<NotificationType, Notification>();

			// populate notification game objects mapping
			for (int i = 0, imax = NotificationGameObjectsList.Count; i < imax; ++i)
			{
				NotificationType notificationType = NotificationGameObjectsList[i].type;
				Notification notificationObj      = NotificationGameObjectsList[i].notificationGameObject;

				notificationObj.gameObject.SetActive(false);

				if(!notificationGameObjectsByType.ContainsKey(notificationType))
				{
					notificationGameObjectsByType.Add(notificationType, notificationObj);
				}
			}
        }        

        public void EnqueueNotification(NotificationData data)
        {
            AddNotificationToQueue(data);

            // The hidden payload is not re-queued. OnNotificationEnd clears CurrentNotification
            // and shows the top pending entry, so the check below does not show a second one.
            if ((data.Priority >= 5) && (CurrentNotification != null) && (CurrentNotification.Priority < 5))
			{
                notificationGameObjectsByType[CurrentNotification.Type].OnHide();
            }

            if (CurrentNotification == null)
            {
                ShowNextNotification();
            }
        }

        public void RemoveNotification(NotificationData data)
        {
            if (CurrentNotification == data)
            {
                NotificationType currentType = CurrentNotification.Type;
                // Clearing CurrentNotification first makes OnNotificationEnd take the view's own
                // data as the ended payload, so the next pending entry is still shown.
                CurrentNotification = null;

                notificationGameObjectsByType[currentType].OnHide();
            }
            else
            {
                PendingNotifications.Remove(data);
            }
        }

		public void RemoveNotificationsOfType(NotificationType type)
		{
			if(CurrentNotification != null && CurrentNotification.Type == type)  
			{
				// The shown payload stays current; only its Timeout is set to 0 through its view.
				notificationGameObjectsByType[CurrentNotification.Type].OnChangeTimeOut(0f);
			}

			// Walks backwards so that RemoveAt cannot skip an unchecked entry.
			for(int i = PendingNotifications.Count - 1; i >= 0; --i)
			{
				if(PendingNotifications[i].Type == type)
				{
					PendingNotifications.RemoveAt(i);
				}
			}
		}

		public bool IsShowingNotificationOfType(NotificationType type)
		{
			return CurrentNotification == null ? false : CurrentNotification.Type == type;
		}

        public void OnNotificationEnd(NotificationData data)
        {
            // Falls back to the argument when CurrentNotification was already cleared, so the
            // reporting view still gets deactivated.
            NotificationData endedNotification = CurrentNotification ?? data;
            if (endedNotification != null)
                if (notificationGameObjectsByType.ContainsKey(endedNotification.Type))
                    notificationGameObjectsByType[endedNotification.Type].gameObject.SetActive(false);

			// Resumes shop particles that ShowNextNotification stopped.
			if (UIManager.Instance.IsActiveInScene<UIShopPopup>() || UIManager.Instance.IsActiveInScene<UIShopPage>())
			{
				Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);
			}

			// An end reported by a payload that is no longer current leaves the current one
			// showing.
			if (CurrentNotification == null || CurrentNotification == data)
			{
				CurrentNotification = null;
				ShowNextNotification();
			}
        }

        private void ShowNextNotification()
        {
            if (PendingNotifications.Count > 0)
            {
                // The last entry has the highest priority, and among equal priorities it is the
                // earliest queued one.
                CurrentNotification = PendingNotifications[PendingNotifications.Count - 1];
                PendingNotifications.Remove(CurrentNotification);                

                // Only the matching view is activated. Shop or lucky-shot particles are stopped
                // before OnShow.
                foreach (KeyValuePair<NotificationType,Notification> notif in notificationGameObjectsByType)
                {
                    NotificationType type    = notif.Key;
                    Notification notifObject = notif.Value;

                    if (type == CurrentNotification.Type)
                    {
                        notifObject.gameObject.SetActive(true);

						if (UIManager.Instance.IsActiveInScene<UIShopPopup>() || UIManager.Instance.IsActiveInScene<UIShopPage>())
						{
							Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, true);
						}

						if(UIManager.Instance.IsActiveInScene<UILuckyShotInGamePage>())
						{
							Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.LuckyShot, true);
						}
						notifObject.OnShow(CurrentNotification);                        
                    }
                    else
                        notifObject.gameObject.SetActive(false);
                }
            }
        }

        private void AddNotificationToQueue(NotificationData data)
        {
			if(PendingNotifications.Count == 0)
			{
				PendingNotifications.Add(data);
			}
			else
			{
				// Inserts before the first entry of equal or higher priority. For example, queue
				// [1, 3] plus a new 3 gives [1, new 3, old 3], so the older 3 is shown first.
				int targetIndex = PendingNotifications.Count;
				for(int i = 0; i < PendingNotifications.Count; ++i)
				{
					if(data.Priority <= PendingNotifications[i].Priority)
					{
						targetIndex = i;
						break;
					}
				}
				PendingNotifications.Insert(targetIndex, data);
			}
        }

		/// <summary>
		/// Inspector pair linking a notification type to its view.
		/// </summary>
		[Serializable]
		public class GameObjectData
		{
			public NotificationType type;
			public Notification notificationGameObject;
		}
    }
}
