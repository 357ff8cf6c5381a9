using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A section of the customization page's scroller listing an item per data entry, top down: the items made and set
/// up a phase at a time, the section as tall as its items.
/// </summary>
public abstract class UIItemsSection<TData, TItem> : UIScrollableArea where TItem : Component
{
    [SerializeField]
    protected Text TfTitle;

    [SerializeField]
    protected RectTransform ItemsContainer;

    [SerializeField]
    private float ItemHeight;

    private List<TData> itemsData = new List<TData>();
    protected readonly List<TItem> items = new List<TItem>();

    protected UIItemsSection(float itemHeight)
    {
        ItemHeight = itemHeight;
    }

    /// <summary>A new item for the entry, under the items container, named and wired.</summary>
    protected abstract TItem MakeItem(TData entry, int index);

    protected abstract void SetupItem(TItem item, TData entry);

    protected void SetItems(List<TData> entries)
    {
        itemsData = entries;
        RectTransform rect = (RectTransform)transform;
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, ItemHeight * itemsData.Count);
    }

    public override void OnRefreshData(object data)
    {
        for (int i = 0; i < items.Count; i++)
        {
            SetupItem(items[i], itemsData[i]);
        }
    }

    public override bool OnInstantiate(int phase)
    {
        if (phase < itemsData.Count)
        {
            TItem item = MakeItem(itemsData[phase], phase);
            ((RectTransform)item.transform).anchoredPosition = new Vector2(0f, -ItemHeight * phase);
            item.gameObject.SetActive(true);
            items.Add(item);
        }
        return phase >= itemsData.Count - 1;
    }

    public override bool OnShow(int phase = 0, bool fromAbove = true)
    {
        if (phase < items.Count)
        {
            SetupItem(items[phase], itemsData[phase]);
        }
        return phase >= items.Count - 1;
    }

    public override void OnHide()
    {
    }

    public override void OnDestroying()
    {
        items.Clear();
    }

    public override void OnScroll(float from, float to)
    {
    }
}
