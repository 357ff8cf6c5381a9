using UnityEngine;

/// <summary>
/// One area of a UIRoyaleScroller (a shop section, a clubs terrain...): made from its data, its content
/// made and shown a phase at a time (each call answers whether it is done), hidden, refreshed, destroyed.
/// </summary>
public abstract class UIScrollableArea : MonoBehaviour
{
    /// <summary>Where in its height the area is anchored when the scroller brings it into view (0 top, 1 bottom).</summary>
    public float scrollAnchor;

    public abstract void OnCreate(object data, UIRoyaleScroller royaleScrollerReference);

    public abstract void OnRefreshData(object data);

    public abstract bool OnInstantiate(int phase);

    public abstract bool OnShow(int phase = 0, bool fromAbove = true);

    public abstract void OnHide();

    public abstract void OnDestroying();

    public abstract void OnScroll(float from, float to);
}
