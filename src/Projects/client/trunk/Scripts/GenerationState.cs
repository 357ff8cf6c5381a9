/// <summary>
/// Five generation states, implicitly numbered None 0 through Idle 4.
/// </summary>
public enum GenerationState
{
    None,
    CreatingStart,
    Creating,
    Initializing,
    Idle
}
