/*
 * Prefixes messages with a title and wraps them in a colour rich-text tag before sending them to
 * Unity's console at the chosen severity; Enabled mutes one logger at run time.
 */
using UnityEngine;
using System.Diagnostics;

public class CustomLogger
{
    public bool Enabled { get; set; }

    public enum MessageType { Normal, Warning, Error };


    private string myTitleString;
    private Color myTextColor;
    public CustomLogger(string titleString, Color textColor)
    {
        this.myTitleString = titleString;
        this.myTextColor   = textColor;

        Enabled = true;
    }

    /// <summary>
    /// Conditional removes every call to Log, arguments included, from builds that don't define
    /// MIT_DEBUG.
    /// </summary>
    [Conditional("MIT_DEBUG")]
    public void Log(string message, MessageType messageType = MessageType.Normal)
    {
        if(!Enabled)
            return;

        string formattedMessage = myTitleString + RichTextTag.AddRichTextTags(message, new RichTextTag[] { RichTextTag.Color(myTextColor) });

        switch (messageType)
        {
            case MessageType.Normal:
                UnityEngine.Debug.Log(formattedMessage);
                break;

            case MessageType.Warning:
                UnityEngine.Debug.LogWarning(formattedMessage);
                break;

            case MessageType.Error:
                UnityEngine.Debug.LogError(formattedMessage);
                break;
        }
    }
}
