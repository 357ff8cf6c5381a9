// Stand-in for SBS.Math: Penner bounce easing (time, begin, change, duration).
namespace SBS.Math
{
    public static class SBSEasing
    {
        public static float EaseInBounce(float t, float b, float c, float d)
        {
            return c - EaseOutBounce(d - t, 0f, c, d) + b;
        }

        private static float EaseOutBounce(float t, float b, float c, float d)
        {
            t /= d;
            if (t < 1f / 2.75f)
            {
                return c * (7.5625f * t * t) + b;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return c * (7.5625f * t * t + 0.75f) + b;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return c * (7.5625f * t * t + 0.9375f) + b;
            }
            t -= 2.625f / 2.75f;
            return c * (7.5625f * t * t + 0.984375f) + b;
        }
    }
}
