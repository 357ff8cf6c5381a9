// Stand-in for the tiers page prefab's editor wiring: the scroller's content and its tier item prefab, built in code.
using UnityEngine;

/// <summary>
/// Wires the tiers page's scroller as its prefab did: the items go in the content its controller slides, made from
/// the tier item prefab (kept out of the screen).
/// </summary>
public static class UITiersPagePlaceholder
{
    public static void Build(UITiersPage page)
    {
        UITiersScroller scroller = page.Scroller;
        scroller.scrollerContent = scroller.scrollerController.scrollerContent.gameObject;
        scroller.tierItemPrefab.transform.SetParent(UIPrefabsPlaceholder.PrefabsHolder(page.transform), false);
        scroller.tierItemPrefab.AddComponent<UITierItem>();
    }
}
