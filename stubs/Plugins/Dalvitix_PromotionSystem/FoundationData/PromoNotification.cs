// Stand-in for the Dalvitix promotion system: a notification of a promotion (before it begins, when it begins or ends) with its delay and text tag.
namespace Dalvitix_PromotionSystem.FoundationData
{
    public class PromoNotification
    {
        public enum NotificationType
        {
            BeforeBegin,
            Begin,
            End
        }

        public NotificationType Type { get; private set; }
        public int SecondsDelay { get; private set; }
        public string TextTag { get; private set; }

        public PromoNotification(NotificationType type, int secondsDelay, string textTag)
        {
            Type = type;
            SecondsDelay = secondsDelay;
            TextTag = textTag;
        }
    }
}
