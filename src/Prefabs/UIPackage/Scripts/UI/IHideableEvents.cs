using System;
using UnityEngine;

/// <summary>
/// specifies an object that has hide events
/// </summary>
public interface IHideableEvents
{
    /// <summary>
    /// Both events pass the UIObject being hidden, at the start and at the end.
    /// </summary>
    event Action<UIObject> HideStart;
    event Action<UIObject> HideEnd;
}
