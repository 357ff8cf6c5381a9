// Stand-in for the Adjust SDK's event tracker: writes each event and its values to the log.
using System.Collections.Generic;
using UnityEngine;

namespace Mit_AdJust
{
    public class AdjustImplementation
    {
        public void TrackEvent(string eventToken)
        {
            Debug.Log("[Adjust] event " + eventToken);
        }

        public void TrackEvent(string eventToken, Dictionary<string, string> parameters)
        {
            List<string> values = new List<string>();
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                values.Add(pair.Key + "=" + pair.Value);
            }
            Debug.Log("[Adjust] event " + eventToken + " {" + string.Join(", ", values) + "}");
        }
    }
}
