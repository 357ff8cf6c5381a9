// Stand-in for the Dalvitix local notifications SDK: a notification as scheduled on the device, with when it fires.
using System;

namespace Dalvitix_LocalNotifications
{
    public class ScheduledNotification
    {
        public string Id { get; private set; }
        public string Message { get; private set; }
        public DateTime FireTime { get; private set; }

        public ScheduledNotification(string id, string message, DateTime fireTime)
        {
            Id = id;
            Message = message;
            FireTime = fireTime;
        }
    }
}
