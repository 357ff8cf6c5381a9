using UnityEngine;

/// <summary>
/// specifies a system that can be hidden
/// </summary>
public interface IHideable
{
    /// <summary>
    /// Generic Hide returns the object it hid. Hide(obj) targets one specific instance.
    /// </summary>
    T Hide<T>() where T : UIObject;
    void HideAll<T>() where T : UIObject;
    void Hide(UIObject obj);
}
