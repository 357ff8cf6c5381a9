using System;
using System.Globalization;

/// <summary>
/// Number and time formatting for texts.
/// </summary>
public static class StringUtils
{
    /// <summary>Thousands grouped with commas: 12500 gives "12,500".</summary>
    public static string FormatGroupSeparator(this int value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>"hh:mm:ss" of a time given in milliseconds, or in seconds when inSeconds.</summary>
    public static string MillisecondsToTime(float time, bool inSeconds)
    {
        TimeSpan span = inSeconds ? TimeSpan.FromSeconds(Math.Max(time, 0f)) : TimeSpan.FromMilliseconds(Math.Max(time, 0f));
        return ((int)span.TotalHours).ToString("00") + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
    }
}
