// Stand-in for the Dalvitix local notifications SDK: one notification's id and text.
namespace Dalvitix_LocalNotifications
{
    public class notification_data
    {
        public string id;
        public string message;

        public notification_data(string id, string message)
        {
            this.id = id;
            this.message = message;
        }
    }
}
