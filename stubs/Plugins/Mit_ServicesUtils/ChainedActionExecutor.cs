// Stand-in for Mit_ServicesUtils: runs its actions in order, each after the previous calls back; an abort ends the chain.
using System;
using System.Collections.Generic;

namespace Mit_ServicesUtils
{
    public class ChainedActionExecutor
    {
        private readonly List<ChainedAction> actions = new List<ChainedAction>();

        public void Add(ChainedAction action)
        {
            actions.Add(action);
        }

        public void Execute(GenericParameters parameters, Action<GenericParameters> callback)
        {
            RunFrom(0, parameters, callback);
        }

        private void RunFrom(int index, GenericParameters parameters, Action<GenericParameters> callback)
        {
            if (index >= actions.Count)
            {
                if (callback != null)
                {
                    callback(parameters);
                }
                return;
            }
            actions[index].Run(parameters, (result, aborted) =>
            {
                if (aborted)
                {
                    if (callback != null)
                    {
                        callback(result);
                    }
                    return;
                }
                RunFrom(index + 1, result, callback);
            });
        }
    }
}
