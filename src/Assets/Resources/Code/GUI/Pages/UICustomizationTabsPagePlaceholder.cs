// Stand-in for the customization page's prefab: its tabs' sections, the bag's equipped cards and the item prefabs, built in code.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives the customization page what its prefab held: a section per tab (clubs, effects, skins: its scroller in a
/// container, counter, selected and normal tab faces, scrollbar) with the area prefab it lists, the three equipped
/// clubs (grass, sand, ice) and ball items (skin, trail, hole effect) of the bag, and the club card prefab.
/// </summary>
public static class UICustomizationTabsPagePlaceholder
{
    public static void Build(UICustomizationTabsPage page)
    {
        Transform t = page.transform;
        Transform prefabs = UIPrefabsPlaceholder.PrefabsHolder(t);

        UIClubItem clubItemPrefab = UIClubItemPlaceholder.Build(prefabs, "UIClubItem");
        Replace(page, "UIClubItemPrefab", clubItemPrefab);

        GameObject clubsArea = UIPrefabsPlaceholder.Part(prefabs, "UIClubsTerrainSection");
        UIClubsTerrainSection clubsSection = clubsArea.AddComponent<UIClubsTerrainSection>();
        Replace(clubsSection, "ClubItemPrefab", clubItemPrefab);
        UICustomizationGroupSection itemsSection = UIPrefabsPlaceholder.Part<UICustomizationGroupSection>(prefabs, "UICustomizationGroupSection");
        Replace(itemsSection, "ItemPrefab", UICustomizationItemPlaceholder.Build(prefabs, "UICustomizationItem"));

        IList sections = (IList)UIPrefabsPlaceholder.Read(page, "sectionsData");
        Type sectionType = sections.GetType().GetGenericArguments()[0];
        sections.Add(Section(sectionType, t, UICustomizationTabsPage.CustomizationTabs.Clubs, clubsSection));
        sections.Add(Section(sectionType, t, UICustomizationTabsPage.CustomizationTabs.Effects, itemsSection));
        sections.Add(Section(sectionType, t, UICustomizationTabsPage.CustomizationTabs.Skins, itemsSection));

        Transform equippedClubs = ((GameObject)UIPrefabsPlaceholder.Read(page, "EquippedClubsGO")).transform;
        IList clubs = (IList)UIPrefabsPlaceholder.Read(page, "EquippedClubs");
        foreach (TerrainType terrain in new[] { TerrainType.Grass, TerrainType.Sand, TerrainType.Ice })
        {
            clubs.Add(UIClubItemPlaceholder.Build(equippedClubs, terrain.ToString()));
        }

        Transform equippedItems = ((GameObject)UIPrefabsPlaceholder.Read(page, "EquippedItemsGo")).transform;
        IList items = (IList)UIPrefabsPlaceholder.Read(page, "EquippedItems");
        foreach (string type in new[] { "Skin", "Trail", "HoleEffect" })
        {
            items.Add(UICustomizationItemPlaceholder.Build(equippedItems, type));
        }
    }

    private static object Section(Type type, Transform page, UICustomizationTabsPage.CustomizationTabs tab, UIScrollableArea areaPrefab)
    {
        GameObject container = UIPrefabsPlaceholder.Part(page, tab + "Container");
        GameObject tabFaces = UIPrefabsPlaceholder.Part(page, tab + "Tab");
        GameObject counter = UIPrefabsPlaceholder.Part(tabFaces.transform, "Counter");

        object section = Activator.CreateInstance(type);
        UIPrefabsPlaceholder.Wire(section, "tabType", tab);
        UIPrefabsPlaceholder.Wire(section, "scrollableAreaPrefab", areaPrefab);
        UIRoyaleScroller scroller = UIPrefabsPlaceholder.Part<UIRoyaleScroller>(page, tab + "Scroller");
        scroller.MyScrollerContent.SetParent(container.transform, false);
        UIPrefabsPlaceholder.Wire(section, "royaleScrollerRef", scroller);
        UIPrefabsPlaceholder.Wire(section, "container", container);
        UIPrefabsPlaceholder.Wire(section, "tfCount", UIPrefabsPlaceholder.Part<Text>(counter.transform, "TfCount"));
        UIPrefabsPlaceholder.Wire(section, "counterGO", counter);
        UIPrefabsPlaceholder.Wire(section, "selectedButton", UIPrefabsPlaceholder.Part(tabFaces.transform, "Selected"));
        UIPrefabsPlaceholder.Wire(section, "normalButton", UIPrefabsPlaceholder.Part(tabFaces.transform, "Normal"));
        UIPrefabsPlaceholder.Wire(section, "scrollbarCanvasGroup", UIPrefabsPlaceholder.Part<CanvasGroup>(container.transform, "Scrollbar"));
        return section;
    }

    // the engine's blank part for a prefab field gives way to the built prefab
    private static void Replace(object target, string field, Component prefab)
    {
        Component blank = (Component)UIPrefabsPlaceholder.Read(target, field);
        if (blank != null)
        {
            UnityEngine.Object.Destroy(blank.gameObject);
        }
        UIPrefabsPlaceholder.Wire(target, field, prefab);
    }
}
