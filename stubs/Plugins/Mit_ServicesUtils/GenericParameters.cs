// Stand-in for Mit_ServicesUtils: named values handed along a chain of actions.
using System.Collections.Generic;

namespace Mit_ServicesUtils
{
    public class GenericParameters
    {
        protected Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void AddParameter(string key, object value)
        {
            parameters[key] = value;
        }

        public object TryGetParamterValue(string key, object defaultValue)
        {
            object value;
            return parameters.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
