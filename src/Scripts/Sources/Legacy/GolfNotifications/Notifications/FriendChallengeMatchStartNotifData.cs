/*
 * Notification payload with a room id and a sender id, typed ChallengeMatchStart. Priority
 * defaults to 0 and timeout to -1 unless given.
 */
using System;

using UnityEngine;

namespace GolfNotification
{
	public class FriendChallengeMatchStartNotifData : NotificationData
	{
		public string RoomId { get; private set; }
		public string SenderId { get; private set; }
		public FriendChallengeMatchStartNotifData (string roomId, string senderId, int priority = 0, float timeout = -1f)
		{
			Type = NotificationType.ChallengeMatchStart;
			RoomId = roomId;
			SenderId = senderId;
			Priority = priority;
			Timeout = timeout;
		}
	}
}
