using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Time texts for the UI, with the localized units ("$" stands for the number), and the code-built lists' rows and buttons.
/// </summary>
public static class UIUtils
{
    /// <summary>"1h 05m" over an hour, else "05m 09s"; zeroText when the time is up.</summary>
    public static string SecondsToTimeString(float time, string zeroText)
    {
        if (time <= 0f)
        {
            return zeroText;
        }

        int total = Mathf.FloorToInt(time);
        int hours = total / 3600;
        int minutes = (total / 60) % 60;
        int seconds = total % 60;

        if (hours > 0)
        {
            return Unit("time_hour_text", hours.ToString()) + " " + Unit("time_minute_text", minutes.ToString("00"));
        }
        if (minutes > 0)
        {
            return Unit("time_minute_single_text", minutes.ToString("00")) + " " + Unit("time_second_text", seconds.ToString("00"));
        }
        return Unit("time_second_text", seconds.ToString("00"));
    }

    /// <summary>A time counted in seconds only, with hundredths: "12.34s".</summary>
    public static string SecondsToTimeStringOnlySeconds(float time)
    {
        return Unit("time_second_text", Mathf.Max(time, 0f).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>A duration in whole hours: "4h".</summary>
    public static string SecondsToTimeStringOnlyHours(int seconds)
    {
        return Unit("time_hour_text", (Mathf.Max(seconds, 0) / 3600).ToString());
    }

    private static string Unit(string key, string value)
    {
        return LocalizationManager.Instance.GetLocaleString(key).Replace("$", value);
    }

    /// <summary>Empties a list: its children go inactive now and are destroyed at the end of the frame.</summary>
    public static void ClearChildren(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            GameObject child = parent.GetChild(i).gameObject;
            child.SetActive(false);
            Object.Destroy(child);
        }
    }

    /// <summary>A row of a list: an object with its text.</summary>
    public static GameObject AddRow(Transform parent, string name, string text)
    {
        GameObject row = new GameObject(name);
        row.transform.SetParent(parent, false);
        row.AddComponent<Text>().text = text;
        return row;
    }

    /// <summary>A labelled button under a row or a list.</summary>
    public static void AddButton(Transform parent, string name, string label, UnityAction action)
    {
        GameObject buttonObject = new GameObject(name);
        buttonObject.transform.SetParent(parent, false);
        buttonObject.AddComponent<Button>().onClick.AddListener(action);
        buttonObject.AddComponent<Text>().text = label;
    }
}
