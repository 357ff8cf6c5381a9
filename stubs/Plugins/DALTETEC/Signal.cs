// Stand-in for DALTETEC.Core: a signal typed at creation, invoked with matching arguments.
using System;

namespace DALTETEC.Core
{
    public class Signal
    {
        private readonly Type[] argumentTypes;

        private Signal(params Type[] argumentTypes)
        {
            this.argumentTypes = argumentTypes;
        }

        public static Signal Create<T>()
        {
            return new Signal(typeof(T));
        }

        public void Invoke(params object[] args)
        {
            if (args.Length != argumentTypes.Length)
            {
                throw new ArgumentException("Signal expects " + argumentTypes.Length + " arguments, got " + args.Length);
            }
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] != null && !argumentTypes[i].IsInstanceOfType(args[i]))
                {
                    throw new ArgumentException("Signal argument " + i + " must be " + argumentTypes[i].Name);
                }
            }
        }
    }
}
