using System.Collections.Generic;

public struct FSMObject<TOwner, TState> where TOwner : class
{
    public delegate void Function(TOwner owner);

    private class StateFunctions
    {
        public Function Enter;
        public Function Exec;
        public Function Exit;
    }

    private Dictionary<TState, StateFunctions> states;
    private TOwner owner;
    private TState state;
    private bool hasState;

    public TState State
    {
        get { return state; }
        set
        {
            StateFunctions functions;
            if (hasState && states.TryGetValue(state, out functions))
            {
                Call(functions.Exit);
            }

            state = value;
            hasState = true;

            if (states.TryGetValue(state, out functions))
            {
                Call(functions.Enter);
            }
        }
    }

    public void AddState(TState key, Function enter, Function exec, Function fixedExec, Function exit)
    {
        if (states == null)
        {
            states = new Dictionary<TState, StateFunctions>();
        }

        if (owner == null)
        {
            owner = (enter ?? exec ?? exit)?.Target as TOwner;
        }

        states[key] = new StateFunctions { Enter = enter, Exec = exec, Exit = exit };
    }

    public void Update()
    {
        StateFunctions functions;
        if (hasState && states.TryGetValue(state, out functions))
        {
            Call(functions.Exec);
        }
    }

    private void Call(Function function)
    {
        if (function != null)
        {
            function(owner);
        }
    }
}
