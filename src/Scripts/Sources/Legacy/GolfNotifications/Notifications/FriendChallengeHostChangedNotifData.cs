/*
 * Notification payload holding the previous host's id. The constructor fixes Type to
 * ChallengeHostChanged, and priority defaults to 0 and timeout to -1.
 */
using System;

using UnityEngine;

namespace GolfNotification
{
	public class FriendChallengeHostChangedNotifData : NotificationData
	{
		public string PreviousHostId { get; private set; }
		public FriendChallengeHostChangedNotifData (string previousHostId, int priority = 0, float timeout = -1f)
		{
			Type = NotificationType.ChallengeHostChanged;
			PreviousHostId = previousHostId;
			Priority = priority;
			Timeout = timeout;
		}
	}
}
