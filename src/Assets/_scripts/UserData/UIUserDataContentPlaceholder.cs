// Stand-in for the profile's stats and equipment prefab: the three clubs' slots (name, icon, level) and their locks, built in code.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives UIUserDataContent what its prefab held: for each terrain (grass, sand, ice) a club slot and its lock.
/// </summary>
public static class UIUserDataContentPlaceholder
{
    public static void Build(UIUserDataContent content)
    {
        IList locks = (IList)UIPrefabsPlaceholder.Read(content, "ClubsLocks");
        ClubSlots(content, (slot, info) => locks.Add(UIPrefabsPlaceholder.Part(slot, "Lock")));
    }

    /// <summary>The owner's "clubs" list gets a slot for each terrain (grass, sand, ice) with its name, icon and level; wireRest wires the slot's other parts.</summary>
    public static void ClubSlots(Component owner, Action<Transform, object> wireRest)
    {
        IList clubs = (IList)UIPrefabsPlaceholder.Read(owner, "clubs");
        Type slotType = clubs.GetType().GetGenericArguments()[0];
        foreach (TerrainType terrain in new[] { TerrainType.Grass, TerrainType.Sand, TerrainType.Ice })
        {
            Transform slot = UIPrefabsPlaceholder.Part(owner.transform, "Club" + terrain).transform;
            object info = Activator.CreateInstance(slotType);
            UIPrefabsPlaceholder.Wire(info, "name", UIPrefabsPlaceholder.Part<Text>(slot, "TfName"));
            UIPrefabsPlaceholder.Wire(info, "icon", UIPrefabsPlaceholder.Part<Image>(slot, "Icon"));
            UIPrefabsPlaceholder.Wire(info, "level", UIPrefabsPlaceholder.Part<Text>(slot, "TfLevel"));
            wireRest(slot, info);
            clubs.Add(info); // a slot may be a struct: the list takes a copy of it, wired
        }
    }
}
