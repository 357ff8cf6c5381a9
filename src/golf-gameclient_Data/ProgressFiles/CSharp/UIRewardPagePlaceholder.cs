// Stand-in for the results page's prefab: the player's line colours and the prize item's layout, built in code.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives the results page the parts its prefab held beyond the engine's wiring.
/// </summary>
public static class UIRewardPagePlaceholder
{
    public static void Build(UIRewardPage page)
    {
        UIPrefabsPlaceholder.Wire(page.RewardInfo, "ThePlayerColoredParts", new List<Graphic> { (Graphic)UIPrefabsPlaceholder.Read(page.RewardInfo, "NicknameText") });
        page.PrizeItem.gameObject.AddComponent<LayoutElement>();
    }
}
