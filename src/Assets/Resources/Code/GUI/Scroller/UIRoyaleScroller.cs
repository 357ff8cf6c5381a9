using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A vertical list of scrollable areas: copies each configured prefab into the content, lays them out
/// one under the other, then has each make and show its content a phase a frame.
/// </summary>
public class UIRoyaleScroller : MonoBehaviour
{
    [SerializeField]
    private RectTransform content;

    private readonly List<UIScrollableArea> areas = new List<UIScrollableArea>();
    private readonly Dictionary<UIScrollableArea, float> spacings = new Dictionary<UIScrollableArea, float>();

    public RectTransform MyScrollerContent
    {
        get { return content; }
    }

    public void Configure(List<ScrollableAreaConfiguration> configurations, Action onConfigured)
    {
        Clear();
        foreach (ScrollableAreaConfiguration configuration in configurations)
        {
            UIScrollableArea area = Instantiate(configuration.Prefab, content, false);
            area.name = configuration.Name;
            area.gameObject.SetActive(true);
            area.OnCreate(configuration.Data, this);
            areas.Add(area);
            spacings[area] = configuration.Spacing;
        }
        Layout();
        StopAllCoroutines();
        StartCoroutine(Build(onConfigured));
    }

    public void RefreshData(List<ScrollableAreaConfiguration> configurations)
    {
        foreach (ScrollableAreaConfiguration configuration in configurations)
        {
            UIScrollableArea area = Find(configuration.Name);
            if (area != null)
            {
                area.OnRefreshData(configuration.Data);
            }
        }
    }

    public void HideAreas()
    {
        StopAllCoroutines();
        foreach (UIScrollableArea area in areas)
        {
            area.OnHide();
        }
    }

    /// <summary>Puts the area at this place of the list on top.</summary>
    public void SetAsFirstSibling(int index)
    {
        if (index >= 0 && index < areas.Count)
        {
            SetAsFirstSibling(areas[index]);
        }
    }

    /// <summary>Puts the named area on top.</summary>
    public void SetAsFirstSibling(string areaName)
    {
        UIScrollableArea area = Find(areaName);
        if (area != null)
        {
            SetAsFirstSibling(area);
        }
    }

    public void ForceOnScrollOnArea(string areaName)
    {
        UIScrollableArea area = Find(areaName);
        if (area != null)
        {
            area.OnScroll(content.anchoredPosition.y, content.anchoredPosition.y);
        }
    }

    private void SetAsFirstSibling(UIScrollableArea area)
    {
        area.transform.SetAsFirstSibling();
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0f);
        Layout();
    }

    private UIScrollableArea Find(string areaName)
    {
        return areas.Find(area => area != null && area.name == areaName);
    }

    private IEnumerator Build(Action onConfigured)
    {
        foreach (UIScrollableArea area in areas.ToArray())
        {
            int phase = 0;
            while (!area.OnInstantiate(phase))
            {
                phase++;
                yield return null;
            }
        }
        Layout();
        yield return ShowAll(onConfigured);
    }

    private IEnumerator ShowAll(Action onShown)
    {
        foreach (UIScrollableArea area in areas.ToArray())
        {
            int phase = 0;
            while (!area.OnShow(phase, true))
            {
                phase++;
                yield return null;
            }
        }
        if (onShown != null)
        {
            onShown();
        }
    }

    // The areas stand one under the other in the order of the content's children.
    private void Layout()
    {
        float y = 0f;
        for (int i = 0; i < content.childCount; i++)
        {
            Transform child = content.GetChild(i);
            UIScrollableArea area = child.GetComponent<UIScrollableArea>();
            if (area == null)
            {
                // Something else in the list (a tabs bar): it takes its own height.
                y += child.gameObject.activeSelf ? ((RectTransform)child).sizeDelta.y : 0f;
                continue;
            }
            if (!areas.Contains(area))
            {
                continue;
            }
            RectTransform rect = (RectTransform)area.transform;
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -y);
            y += rect.sizeDelta.y + spacings[area];
        }
        content.sizeDelta = new Vector2(content.sizeDelta.x, y);
    }

    private void Clear()
    {
        foreach (UIScrollableArea area in areas)
        {
            if (area != null)
            {
                area.OnDestroying();
                Destroy(area.gameObject);
            }
        }
        areas.Clear();
        spacings.Clear();
    }
}
