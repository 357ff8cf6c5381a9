/// <summary>
/// Kinds of customization item by their type id (the ball's skin is the ball).
/// </summary>
public enum CustomizationTypes
{
    Ball = 1
}
