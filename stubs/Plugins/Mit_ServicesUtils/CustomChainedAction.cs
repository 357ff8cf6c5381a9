// Stand-in for Mit_ServicesUtils: a chain step that runs a given action on the parameters and goes on.
using System;

namespace Mit_ServicesUtils
{
    public class CustomChainedAction : ChainedAction
    {
        private readonly Action<GenericParameters> action;

        public CustomChainedAction(Action<GenericParameters> action)
        {
            this.action = action;
        }

        protected override void RunAction(GenericParameters parameters, Action<GenericParameters> callback)
        {
            if (action != null)
            {
                action(parameters);
            }
            SafeCall(callback, parameters);
        }
    }
}
