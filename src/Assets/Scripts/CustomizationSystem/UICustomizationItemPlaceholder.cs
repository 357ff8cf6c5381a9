// Stand-in for the customization item card prefab: its state labels inside the marks that show them, built in code.
using UnityEngine;

/// <summary>
/// Builds a customization item card as its prefab held it: the equipped, new, locked and duplicate labels each in
/// the mark the card shows or hides (hidden until the card is set up).
/// </summary>
public static class UICustomizationItemPlaceholder
{
    public static UICustomizationItem Build(Transform parent, string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        root.transform.SetParent(parent, false);
        UICustomizationItem item = root.AddComponent<UICustomizationItem>();
        UIPrefabsPlaceholder.Under(item, "EquippedObj", "tfEquipped", "tfEquippedBg");
        UIPrefabsPlaceholder.Under(item, "IsNewGO", "tfNew", "tfNewBg");
        UIPrefabsPlaceholder.Under(item, "LockedObj", "lockedTf", "findMoreInChestTf");
        UIPrefabsPlaceholder.Under(item, "DuplicateObj", "TfDuplicate");
        foreach (GameObject mark in new[] { item.EquippedObj, item.IsNewGO, item.LockedObj, item.DuplicateObj })
        {
            mark.SetActive(false);
        }
        root.SetActive(true);
        return item;
    }
}
