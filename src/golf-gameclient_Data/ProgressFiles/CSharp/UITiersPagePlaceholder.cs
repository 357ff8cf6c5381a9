// Stand-in for the tiers page prefab's editor wiring: the scroller's content and its tier item prefab, built in code.
using UnityEngine;

/// <summary>
/// Wires the tiers page's scroller as its prefab did: the items go in the content its controller slides, made from
/// the tier item prefab (kept out of the screen), its lock's and download's texts inside them.
/// </summary>
public static class UITiersPagePlaceholder
{
    public static void Build(UITiersPage page)
    {
        UITiersScroller scroller = page.Scroller;
        scroller.scrollerContent = scroller.scrollerController.scrollerContent.gameObject;
        // the arrows scroll to the previous and the next tier
        scroller.btScrollLeft.onClick.AddListener(() => scroller.SendMessage("Signal_OnLeftRelease"));
        scroller.btScrollRight.onClick.AddListener(() => scroller.SendMessage("Signal_OnRightRelease"));
        scroller.tierItemPrefab.transform.SetParent(UIPrefabsPlaceholder.PrefabsHolder(page.transform), false);
        UITierItem item = scroller.tierItemPrefab.AddComponent<UITierItem>();

        // the lock's and the download's texts show with them
        UIPrefabsPlaceholder.Under(item, "lockedRoot", "tfLocked");
        UIPrefabsPlaceholder.Under(item, "downloadingRoot", "downloadingProgress", "downloadingProgressStroke", "tfDownloadingProgress", "tfLoading");
        UIPrefabsPlaceholder.Under(item, "downloadingErrorRoot", "tfDownloadingErrorBtnLabel");
    }
}
