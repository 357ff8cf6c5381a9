/// <summary>
/// Holds one room seat: a user id and whether that user is Reserved (invited) or Occupied (joined).
/// The plain constructor leaves CurrentState at the enum default, Reserved.
/// </summary>
public class Seat
{
    public enum State { Reserved, Occupied }

    public Seat(string userId)
    {
        UserId = userId;
    }

    public State CurrentState { get; private set; }
    public string UserId { get; private set; }

    public void SetReservedState()
    {
        CurrentState = State.Reserved;
    }

    public void SetOccupiedState()
    {
        CurrentState = State.Occupied;
    }

    public static Seat NewReserved(string userId)
    {
        Seat s = new Seat(userId);
        s.SetReservedState();
        return s;
    }

    public static Seat NewOccupied(string userId)
    {
        Seat s = new Seat(userId);
        s.SetOccupiedState();

        return s;
    }
}
