/*
 * Notification payload with no extra data; Type, Priority and Timeout keep defaults.
 */
using UnityEngine;

namespace GolfNotification
{
	public class AchievementNotifData : NotificationData
	{
		public AchievementNotifData()
		{}
	}
}
