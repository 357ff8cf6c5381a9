using System;
using System.Globalization;

/// <summary>
/// Dates kept as text (in PlayerPrefs): written and read back in one culture-free format.
/// </summary>
public static class DateTimeUtil
{
    private const string format = "yyyy-MM-dd HH:mm:ss";

    public static string DateTimeToDateStr(DateTime date)
    {
        return date.ToString(format, CultureInfo.InvariantCulture);
    }

    public static DateTime DateStrToDateTime(string date)
    {
        return DateTime.ParseExact(date, format, CultureInfo.InvariantCulture);
    }
}
