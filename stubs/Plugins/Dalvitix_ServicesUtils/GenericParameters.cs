// Stand-in for Dalvitix_ServicesUtils (the Mit_ServicesUtils suite under another name): named values, with merging.
using System.Collections.Generic;

namespace Dalvitix_ServicesUtils
{
    public class GenericParameters : Mit_ServicesUtils.GenericParameters
    {
        public void UpdateParameters(GenericParameters other)
        {
            foreach (KeyValuePair<string, object> parameter in other.parameters)
            {
                parameters[parameter.Key] = parameter.Value;
            }
        }
    }
}
