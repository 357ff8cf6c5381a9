/*
 * Enums that record how a player responded to a room invite notification or a friend status
 * notification.
 */
using UnityEngine;

namespace GolfAnalyticsUtils.EventsData
{
    public enum RoomInviteNotificationInteraction
    {
        Accepted,
        Declined,
        Later,
        TimedOut
    }

    public enum FriendStatusNotificationInteraction
    {
        Seen,
        Dismissed,
        Clicked
    }
}
