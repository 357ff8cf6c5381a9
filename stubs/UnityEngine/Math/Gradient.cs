// Stand-in for the Unity engine: Gradient (maths written from the game's calls).
namespace UnityEngine
{
    // The game only declares a Gradient field (UITierItem.infoBg) and never reads it.
    public class Gradient
    {
    }
}
