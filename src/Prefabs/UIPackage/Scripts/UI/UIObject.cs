using System;
using UnityEngine;

/// <summary>
/// Anything the UIManager shows and hides: pages, popups, the header and the footer.
/// Show: active, InvokeShowStart, InvokeShowEnd. Hide: InvokeHideStart, inactive, InvokeHideEnd.
/// </summary>
public class UIObject : MonoBehaviour, IShowableEvents, IHideableEvents, IOffset
{
    public event Action<UIObject> ShowStart;
    public event Action<UIObject> ShowEnd;
    public event Action<UIObject> HideStart;
    public event Action<UIObject> HideEnd;

    private int offset;
    private bool offsetSet;

    public RectTransform MyRectTransform { get; set; }

    public bool IsAnimating { get; protected set; }

    /// <summary>Where this kind of object stands among the others on the canvas.</summary>
    public virtual OffsetType BaseOffset
    {
        get { return OffsetType.Page; }
    }

    /// <summary>Drawing order on the canvas: higher is on top (and gets the back button first).</summary>
    public int Offset
    {
        get { return offsetSet ? offset : (int)BaseOffset; }
        set { offset = value; offsetSet = true; }
    }

    protected virtual void Awake()
    {
        MyRectTransform = GetComponent<RectTransform>();
    }

    protected virtual void Update()
    {
    }

    internal void ShowObject()
    {
        gameObject.SetActive(true);
        IsAnimating = true;
        InvokeShowStart();
        PlayShowSound();
        IsAnimating = false;
        InvokeShowEnd();
    }

    internal void HideObject()
    {
        IsAnimating = true;
        InvokeHideStart();
        PlayHideSound();
        IsAnimating = false;
        gameObject.SetActive(false);
        InvokeHideEnd();
    }

    protected virtual void InvokeShowStart()
    {
        if (ShowStart != null)
        {
            ShowStart(this);
        }
    }

    protected virtual void InvokeShowEnd()
    {
        if (ShowEnd != null)
        {
            ShowEnd(this);
        }
    }

    protected virtual void InvokeHideStart()
    {
        if (HideStart != null)
        {
            HideStart(this);
        }
    }

    protected virtual void InvokeHideEnd()
    {
        if (HideEnd != null)
        {
            HideEnd(this);
        }
    }

    public virtual void PlayShowSound()
    {
    }

    public virtual void PlayHideSound()
    {
    }

    /// <summary>The back key when this is the top object: it closes.</summary>
    public virtual void OnBackButton()
    {
        UIManager.Instance.Hide(this);
    }
}
