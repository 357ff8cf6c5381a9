/*
 * Whether an image effect shows its basic or its complex tweak settings.
 */
namespace UnityStandardAssets.ImageEffects
{
    public enum TweakMode34
    {
        Basic,
        Complex,
    }
}
