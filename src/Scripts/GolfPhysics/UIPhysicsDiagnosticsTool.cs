using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The physics debug panel: the last lines the physics logged, coloured.</summary>
public class UIPhysicsDiagnosticsTool : UIObject
{
    public static UIPhysicsDiagnosticsTool instance;

    public Text LogText;
    public int MaxLines = 20;

    private readonly List<string> lines = new List<string>();

    public override OffsetType BaseOffset
    {
        get { return OffsetType.Debug; }
    }

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void Log(string message, Color color)
    {
        lines.Add(RichTextTag.AddRichTextTags(message, RichTextTag.Color(color)));
        if (lines.Count > MaxLines)
        {
            lines.RemoveAt(0);
        }
        LogText.text = string.Join("\n", lines.ToArray());
    }
}
