using UnityEngine;

public static class InputUtils
{
    private const float DefaultDpi = 160f;

    /// <summary>One over the screen's dots per inch: turns pixels into inches.</summary>
    public static float Oodpi
    {
        get { return 1f / (Screen.dpi > 0f ? Screen.dpi : DefaultDpi); }
    }

    /// <summary>The screen's long side over its short side.</summary>
    public static float Ratio
    {
        get { return (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height); }
    }
}
