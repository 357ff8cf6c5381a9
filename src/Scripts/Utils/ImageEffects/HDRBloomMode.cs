/*
 * Whether bloom uses HDR: automatically chosen, forced on, or forced off.
 */
namespace UnityStandardAssets.ImageEffects
{
    public enum HDRBloomMode
    {
        Auto,
        On,
        Off,
    }
}
