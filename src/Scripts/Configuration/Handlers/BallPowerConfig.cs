public class BallPowerConfig
{
    public int ID;
    public string DisplayName;
}
