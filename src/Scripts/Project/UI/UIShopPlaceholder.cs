// Stand-in for the shop prefabs' nested parts: the club cards of the deals (item and description popup), built in code.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the shop popup its deals section prefab and the deal description popup its club card as their prefabs held
/// them: each club card a whole one (UIClubItemPlaceholder), not the blank the engine's wiring makes.
/// </summary>
public static class UIShopPlaceholder
{
    public static void Build(UIShopPopup popup)
    {
        Transform prefabs = UIPrefabsPlaceholder.PrefabsHolder(popup.transform);
        UIShopDealSection deals = UIPrefabsPlaceholder.Part<UIShopDealSection>(prefabs, "UIShopDealSection");
        ReplaceClubItem(deals.ShopDealItemPrefab);
        ((List<UIScrollableArea>)UIPrefabsPlaceholder.Read(popup, "sectionPrefabs")).Add(deals);
    }

    public static void Build(UIShopDealDescriptionPopup popup)
    {
        ReplaceClubItem(popup);
    }

    private static void ReplaceClubItem(Component owner)
    {
        UIClubItem blank = (UIClubItem)UIPrefabsPlaceholder.Read(owner, "clubItem");
        Transform parent = blank.transform.parent;
        Object.DestroyImmediate(blank.gameObject);
        UIPrefabsPlaceholder.Wire(owner, "clubItem", UIClubItemPlaceholder.Build(parent, "clubItem"));
    }
}
