/*
 * Notification payload typed FriendChallange that wraps a challenge request and whether it was
 * postponed. Priority defaults to 0, timeout to -1.
 */
using System;
using UnityEngine;

namespace GolfNotification
{
	public class FriendChallengeNotifData : NotificationData
	{
		public FriendsChallengesRequestData Data { get; private set; }
		public bool WasPostponed{get; private set;}
		public FriendChallengeNotifData(FriendsChallengesRequestData data,bool wasPostponed, int priority = 0, float timeout = -1f)
		{
			Type = NotificationType.FriendChallange;
			Data = data;
			WasPostponed = wasPostponed;
			Priority = priority;
			Timeout = timeout;
		}
	}
}
