/// <summary>
/// Slot ids with implicit values None 0, BallItems 1, Clubs 2.
/// </summary>
public enum CustomizationSlotId
{
    None, BallItems, Clubs
}
