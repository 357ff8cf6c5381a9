/*
 * Produces normally distributed floats and ints by applying the Box–Muller transform to Unity's
 * uniform random values.
 */
using System;
using UnityEngine;
public static class GaussianRandom
{   
    public static float NextGaussian()
    {
        //https://stackoverflow.com/questions/218060/random-gaussian-variables

        float value = UnityEngine.Random.Range(3e-45f, 1.0f);
        // The lower bound just above zero keeps Log finite; the result has mean 0 and standard
        // deviation 1.
        float value2 = UnityEngine.Random.Range(3e-45f, 1.0f);

        return Mathf.Sqrt(-2.0f * Mathf.Log(value)) * Mathf.Cos(2.0f * Mathf.PI * value2);
    }

    public static float NextGaussian(float mean, float stddev)
    {
        //https://stackoverflow.com/questions/218060/random-gaussian-variables

        float rand_stdNormal = NextGaussian();

        return (rand_stdNormal * stddev) + mean;
    }

    public static float NextGaussianClamped(float min, float max)
    {
        // The mean is the midpoint and the standard deviation is 5% of the range. For 0 to 100
        // that gives mean 50 and deviation 5, so each bound lies ten deviations away and clamping
        // rarely takes effect.
        return Mathf.Clamp(NextGaussian((min+max)*0.5f, 0.05f * (max - min)), min, max);
    }

    public static int NextGaussianClamped(int min, int max)
    {
        return Mathf.Clamp(Mathf.RoundToInt(NextGaussian((min + max) * 0.5f, 0.05f * (max - min))), min, max);
    }
}
