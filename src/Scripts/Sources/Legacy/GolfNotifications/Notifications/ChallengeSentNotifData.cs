/*
 * Notification payload holding a user id, typed ChallangeSent. Priority defaults to 0 and timeout
 * to -1.
 */
using System;

using UnityEngine;

namespace GolfNotification
{
	public class ChallengeSentNotifData : NotificationData
	{
		public string UserId;
		public ChallengeSentNotifData(string userId, int priority = 0, float timeout = -1f)
		{
			Type = NotificationType.ChallangeSent;
			UserId = userId;
			Priority = priority;
			Timeout = timeout;
		}
	}
}
