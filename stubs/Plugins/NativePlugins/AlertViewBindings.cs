// Stand-in for the native alert box binding: writes the alert to the log (no native dialog here).
using UnityEngine;

public static class AlertViewBindings
{
    public static void AlertBox(string title, string message, string cancelButton, string[] otherButtons, bool hasTextInput)
    {
        Debug.Log("[Alert] " + title + ": " + message + " [" + cancelButton + "] [" + string.Join("] [", otherButtons) + "]");
    }
}
