/*
 * The kinds of in-game notification: achievements, friend online status and the challenge flow,
 * from challenge sent through match start and host change.
 */
namespace GolfNotification
{
    public enum NotificationType
    {
        Achievement,
        FriendChallange,
        FriendOnline,
        ChallangeSent,
        ChallengeMatchStart,
        ChallengeHostChanged
    }
}
