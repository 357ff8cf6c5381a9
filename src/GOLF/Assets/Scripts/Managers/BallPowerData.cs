/// <summary>
/// A ball power of the catalogue with how many the player holds and whether it is equipped.
/// </summary>
public class BallPowerData
{
    public int Id;
    public int Quantity;
    public bool IsEquipped;
    public BallPowerConfig config;
}
