// Stand-in for Mit_ServicesUtils: one step of a chain; it calls back to go on, or asks to abort first.
using System;

namespace Mit_ServicesUtils
{
    public abstract class ChainedAction
    {
        private bool abortRequested;

        protected abstract void RunAction(GenericParameters parameters, Action<GenericParameters> callback);

        protected void SafeCall(Action<GenericParameters> callback, GenericParameters parameters)
        {
            if (callback != null)
            {
                callback(parameters);
            }
        }

        protected void RequestAbort()
        {
            abortRequested = true;
        }

        internal void Run(GenericParameters parameters, Action<GenericParameters, bool> onDone)
        {
            abortRequested = false;
            RunAction(parameters, result =>
            {
                bool aborted = abortRequested;
                abortRequested = false;
                onDone(result, aborted);
            });
        }
    }
}
