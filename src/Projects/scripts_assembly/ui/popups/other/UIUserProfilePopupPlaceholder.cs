// Stand-in for the user profile popup's prefab: the three clubs' slots and the zoomed avatar's fading group, built in code.
using UnityEngine;

/// <summary>
/// Gives UIUserProfilePopup what its prefab held: for each terrain (grass, sand, ice) a club slot (name, icon, level,
/// loading mark, lock) and the zoomed avatar's canvas group (the zoomed avatar hidden until asked for).
/// </summary>
public static class UIUserProfilePopupPlaceholder
{
    public static void Build(UIUserProfilePopup popup)
    {
        popup.ZoomedImageContent.gameObject.AddComponent<CanvasGroup>();
        popup.ZoomedImageContent.gameObject.SetActive(false);
        popup.ZoomedImageGo.SetActive(false);

        UIUserDataContentPlaceholder.ClubSlots(popup, (slot, data) =>
        {
            UIPrefabsPlaceholder.Wire(data, "loading", UIPrefabsPlaceholder.Part(slot, "Loading"));
            UIPrefabsPlaceholder.Wire(data, "objLock", UIPrefabsPlaceholder.Part(slot, "Lock"));
        });
    }
}
