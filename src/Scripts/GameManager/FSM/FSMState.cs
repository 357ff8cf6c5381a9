public class FSMState<T> : IState
{
    protected T owner;

    public FSMState(T owner)
    {
        this.owner = owner;
    }

    public virtual void OnStateEnter()
    {
    }

    public virtual void OnStateUpdate()
    {
    }

    public virtual void OnStateExit()
    {
    }
}
