using UnityEngine;

// A Unity rich-text tag pair (<b>…</b>, <color=#RRGGBBAA>…</color>) to wrap log text in.
public class RichTextTag
{
    private readonly string openTag;
    private readonly string closeTag;

    private RichTextTag(string openTag, string closeTag)
    {
        this.openTag = openTag;
        this.closeTag = closeTag;
    }

    public static RichTextTag Bold()
    {
        return new RichTextTag("<b>", "</b>");
    }

    public static RichTextTag Color(Color color)
    {
        Color32 c = color;
        return new RichTextTag("<color=#" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2") + ">", "</color>");
    }

    public static string AddRichTextTags(string text, params RichTextTag[] tags)
    {
        for (int i = 0; i < tags.Length; i++)
        {
            text = tags[i].openTag + text + tags[i].closeTag;
        }
        return text;
    }
}
