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
        Under(item.EquippedObj, "tfEquipped", item.tfEquippedBg);
        Under(item.IsNewGO, "tfNew", item.tfNewBg);
        Under(item.LockedObj, "lockedTf", item.findMoreInChestTf.gameObject);
        Under(item.DuplicateObj, null, item.TfDuplicate.gameObject);
        foreach (GameObject mark in new[] { item.EquippedObj, item.IsNewGO, item.LockedObj, item.DuplicateObj })
        {
            mark.SetActive(false);
        }
        root.SetActive(true);
        return item;
    }

    private static void Under(GameObject holder, string label, GameObject other)
    {
        if (label != null)
        {
            ((Component)UIPrefabsPlaceholder.Read(holder.transform.parent.GetComponent<UICustomizationItem>(), label)).transform.SetParent(holder.transform, false);
        }
        other.transform.SetParent(holder.transform, false);
    }
}
