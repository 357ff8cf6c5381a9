/*
 * How bloom combines with the image: a screen blend or an additive blend.
 */
namespace UnityStandardAssets.ImageEffects
{
    public enum BloomScreenBlendMode
    {
        Screen,
        Add,
    }
}
