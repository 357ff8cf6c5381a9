public class MonkeyConfig
{
    public float MinReactionTimeForFirstShotInClassic;
    public float MaxReactionTimeForFirstShotInClassic;
    public float MinReactionTimeForFirstShotInRush;
    public float MaxReactionTimeForFirstShotInRush;
    public float MinReactionTimeInClassic;
    public float MaxReactionTimeInClassic;
    public float MinReactionTimeInRush;
    public float MaxReactionTimeInRush;
    public float MaxTimeForNextStep;
    public float ReactionTimeMultiplierSuddenDeath;
    public MonkeyBrain.Calibration[] CalibrationsClassic;
    public MonkeyBrain.Calibration[] CalibrationsRush;
}
