// Stand-in for the Mit_Goliath_Native analytics SDK: writes each posted event, with its user, session and values, to the log, and keeps it.
using System.Collections.Generic;
using UnityEngine;

namespace Mit_Goliath_Native
{
    public class GoliathManager : MonoBehaviour
    {
        public enum Environment
        {
            Development,
            Live
        }

        public static GoliathManager instance;

        // The events posted, as written to the log
        public readonly List<string> Posted = new List<string>();

        string userId = string.Empty;
        string sessionId = string.Empty;

        public static GoliathManager Instance
        {
            get { return instance; }
        }

        protected void Awake()
        {
            instance = this;
        }

        protected virtual Environment GetEnvironment()
        {
            return Environment.Development;
        }

        public void GoliathStart()
        {
            Debug.Log("[Goliath] start (" + GetEnvironment() + ")");
        }

        public void GoliathStop()
        {
            Debug.Log("[Goliath] stop");
        }

        public void SetUserId(string userId)
        {
            this.userId = userId;
        }

        public void SetSessionId(string sessionId)
        {
            this.sessionId = sessionId;
        }

        public void PostEvent(string eventName, Dictionary<string, object> parameters)
        {
            List<string> values = new List<string>();
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> pair in parameters)
                {
                    values.Add(pair.Key + "=" + pair.Value);
                }
            }
            Posted.Add(eventName + " user=" + userId + " session=" + sessionId + " {" + string.Join(", ", values) + "}");
            Debug.Log("[Goliath] event " + Posted[Posted.Count - 1]);
        }

        public void PostClientInitEvent(ClientInitData data)
        {
            PostEvent("client_init", new Dictionary<string, object>
            {
                { "device_is_jailbroken", data.deviceIsJailbroken },
                { "push_notifications_enabled", data.pushNotificationsAreEnabled },
                { "push_notifications_token", data.pushNotificationsToken },
                { "launching_notification_id", data.launchingNotificationId },
                { "facebook_user_id", data.facebookUserId },
                { "facebook_token_for_business", data.facebookTokenForBusiness },
                { "date_of_birth", data.dateOfBirth },
                { "gender", data.gender },
                { "email", data.email }
            });
        }
    }
}
