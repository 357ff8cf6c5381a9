/// <summary>
/// A shot's trajectory is either simple or parabolic.
/// </summary>
public enum ShotTrajectoryType
{
    Simple,
    Parabolic
}
