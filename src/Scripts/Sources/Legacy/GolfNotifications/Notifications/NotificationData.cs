/*
 * Shared payload base: type selects the view, priority orders the queue.
 */
using System;

using UnityEngine;

namespace GolfNotification
{
	public abstract class NotificationData
	{
		public NotificationType Type;
		public int Priority;
		public float Timeout;
	}
}
