// Stand-in for the user profile popup's prefab: the three clubs' slots and the zoomed avatar's fading group, built in code.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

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

        IList clubs = (IList)UIPrefabsPlaceholder.Read(popup, "clubs");
        Type slotType = clubs.GetType().GetGenericArguments()[0];
        foreach (TerrainType terrain in new[] { TerrainType.Grass, TerrainType.Sand, TerrainType.Ice })
        {
            Transform slot = UIPrefabsPlaceholder.Part(popup.transform, "Club" + terrain).transform;
            object data = Activator.CreateInstance(slotType);
            UIPrefabsPlaceholder.Wire(data, "name", UIPrefabsPlaceholder.Part<Text>(slot, "TfName"));
            UIPrefabsPlaceholder.Wire(data, "icon", UIPrefabsPlaceholder.Part<Image>(slot, "Icon"));
            UIPrefabsPlaceholder.Wire(data, "level", UIPrefabsPlaceholder.Part<Text>(slot, "TfLevel"));
            UIPrefabsPlaceholder.Wire(data, "loading", UIPrefabsPlaceholder.Part(slot, "Loading"));
            UIPrefabsPlaceholder.Wire(data, "objLock", UIPrefabsPlaceholder.Part(slot, "Lock"));
            clubs.Add(data);
        }
    }
}
