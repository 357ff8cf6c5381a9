// Stand-in for the Dalvitix local notifications SDK: when the app goes to the background the game schedules its notifications here, kept out of the night hours; it lists what was scheduled and when.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalvitix_LocalNotifications
{
    public abstract class LocalNotificationsManager : MonoBehaviour
    {
        const string DefaultChannel = "game";
        // Night: from 22:00 to 09:00, local time.
        const int ProhibitedFromHour = 22;
        const int ProhibitedToHour = 9;

        List<ScheduledNotification> scheduled = new List<ScheduledNotification>();

        public List<ScheduledNotification> Scheduled
        {
            get { return scheduled; }
        }

        protected void Awake()
        {
            CancelAllNotifications();
        }

        protected abstract void ScheduleGameNotifications();

        void OnApplicationPause(bool paused)
        {
            CancelAllNotifications();
            if (paused)
            {
                ScheduleGameNotifications();
            }
        }

        void OnApplicationQuit()
        {
            CancelAllNotifications();
            ScheduleGameNotifications();
        }

        public void CancelAllNotifications()
        {
            scheduled.Clear();
        }

        protected bool IsInProhibitedTimeSpan(int secondsFromNow)
        {
            int hour = DateTime.Now.AddSeconds(secondsFromNow).Hour;
            return hour >= ProhibitedFromHour || hour < ProhibitedToHour;
        }

        // One of the notifications, picked at random, at the given delay; a time in the night moves to the next morning.
        protected void ScheduleRandomNotification(List<notification_data> notifications, int secondsFromNow)
        {
            if (notifications.Count == 0 || secondsFromNow <= 0)
            {
                return;
            }
            if (IsInProhibitedTimeSpan(secondsFromNow))
            {
                DateTime now = DateTime.Now;
                DateTime fire = now.AddSeconds(secondsFromNow);
                DateTime morning = fire.Date.AddHours(ProhibitedToHour);
                if (fire.Hour >= ProhibitedFromHour)
                {
                    morning = morning.AddDays(1);
                }
                secondsFromNow = (int)Math.Ceiling((morning - now).TotalSeconds);
            }
            notification_data notification = notifications[UnityEngine.Random.Range(0, notifications.Count)];
            ScheduleNotif(DefaultChannel, notification.id, notification.message, secondsFromNow);
        }

        protected void ScheduleNotif(string channel, string id, string message, int secondsFromNow)
        {
            scheduled.RemoveAll(n => n.Id == id);
            ScheduledNotification notification = new ScheduledNotification(id, message, DateTime.Now.AddSeconds(secondsFromNow));
            scheduled.Add(notification);
            Debug.Log("[LocalNotifications] " + channel + " " + id + " at " + notification.FireTime.ToString("yyyy-MM-dd HH:mm") + " (in " + secondsFromNow + " s): " + message);
        }
    }
}
